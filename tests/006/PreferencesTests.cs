/*
 * Tests the preference store's round trip through preferences.xml in the core's preferences
 * folder. Each test keeps the values and file it touches and puts them back in finally. Save then
 * Load overwrites later in-memory changes. GetPreference reaches the same values by segment and
 * ordinal. A missing file leaves the defaults of freshly built preference objects.
 */
using System.IO;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Preferences;
using Xunit;

namespace Tests.App006
{
    // preferences.xml in the core's preferences folder, as the start loads it.
    public class PreferencesTests
    {
        static string PreferencesFile
        {
            get { return Path.Combine(InteropUtility.GetSpecialProFolder(SpecialFolders.Preferences), "preferences.xml"); }
        }

        [Fact]
        public void SavedPreferencesLoadBackOverLaterChanges()
        {
            var controller = PreferenceController.GetPreferenceController();
            // The file's bytes are kept so that it can be written back exactly, or deleted if it
            // did not exist.
            var backup = File.Exists(PreferencesFile) ? File.ReadAllBytes(PreferencesFile) : null;
            var saveOnExit = ProPrefs.Docking.SaveOnExit;
            var tabTracking = ProPrefs.Ribbon.TabTrackingType;
            try
            {
                controller.Save();
                ProPrefs.Docking.SaveOnExit = !saveOnExit;
                // Adding 1 guarantees a value different from the saved one.
                ProPrefs.Ribbon.TabTrackingType = tabTracking + 1;
                // Load replaces both changed values with what Save wrote.
                controller.Load();
                Assert.Equal(saveOnExit, ProPrefs.Docking.SaveOnExit);
                Assert.Equal(tabTracking, ProPrefs.Ribbon.TabTrackingType);
                // The same preference found by its segment and ordinal numbers.
                Assert.Equal(saveOnExit, controller.GetPreference(55, 2));
            }
            finally
            {
                ProPrefs.Docking.SaveOnExit = saveOnExit;
                ProPrefs.Ribbon.TabTrackingType = tabTracking;
                // The user's own file is restored, or the test's file is removed if none existed
                // before.
                if (backup != null)
                    File.WriteAllBytes(PreferencesFile, backup);
                else
                    File.Delete(PreferencesFile);
            }
        }

        [Fact]
        public void EachLibraryServicePreferenceHasItsOwnOrdinal()
        {
            var controller = PreferenceController.GetPreferenceController();
            var view = ProPrefs.LibService.ViewMetadataOfManagedTable;
            var open = ProPrefs.LibService.OpenManagedTable;
            try
            {
                // The two preferences get opposite values so that swapped ordinals 5 and 6 would
                // fail.
                ProPrefs.LibService.ViewMetadataOfManagedTable = true;
                ProPrefs.LibService.OpenManagedTable = false;
                Assert.Equal(true, controller.GetPreference(62, 5));
                Assert.Equal(false, controller.GetPreference(62, 6));
            }
            finally
            {
                ProPrefs.LibService.ViewMetadataOfManagedTable = view;
                ProPrefs.LibService.OpenManagedTable = open;
            }
        }

        [Fact]
        public void WithoutAPreferencesFileTheDefaultsStay()
        {
            var moved = PreferencesFile + ".test";
            // The file is moved aside rather than deleted so that it can be moved back in finally.
            if (File.Exists(PreferencesFile))
                File.Move(PreferencesFile, moved);
            try
            {
                PreferenceController.GetPreferenceController().Load();
                // Fresh DockingPrefs and RibbonPrefs instances supply the default values to
                // compare against.
                Assert.Equal(new DockingPrefs().LoadOnStartup, ProPrefs.Docking.LoadOnStartup);
                Assert.Equal(new DockingPrefs().SaveOnExit, ProPrefs.Docking.SaveOnExit);
                Assert.Equal(new RibbonPrefs().TabTrackingType, ProPrefs.Ribbon.TabTrackingType);
            }
            finally
            {
                if (File.Exists(moved))
                    File.Move(moved, PreferencesFile);
            }
        }
    }
}
