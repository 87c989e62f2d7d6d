/*
 * Points the preference manager, through registry values under the current user, at a temporary
 * program directory whose shipped file is version 2 and at a user folder under ApplicationData
 * whose copy is version 1. The test expects the higher version to replace the user copy and reads
 * to hand out copies. Writes must land in the user folder while the shipped file stays as it was.
 * The finally block removes the registry tree and both folders.
 */
using System;
using System.IO;
using Microsoft.Win32;
using TeltaTro.RasterEngine.UI.Preferences;
using Xunit;

namespace Tests.RasterPreferences
{
    public class PreferenceManagerTests
    {
        const string RegistryKey = "Software\\TeltaTro\\TeltaTro\\Raster\\200";
        const string FileName = "TeltaTroRasterUIPreferences.xml";

        /// <summary>
        /// Only the version and ShowBandUnit vary, so the two files differ in the flag the test
        /// reads to tell which one was loaded.
        /// </summary>
        static string Xml(int version, bool showBandUnit) =>
            "<?xml version=\"1.0\"?><Preferences><Version>" + version + "</Version><Display><AutoApplyChanges>true</AutoApplyChanges>" +
            "<ShowBandUnit>" + (showBandUnit ? "true" : "false") + "</ShowBandUnit><ShowColorName>true</ShowColorName></Display></Preferences>";

        // The manager finds its files once per process, so the whole job is one test: the shipped file in the
        // program directory, a user copy that is older, then a write and a read back.
        [Fact]
        public void NewerShippedFileReplacesTheUserCopyAndWritesAreReadBack()
        {
            // The trailing separator is needed because the file paths below are built by plain
            // concatenation, not Path.Combine.
            var programDir = Path.Combine(Path.GetTempPath(), "raster-prefs-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
            var configName = "raster-prefs-user-" + Guid.NewGuid().ToString("N");
            // The registry value below holds only this folder name, and the manager is expected to
            // resolve it against ApplicationData to this full path.
            var userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), configName);
            Directory.CreateDirectory(programDir);
            Directory.CreateDirectory(userDir);
            File.WriteAllText(programDir + FileName, Xml(2, false));
            File.WriteAllText(Path.Combine(userDir, FileName), Xml(1, true));
            using (var key = Registry.CurrentUser.CreateSubKey(RegistryKey))
            {
                key.SetValue("ConfigDirectory", configName);
                using (var handler = key.CreateSubKey("Handler"))
                    handler.SetValue("ProgramDirectory", programDir);
            }
            try
            {
                // Version 2 with ShowBandUnit false shows that the shipped file replaced the older
                // user copy.
                var prefs = PreferenceManager.GetPreferences();
                Assert.Equal(2UL, prefs.Version);
                Assert.False(prefs.Display.ShowBandUnit);
                Assert.Equal(userDir, PreferenceManager.GetUserSettingFolderPath());

                prefs.Display.ShowBandUnit = true;
                Assert.False(PreferenceManager.GetPreferences().Display.ShowBandUnit); // callers get a copy
                prefs.Windows.DecimalPrecision = 7;
                PreferenceManager.SetPreferences(prefs);
                Assert.Contains("<DecimalPrecision>7</DecimalPrecision>", File.ReadAllText(Path.Combine(userDir, FileName)));
                Assert.True(PreferenceManager.GetPreferences().Display.ShowBandUnit);
                Assert.Contains("<ShowBandUnit>false</ShowBandUnit>", File.ReadAllText(programDir + FileName));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(RegistryKey);
                Directory.Delete(programDir, true);
                Directory.Delete(userDir, true);
            }
        }
    }
}
