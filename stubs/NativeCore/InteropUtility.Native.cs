// Stand-in for the native core of the application (not in the tree): the half of InteropUtility
// that the core provides. It answers as a running core with no tables, maps or windows open and
// keeps what it is told. The MapBasic text that 006 sends to the core reaches the host object
// that 014's ProAppDomainManager holds (the one the add-ins talk to), so a run shows it.
using System;
using System.Drawing;
using System.IO;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropUtility
    {
        // ---- the host ----
        static ITeltaTro3 Host
        {
            get { return (AppDomain.CurrentDomain.DomainManager as ProAppDomainManager)?.TeltaTroApplicationInstance as ITeltaTro3; }
        }

        /// <summary>The application window the start handed over (SetAppWindowHandle).</summary>
        internal static IntPtr AppWindowHandle { get; private set; }

        /// <summary>The last error set (SetMIMBError), as the core keeps it.</summary>
        internal static int LastErrorLevel { get; private set; }
        internal static int LastErrorId { get; private set; }
        internal static string LastErrorText { get; private set; }

        public static void RunMapBasicCommand(string command)
        {
            RunMapBasicCommand(command, true, false);
        }

        /// <summary>True when the host ran the command with no error.</summary>
        public static bool RunMapBasicCommand(string command, bool reportErrors, bool noPost)
        {
            var host = Host;
            if (host == null)
                return false;
            host.Do(command);
            return host.LastErrorCode == 0;
        }

        public static string EvalMapBasicCommand(string expression, bool clearErrors)
        {
            var host = Host;
            return host == null ? string.Empty : host.Eval(expression);
        }

        public static string EvalMapBasicCommand(string expression, bool clearErrors, int flags)
        {
            return EvalMapBasicCommand(expression, clearErrors);
        }

        public static string EvalMapBasicCommand(string expression, bool clearErrors, bool noPost, long window)
        {
            return EvalMapBasicCommand(expression, clearErrors);
        }

        public static void SetMIMBError(int level, int id, string text, string text2)
        {
            LastErrorLevel = level;
            LastErrorId = id;
            LastErrorText = text;
            var host = Host;
            if (host != null)
                host.LastErrorCode = id;
        }

        /// <summary>A message for the user: the host shows it as a MapBasic Note.</summary>
        public static void ShowMessage(string message)
        {
            Host?.Do("Note \"" + (message ?? string.Empty).Replace("\"", "\"\"") + "\"");
        }

        // ---- start and shutdown ----
        public static short bIsIntMappingApp;
        public static short bInitComForIntegratedMapping;
        public static short g_bMouseWheelEnabled;

        public static unsafe void SetAppWindowHandle(void* handle)
        {
            AppWindowHandle = (IntPtr)handle;
        }

        public static void maintain_system_menus() { }

        /// <summary>The core's settings; it runs natively, never under WOW64.</summary>
        public static bool wsb_prfs(WsFlags flag, bool value)
        {
            return false;
        }

        public static int InitializeOLE() { return 0; }

        public static long GetMIIDispatch() { return 0L; }

        public static void RegisterCbFormats() { }

        public static void appl_term_resources() { }

        public static void xvtwi_End() { }

        public static void wmalloc_end() { }

        public static bool ParticipateInUserExperienceProgram { get; set; }

        // ---- folders ----
        public static string GetSpecialProFolder(SpecialFolders folder)
        {
            string path;
            switch (folder)
            {
                case SpecialFolders.Preferences:
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeltaTro", "Preferences");
                    break;
                case SpecialFolders.AppDataFolder:
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeltaTro");
                    break;
                case SpecialFolders.LocalAppDataFolder:
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TeltaTro");
                    break;
                default:
                    path = Path.Combine(Path.GetTempPath(), "TeltaTro");
                    break;
            }
            Directory.CreateDirectory(path);
            return path;
        }

        // ---- tables, values and styles: the core has none ----
        public static ulong GetSelectionTable() { return 0uL; }

        public static ulong TableAliasToHandle(string tableAlias, int flags) { return 0uL; }

        public static unsafe void GetBaseTablePath(ulong table, char* fullPath, int length, bool flag)
        {
            if (length > 0)
                *fullPath = '\0';
        }

        public static bool ShowExpressionDialog(ref string expression, string tableAlias, ref ALLTYPE_TYPE type) { return false; }

        public static bool ShowExpressionDialog(ref string expression, ulong table, uint dataType, ref ALLTYPE_TYPE type) { return false; }

        public static unsafe Bitmap GetStyleSwatchEx(TOOL_SETTINGS* toolSettings, ValueType rect, StyleSwatchType swatchType, bool flag) { return null; }

        public static Bitmap GetStyleSwatchEx(ulong toolSettings, ValueType rect, StyleSwatchType swatchType, bool flag) { return null; }

        public static Bitmap MiBitmapToBitmapTransparent(ulong bitmap, bool transparent) { return null; }

        // ---- strings copied into the core's buffers ----
        public static unsafe bool StringToChar(string text, char* buffer, ulong length, bool wide)
        {
            if (buffer == null || length == 0)
                return false;
            text = text ?? string.Empty;
            ulong count = Math.Min((ulong)text.Length, length - 1);
            for (ulong i = 0; i < count; i++)
                buffer[i] = text[(int)i];
            buffer[count] = '\0';
            return count == (ulong)text.Length;
        }

        public static unsafe bool StringToChar(string text, sbyte* buffer, ulong length, bool wide)
        {
            if (buffer == null || length == 0)
                return false;
            text = text ?? string.Empty;
            ulong count = Math.Min((ulong)text.Length, length - 1);
            for (ulong i = 0; i < count; i++)
                buffer[i] = (sbyte)text[(int)i];
            buffer[count] = 0;
            return count == (ulong)text.Length;
        }
    }
}
