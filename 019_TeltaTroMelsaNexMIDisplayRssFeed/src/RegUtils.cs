/*
 * Reads and writes this library's preferences in the Windows registry. The four single-value
 * helpers each open a key in HKLM or HKCU, chosen by a string argument, act on one value and close
 * the key; any other hive string throws InvalidOperationException. initializePreference layers
 * them into a lookup that prefers the user's own setting over a machine-wide one. savePreference
 * writes only to HKCU, so saved run state never touches HKLM.
 */
using Microsoft.Win32;
using System;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    class RegUtils
    {
        public static bool registryValueExists(String hive_HKLM_or_HKCU, String registryRoot, String key)
        {
            RegistryKey regKey;
            // ToUpper makes the hive match case-insensitive, so hkcu works too.
            switch (hive_HKLM_or_HKCU.ToUpper())
            {
                case "HKLM":
                    regKey = Registry.LocalMachine.OpenSubKey(registryRoot, false);
                    break;
                case "HKCU":
                    regKey = Registry.CurrentUser.OpenSubKey(registryRoot, false);
                    break;
                default:
                    throw new InvalidOperationException("parameter registryRoot must be either \"HKLM\" or \"HKCU\"");
            }

            bool exists = false;
            // A missing key counts the same as a missing value.
            if (regKey != null)
            {
                if (regKey.GetValue(key) != null)
                {
                    exists = true;
                }
                regKey.Close();
            }
            return exists;
            
        }

        public static void createRegistryEntry(String hive_HKLM_or_HKCU, String registryRoot, String key, Object value)
        {

            RegistryKey regKey;
            switch (hive_HKLM_or_HKCU.ToUpper())
            {
                case "HKLM":
                    // CreateSubKey opens the key if it exists and otherwise creates the whole
                    // path, in both cases with write access.
                    regKey = Registry.LocalMachine.CreateSubKey(registryRoot);
                    break;
                case "HKCU":
                    regKey = Registry.CurrentUser.CreateSubKey(registryRoot);
                    break;
                default:
                    throw new InvalidOperationException("parameter registryRoot must be either \"HKLM\" or \"HKCU\"");
            }


            if (regKey != null)
            {
                regKey.SetValue(key, value);
                regKey.Close();
            }
        }

        public static void setRegistryEntryValue(String hive_HKLM_or_HKCU, String registryRoot, String key, Object value)
        {
            RegistryKey regKey;
            switch (hive_HKLM_or_HKCU.ToUpper())
            {
                case "HKLM":
                    // The key is opened writable; when it is missing, OpenSubKey returns null and
                    // nothing is written.
                    regKey = Registry.LocalMachine.OpenSubKey(registryRoot, true);
                    break;
                case "HKCU":
                    regKey = Registry.CurrentUser.OpenSubKey(registryRoot, true);
                    break;
                default:
                    throw new InvalidOperationException("parameter registryRoot must be either \"HKLM\" or \"HKCU\"");
            }
            if (regKey != null)
            {
                regKey.SetValue(key, value);
                regKey.Close();
            }
        }

        public static Object getRegistryEntryValue(String hive_HKLM_or_HKCU, String registryRoot, String key)
        {
            RegistryKey regKey;
            switch (hive_HKLM_or_HKCU.ToUpper())
            {
                case "HKLM":
                    regKey = Registry.LocalMachine.OpenSubKey(registryRoot, false);
                    break;
                case "HKCU":
                    regKey = Registry.CurrentUser.OpenSubKey(registryRoot, false);
                    break;
                default:
                    throw new InvalidOperationException("parameter registryRoot must be either \"HKLM\" or \"HKCU\"");
            }
            Object value = null;
            if (regKey != null)
            {
                // Null is returned when the key or the value is missing.
                value = regKey.GetValue(key);
                regKey.Close();
            }

            return value;
        }

        public static object initializePreference(String regRoot, String regRoot64, String key, object defaultValue)
        {
            // priority is ...HKCU, ...HKLM, 64bit TeltaTro wont read from HKLM 32bit TeltaTro.
            if (registryValueExists("HKCU", regRoot, key))
            {
                return getRegistryEntryValue("HKCU", regRoot, key);
            }
            else if (Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem)
            {
                // A 64-bit process, or any process on a 32-bit system, reads machine-wide values
                // from regRoot itself.
                if (registryValueExists("HKLM", regRoot, key))
                {
                    return getRegistryEntryValue("HKLM", regRoot, key);
                }
            }
            else
            {
                // A 32-bit process on a 64-bit system looks under regRoot64 instead, the root the
                // caller builds for that case.
                if (registryValueExists("HKLM", regRoot64, key))
                {
                    return getRegistryEntryValue("HKLM", regRoot64, key);
                }
            }

            // Reached when no hive holds the value; the caller's default is returned as is and is
            // not written back.
            return defaultValue;
        }

        public static void savePreference<T>(String regRoot, String key, T value)
        {
            // The first save of a name creates the key path and the value, and later saves
            // overwrite it in place.
            if (!registryValueExists("HKCU", regRoot, key))
            {
                createRegistryEntry("HKCU", regRoot, key, value);
            }
            else
            {
                // The value exists here, so its key exists too and the writable open finds it.
                setRegistryEntryValue("HKCU", regRoot, key, value);
            }
        }
    }
}
