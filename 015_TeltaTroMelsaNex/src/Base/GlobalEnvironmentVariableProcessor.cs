using System;

namespace TeltaTro.MelsaNex.Base
{
    /// <summary>
    /// Stores and reads process wide settings in environment variables.
    /// </summary>
    public static class GlobalEnvironmentVariableProcessor
    {
        private const string _strEnvVarIsEnglishMiPro = "IsEnglishMiPro";

        private static readonly object _objLock = new object();

        /// <summary>
        /// Sets whether the English version is running.
        /// </summary>
        /// <param name="bIsEnglishMiPro"></param>
        public static void IsEnglishMiPro(bool bIsEnglishMiPro)
        {
            lock (_objLock)
            {
                try
                {
                    // Process scope: the value lives in this process's environment block and is
                    // inherited by child processes started afterwards. A failure is swallowed and
                    // leaves any earlier value in place.
                    Environment.SetEnvironmentVariable(_strEnvVarIsEnglishMiPro, bIsEnglishMiPro ? "true" : "false", EnvironmentVariableTarget.Process);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns whether the English version is running.
        /// </summary>
        public static bool IsEnglishMiPro()
        {
            // This stays "true" only if reading throws. An unset variable comes back as null and
            // reads as false. The comparison is case-sensitive.
            string strValue = "true";
            lock (_objLock)
            {
                try
                {
                    strValue = Environment.GetEnvironmentVariable(_strEnvVarIsEnglishMiPro, EnvironmentVariableTarget.Process);
                }
                catch
                {
                }
            }
            return strValue == "true";
        }
    }
}
