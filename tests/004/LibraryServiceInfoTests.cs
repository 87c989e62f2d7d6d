/*
 * Tests LibraryServiceInfo against a LibraryServiceServer started over a temporary folder tree, so
 * each remote call reads and writes real directories and files under _root. The constructor builds
 * Data/Roads, Archive and Data/readme.txt, starts the server with version 01.02.0000.0000, and
 * then points the client at the server's URL. xUnit makes a new instance for each test, so each
 * test gets its own folder and server. Errors the client reports reach _errors through the
 * callback given to its constructor, and the first of them serves as the assertion message.
 * Dispose stops the server before removing the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using LibraryService;
using TeltaTro.MelsaNex.LibraryServices;
using Xunit;

namespace Tests.LibraryServices
{
    // LibraryServiceInfo as 006 drives it, against the library service stand-in on 127.0.0.1.
    public class LibraryServiceInfoTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps repeated or parallel runs from sharing a folder; the N
        /// format gives 32 hex digits without hyphens.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "lib004-" + Guid.NewGuid().ToString("N"));
        readonly LibraryServiceServer _server;
        /// <summary>
        /// Filled by the callback passed to LibraryServiceInfo, so tests can check whether the
        /// client reported an error and which one.
        /// </summary>
        readonly List<Exception> _errors = new List<Exception>();
        readonly LibraryServiceInfo _info;

        public LibraryServiceInfoTests()
        {
            // The listing test expects Data to hold exactly the Roads folder and readme.txt, so
            // these three entries must stay as they are.
            Directory.CreateDirectory(Path.Combine(_root, "Data", "Roads"));
            Directory.CreateDirectory(Path.Combine(_root, "Archive"));
            File.WriteAllText(Path.Combine(_root, "Data", "readme.txt"), "x");
            // Start returns the server, so the started instance is the one kept; the version
            // string is what CheckGetCapabilities later reports.
            _server = new LibraryServiceServer(_root, "01.02.0000.0000").Start();
            _info = new LibraryServiceInfo(e => _errors.Add(e));
            _info.DefLibServiceURL = _server.Url;
        }

        public void Dispose()
        {
            _server.Dispose();
            // Every folder's attributes are reset before the delete, because one test marks
            // Archive read-only and Directory.Delete can refuse a read-only directory.
            foreach (var dir in Directory.GetDirectories(_root, "*", SearchOption.AllDirectories))
                new DirectoryInfo(dir).Attributes = FileAttributes.Directory;
            Directory.Delete(_root, true);
        }

        [Fact]
        public void CapabilitiesGiveTheVersionAndTheEditingWindow()
        {
            string version = null;
            // The first recorded error, if any, becomes the failure message, so a failed call
            // shows why.
            Assert.True(_info.CheckGetCapabilities(ref version), _errors.FirstOrDefault()?.ToString());
            Assert.Equal("01.02.0000.0000", version);
            // The test expects 01.02.0000.0000 to be reduced to its first two parts without
            // leading zeros, giving 1.2.
            Assert.Equal("1.2", _info.ProductVersion);
            Assert.True(_info.IsMetadataEditingSupportedForCurrentVersion);

            // After the server's version changes, the test assigns the URL again and expects the
            // client to see 2.0 with no further capabilities call. At that version metadata
            // editing is expected to be off, and availability is expected to read UNKNOWN.
            _server.Version = "02.00";
            _info.DefLibServiceURL = _server.Url;
            Assert.False(_info.IsMetadataEditingSupportedForCurrentVersion);
            Assert.Equal("2.0", _info.ProductVersion);
            Assert.Equal(AvailabilityMode.UNKNOWN, _info.LibraryServicePrefs.LibSvcAvailabilityMode);
        }

        [Fact]
        public void ListsTheEntriesOfAFolder()
        {
            // The test passes a path with backslashes here and a slash below, and expects both to
            // list.
            Entry[] entries = _info.GetLibraryDetails("\\Data\\");
            Assert.Null(_info.Exception);
            Assert.Equal(new[] { "Roads", "readme.txt" }, entries.Select(e => e.Name));
            Assert.True(entries[0].isFolder);
            Assert.False(entries[1].isFolder);
            Assert.True(_info.GetLibraryDetails("/").Single(e => e.Name == "Data").hasSubfolder);
            // After a successful listing, availability is expected to read AVAILABLE.
            Assert.Equal(AvailabilityMode.AVAILABLE, _info.LibraryServicePrefs.LibSvcAvailabilityMode);
        }

        [Fact]
        public void InsertsGetsAndUpdatesAMetadataRecord()
        {
            // Record id-1 ties Roads.TAB to /Data; the path lookup below expects the two joined as
            // /Data/Roads.TAB.
            Assert.True(_info.InsertMetadataRecord("id-1", "Roads.TAB", "/Data"), _errors.FirstOrDefault()?.ToString());
            Assert.True(_info.CheckIsMetadataRecordManaged("id-1"));
            Assert.False(_info.CheckIsMetadataRecordManaged("id-2"));

            var record = _info.GetRecord("id-1");
            Assert.Equal("MD_Metadata", record.Any.LocalName);
            Assert.Equal("id-1", _info.GetElementValue(record.Any, "fileIdentifier").Trim());
            // The table name without its extension, Roads, is expected as element text in the
            // stored record.
            Assert.Contains(">Roads<", record.Any.OuterXml);

            string guid = "id-1";
            Assert.True(_info.GetManagedResPath(ref guid));
            Assert.Equal("/Data/Roads.TAB", _info.ManagedTableServerPath);

            Assert.True(_info.CanEditMetadata("id-1"));
            // Rewrites the element text in the record's XML, sends the whole record back, and then
            // reads it again to confirm the change was stored.
            Assert.True(_info.UpdateMetadataRecord(record.Any.OuterXml.Replace(">Roads<", ">Main roads<")));
            Assert.Contains(">Main roads<", _info.GetRecord("id-1").Any.OuterXml);
            Assert.True(_info.UpdateRecordById("id-1"));
        }

        [Fact]
        public void UploadsAZipIntoTheFolder()
        {
            string zip = Path.Combine(_root, "upload.zip");
            // The archive is disposed before the upload so that both entries are written to disk.
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(archive.CreateEntry("Roads.TAB").Open())) writer.Write("table");
                using (var writer = new StreamWriter(archive.CreateEntry("Roads.DAT").Open())) writer.Write("data");
            }
            Assert.False(_info.IsUploadLocationReadOnly("/Data/Roads"));
            Assert.True(_info.UploadData(zip, "/Data/Roads"), _errors.FirstOrDefault()?.ToString());
            // The two files in the zip give two inserted records on a first upload.
            Assert.Equal(2, _info.InsertedRecords);
            Assert.Equal("table", File.ReadAllText(Path.Combine(_root, "Data", "Roads", "Roads.TAB")));
            Assert.True(_info.IsTablePresentInLibraryLocation("Roads.DAT", "/Data/Roads"));

            // 006 uploads through the Begin/End pair. The same files again are updated and none is
            // inserted, which the client counts as a failure.
            var done = new System.Threading.ManualResetEvent(false);
            // The callback sets the event; the test waits up to ten seconds before calling
            // EndUploadData, which gives the result.
            IAsyncResult pending = _info.BeginUploadData(zip, "/Data/Roads", r => done.Set(), null);
            Assert.True(done.WaitOne(10000));
            Assert.False(_info.EndUploadData(pending));
            Assert.Null(_info.Exception);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ReadOnlyFolderRefusesUploadAndEditing()
        {
            Assert.True(_info.InsertMetadataRecord("id-9", "Old.TAB", "/Archive"));
            // The flag is set after the insert, so the record exists while its folder now refuses
            // writes; Dispose clears it again.
            new DirectoryInfo(Path.Combine(_root, "Archive")).Attributes |= FileAttributes.ReadOnly;

            Assert.True(_info.IsUploadLocationReadOnly("/Archive"));
            Assert.False(_info.CanEditMetadata("id-9"));
            Assert.False(_info.UpdateMetadataRecord(_info.GetRecord("id-9").Any.OuterXml));
            Assert.False(_info.InsertMetadataRecord("id-10", "New.TAB", "/Archive"));
        }

        [Fact]
        public void MissingRecordIsNullAndHasNoPath()
        {
            // A missing record yields null with no stored exception, whereas the path lookup below
            // stores the service fault and passes that same object to the callback.
            Assert.Null(_info.GetRecord("nope"));
            Assert.Null(_info.Exception);

            string guid = "nope";
            Assert.False(_info.GetManagedResPath(ref guid));
            Assert.IsType<FaultException<TeltaTroManagerException>>(_info.Exception);
            Assert.Same(_info.Exception, _errors.Last());
        }

        [Fact]
        public void UnreachableServerEndsInTheExceptionCallback()
        {
            // Port 1 on the loopback address is expected to refuse the connection, so the call
            // fails and the error reaches the callback.
            _info.DefLibServiceURL = "http://127.0.0.1:1/LibraryService/";
            Assert.False(_info.CheckGetCapabilities());
            Assert.NotEmpty(_errors);
            Assert.Null(_info.GetLibraryDetails("/"));
        }

        [Fact]
        public void ValidatesTheUrlScheme()
        {
            string message = null;
            // Only the scheme decides here: an https URL to a .invalid host, which never resolves,
            // still passes, while ftp is refused with a message that quotes the URL.
            Assert.True(_info.ValidateLibURL("https://example.invalid/svc", ref message));
            Assert.False(_info.ValidateLibURL("ftp://127.0.0.1/svc", ref message));
            Assert.Contains("ftp://127.0.0.1/svc", message);
        }
    }
}
