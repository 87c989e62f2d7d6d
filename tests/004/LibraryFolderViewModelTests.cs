/*
 * Runs LibraryFolderViewModel against a real folder tree: LibraryServiceServer serves a temporary
 * root holding Data/Roads/Old and the file Data/readme.txt. The view model works through a static
 * controller and a static LastSelectedFolderPath, so the constructor sets the controller for each
 * test, and Dispose resets the path, stops the server and deletes the tree. The tests cover
 * loading on expansion, reopening the last selected folder, and a listing that fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using LibraryService;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.LibraryServices;
using Xunit;

namespace Tests.LibraryServices
{
    // The folder picker's tree models over a controller, as winLibraryView sets them up.
    public class LibraryFolderViewModelTests : IDisposable
    {
        /// <summary>
        /// Collects each ShowMessage text so a test can check what the view model reported; the
        /// other members return fixed values.
        /// </summary>
        class Controller : ILibraryViewController
        {
            public List<string> Messages = new List<string>();
            public LibraryServiceInfo LibServiceInfo { get; set; }
            public string SelectedFolderPath => "";
            public bool ViewMetadataOfManagedTable => true;
            public bool OpenManagedTable => true;
            public bool OnOK() => true;
            public void OnCancel() { }
            public void ShowHelp() { }
            public void ShowMessage(string strMessage) => Messages.Add(strMessage);
            public void OnBeforeInvoked(ref IntPtr owner) { }
            public void OnAfterDismissed() { }
            public bool OwnerRect(IntPtr owner, out Rect ownerRect) { ownerRect = Rect.Empty; return false; }
        }

        readonly string _root = Path.Combine(Path.GetTempPath(), "lib004v-" + Guid.NewGuid().ToString("N"));
        readonly LibraryServiceServer _server;
        readonly Controller _controller = new Controller();

        public LibraryFolderViewModelTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Data", "Roads", "Old"));
            File.WriteAllText(Path.Combine(_root, "Data", "readme.txt"), "x");
            _server = new LibraryServiceServer(_root, "01.02").Start();
            _controller.LibServiceInfo = new LibraryServiceInfo { DefLibServiceURL = _server.Url };
            LibraryFolderViewModel.ILibraryViewController = _controller;
        }

        public void Dispose()
        {
            LibraryFolderViewModel.LastSelectedFolderPath = string.Empty;
            _server.Dispose();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Lists the service's root and wraps the entry named Data, the starting node of each test.
        /// </summary>
        LibraryFolderViewModel DataFolder() =>
            new LibraryFolderViewModel(_controller.LibServiceInfo.GetLibraryDetails("/").Single(e => e.Name == "Data"));

        [Fact]
        public void ExpandingLoadsTheSubfoldersOnce()
        {
            var data = DataFolder();
            // An unexpanded folder carries a placeholder child until it is loaded.
            Assert.True(data.HasDummyChild);
            data.IsExpanded = true;
            var roads = (LibraryFolderViewModel)data.Children.Single();
            Assert.Equal("/Data/Roads", roads.GetCompleteFolderPath());
            // Children holds only the folder Roads, while arrChildEntry keeps every listed entry,
            // including the file readme.txt.
            Assert.Equal(new[] { "Roads", "readme.txt" }, data.arrChildEntry.Select(e => e.Name));

            data.IsExpanded = false;
            data.IsExpanded = true;
            // Collapsing and then expanding again does not load a second copy.
            Assert.Single(data.Children);
        }

        [Fact]
        public void TheLastSelectedFolderIsOpenedAndSelected()
        {
            LibraryFolderViewModel.LastSelectedFolderPath = "/Data/Roads/Old";
            var data = DataFolder();
            Assert.True(data.IsExpanded);
            var roads = (LibraryFolderViewModel)data.Children.Single();
            Assert.True(roads.IsExpanded);
            // Building the Data node alone opens each folder on the remembered path and selects
            // the last one, Old.
            Assert.True(roads.Children.Single().IsSelected);

            LibraryFolderViewModel.LastSelectedFolderPath = "/Dat";
            // "/Dat" is a text prefix of "/Data" yet does not open it, so the path is matched by
            // whole folder names, not by characters.
            Assert.False(DataFolder().IsExpanded);
        }

        [Fact]
        public void AFailedListingIsShownAndLeavesTheNodeEmpty()
        {
            var data = DataFolder();
            Directory.Delete(Path.Combine(_root, "Data"), true);
            // The folder is deleted after the node exists, so the listing fails only at expansion.
            data.IsExpanded = true;
            Assert.Empty(data.Children);
            // Exactly one message is shown, and it names the failing path.
            Assert.True(_controller.Messages.Single().Contains("/Data"), _controller.Messages.Single());
        }
    }
}
