using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace TeltaTro.RasterEngine.UI.Preferences
{
    /// <summary>
    /// Utility class for reading and writing preferences file
    /// Also contains helper functions for locating files
    /// </summary>
    public class PreferenceManager
    {
        /// <summary>
        /// Resolved once, in the static initializer, so the registry lookup and any copy of the
        /// shipped default into the profile happen on first use of the class. A null result here
        /// makes later reads and writes throw, since both pass this path straight to file APIs.
        /// </summary>
        private static readonly string PreferencesFilePath = GetPreferencesFilePath();
        /// <summary>
        /// Guards both the cached instance and the file, so a read never sees a half-written file
        /// from SetPreferences in this process.
        /// </summary>
        private static readonly object Lockable = new object();

        private static Preferences _preferences;
        /// <summary>
        /// UTC, to match File.GetLastWriteTimeUtc so the staleness check is not thrown off by local
        /// time changes.
        /// </summary>
        private static DateTime _lastReadTime;

        private const string FileName = "TeltaTroRasterUIPreferences.xml";

        /// <summary>
        /// Gets a file system object last modified time
        /// </summary>
        /// <param name="path">Path to file</param>
        /// <returns>The last modified time</returns>
        private static DateTime GetFileLastModifiedTime(string path)
        {
            return File.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// Gets current Raster version
        /// </summary>
        private static string GetCurrentRasterVersion()
        {
            // Used as the first segment of every registry key, so it selects which version's
            // ConfigDirectory and ProgramDirectory are read.
            return "200";
        }

        /// <summary>
        /// returns the requested registry entry
        /// </summary>
        /// <param name="key">registry location to obtain string from</param>
        /// <returns>string stored at registry location, returns null if not found</returns>
        private static string GetRegistryEntry(string key)
        {
            // check the current user first
            string fullKey = "Software\\TeltaTro\\TeltaTro\\Raster\\" + key;
            // Splits the combined path at its last backslash: for "200\ConfigDirectory" the subkey
            // is "Software\TeltaTro\TeltaTro\Raster\200" and the value name is "ConfigDirectory".
            string valueKey = fullKey.Substring(0, fullKey.LastIndexOf('\\'));
            RegistryKey location;

            key = fullKey.Substring(fullKey.LastIndexOf('\\') + 1);
            location = Registry.CurrentUser.OpenSubKey(valueKey);

            string value = null;
            if (location != null)
                value = location.GetValue(key) as string;
            // A missing value under the current user falls back to the machine-wide key; a value
            // present under the user key wins even if the machine key differs.
            if (value == null)
            {
                // no current user version found, check the machine
                location = Registry.LocalMachine.OpenSubKey(valueKey);

                if (location != null)
                    value = location.GetValue(key) as string;
            }

            return value;
        }

        /// <summary>
        /// gets the user-specific data directory
        /// </summary>
        /// <returns>user-specific data directory</returns>
        private static string GetUserSpecificDirectory()
        {
            // If the registry has no entry, the null concatenates as empty, so the result
            // collapses to the ApplicationData folder itself plus a trailing backslash.
            string directory = GetRegistryEntry(GetCurrentRasterVersion() + "\\ConfigDirectory") + "\\";

            directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + directory;
            return directory;
        }

        /// <summary>
        /// gets the program directory
        /// </summary>
        /// <returns>program directory</returns>
        private static string GetProgramDir()
        {
            // Concatenated directly with a file name by callers, so the stored value must end in a
            // backslash.
            return GetRegistryEntry(GetCurrentRasterVersion() + "\\Handler\\ProgramDirectory");
        }

        /// <summary>
        /// Compares the two files for newer file
        /// </summary>
        /// <returns>true if the systemFile version is greater then the userParameterPreferenceFile</returns>
        private static bool IsSystemFileNewer(string userFile, string systemFile)
        {
            Preferences userPreferences = ReadPreferences(userFile);
            // The shipped file is read through a copy with a unique name in the user folder
            // instead of being opened in place.
            string tempPath = GetUserSpecificDirectory() + Guid.NewGuid();
            File.Copy(systemFile, tempPath, true);
            Preferences systemPreferences = ReadPreferences(tempPath);
            File.Delete(tempPath);
            // Only a strictly greater Version triggers replacement; an equal version keeps the
            // user's edited file.
            if (systemPreferences.Version > userPreferences.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Locates the appropriate preferences file.
        /// </summary>
        /// <returns>Path to an existing preferences file or null if none can be found.</returns>
        private static string GetPreferencesFilePath()
        {
            string systemFilePath;
            // A file in the current working directory takes priority over the one in the program
            // directory.
            if (File.Exists(FileName))
            {
                systemFilePath = Path.GetFullPath(FileName);
            }
            else
            {
                systemFilePath = GetProgramDir() + FileName;
                if (!File.Exists(systemFilePath))
                {
                    systemFilePath = null;
                }
            }

            if (systemFilePath == null)
            {
                return null;
            }

            bool shouldCopySystemFileToUserDirectory = false;
            string userFilePath = GetUserSpecificDirectory() + FileName;

            // An existing user file is compared by Version; a missing one is always seeded from
            // the shipped default.
            if (File.Exists(userFilePath))
            {
                if (IsSystemFileNewer(userFilePath, systemFilePath))
                {
                    shouldCopySystemFileToUserDirectory = true;
                }
            }
            else
            {
                shouldCopySystemFileToUserDirectory = true;
            }

            if (shouldCopySystemFileToUserDirectory)
            {
                // Overwrites the user's file, so any user changes are lost whenever the shipped
                // Version is raised.
                File.Copy(systemFilePath, userFilePath, true);
            }
            
            // Always the user-profile copy, never the shipped file, so saves go to the user's
            // folder.
            return userFilePath;
        }

        private static Preferences ReadPreferences(string path)
        {
            if (path == null)
            {
                // A null path triggers the full lookup again, including a possible copy of the
                // shipped file.
                path = GetPreferencesFilePath();
            }
            var xmlSerializer = new XmlSerializer(typeof(Preferences));
            var readStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            var preferences = (Preferences)(xmlSerializer.Deserialize(readStream));
            readStream.Close();
            return preferences;
        }

        /// <summary>
        /// Gets the preferences settings.
        /// </summary>
        /// <returns>
        /// Returns a clone of the Preferences instance. To perform save operations use the SetPreferences() method.
        /// </returns>
        public static Preferences GetPreferences()
        {
            lock (Lockable)
            {
                // Reloads when the file was written after the last read, so edits made outside
                // this process are picked up on the next call.
                if (_preferences == null || (GetFileLastModifiedTime(PreferencesFilePath) > _lastReadTime))
                {
                    _preferences = ReadPreferences(PreferencesFilePath);
                    _lastReadTime = DateTime.UtcNow;
                }
                // Callers get a deep copy, so changing it does not alter the cache; changes
                // persist only through SetPreferences.
                return _preferences.Clone() as Preferences;
            }
        }

        /// <summary>
        /// Saves preferences to an XML file
        /// </summary>
        /// <param name="preferences">The preferences instance to write</param>
        public static void SetPreferences(Preferences preferences)
        {
            lock (Lockable)
            {
                var xmlSerializer = new XmlSerializer(typeof(Preferences));
                // Overwrites the whole file; a failure during serialization can leave it partly
                // written while the cache keeps the old values.
                var writeStream = new StreamWriter(PreferencesFilePath);
                xmlSerializer.Serialize(writeStream, preferences);
                writeStream.Close();
                // Caches a copy so later changes by the caller to the passed instance do not leak
                // into the cache.
                _preferences = preferences.Clone() as Preferences;
                // Set after the write, so the new file's own timestamp normally does not force an
                // immediate reload.
                _lastReadTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Gets the folder path for reading and writing user settings such as Preferences and Dockable Window layouts.
        /// <para>Should not be confused with the folder path for accessing parameter and predefined expressions files,
        /// which can be located either under the Program Files directory or in this user settings directory.</para>
        /// </summary>
        /// <returns>Folder path for reading and writing user settings.</returns>
        public static string GetUserSettingFolderPath()
        {
            string versionedRasterRegistryPath = GetCurrentRasterVersion() + "\\ConfigDirectory";
            // Unlike GetUserSpecificDirectory, this uses Path.Combine and adds no trailing
            // separator.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetRegistryEntry(versionedRasterRegistryPath));
        }
    }
}
