// Stand-in for the GIS4Mobile library's settings (Setup.Settings), which is not served: the keys
// are read from GIS4Mobile.settings beside this assembly, one "key=value" a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace Setup
{
    public static class Settings
    {
        internal static string FileName
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "GIS4Mobile.settings"); }
        }

        /// <summary>The value of the key, or "" if the file does not have it.</summary>
        public static string GetValue(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : "";
        }

        /// <summary>All keys and values; the file is read on each call, so edits count at once.</summary>
        internal static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(FileName))
            {
                foreach (var line in File.ReadAllLines(FileName))
                {
                    int pos = line.IndexOf('=');
                    if (line.TrimStart().StartsWith("#") || pos < 0)
                        continue;
                    values[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
            }
            return values;
        }
    }
}
