/*
 * Starts an external help viewer (assistant.exe) with a collection file and remote control turned
 * on, keeps one viewer process shared by every instance, and sends it a keyword or topic command
 * over its standard input. The process handle and the open flag are static, so a second InvokeHelp
 * call from any instance brings the running viewer forward instead of starting another. The Exited
 * handler clears the flag, and CloseHelp kills the shared process. Each instance keeps only its
 * viewer folder and the message of its last failure, which ShowErrorMessage displays.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Teltatro.MelsaNex.Help
{
    public class HelpViewerInvoker
    {
        // ฦดยป๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
        private static bool _processIsOpened = false;

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
        /// </summary>
        private static Process _qtAssist = null;

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฯข
        /// </summary>
        public string errMessage;        

        /// <summary>
        /// Joined directly to "assistant.exe", so it needs a trailing separator: "C:\Help\" gives
        /// "C:\Help\assistant.exe".
        /// </summary>
        private string _viewerPath;

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฯต๏ฟฝ๏ฟฝ๏ฟฝฺต๏ฟฝSetForegroundWindow
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฯต๏ฟฝ๏ฟฝ๏ฟฝฺต๏ฟฝShowWindow
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฯต๏ฟฝ๏ฟฝ๏ฟฝฺต๏ฟฝIsIconic
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// ๏ฟฝ฿ผ๏ฟฝ
        /// </summary>
        public HelpViewerInvoker(string viewerPath)
        {
            _viewerPath = viewerPath;
        }

        /// <param name="sHelpFile">๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝรต๏ฟฝ๏ฟฝฤต๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฦฃ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝประ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝร฿ถ๏ฟฝ๏ฟฝ๏ฟฝัฐ</param>
        /// <param name="topicURL">๏ฟฝ๏ฟฝ๏ฟฝำต๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ</param>
        /// <param name="keyword">๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝหฑ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ"index/๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฤบ๏ฟฝ"find/๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ</param>
        public bool InvokeHelp(string sHelpFile, string topicURL, string keyword)
        {
            try
            {
                // The viewer is reused only while the flag is set; if an earlier Start threw, the
                // flag stays false and a new process is made here.
                if (_processIsOpened && _qtAssist != null) // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฤผ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ่ฒปฮช๏ฟฝีฺฑ๏ฟฝ๏ฟฝ
                {
                    SetForegroundWindow(_qtAssist.MainWindowHandle);
                    if (IsIconic(_qtAssist.MainWindowHandle))
                    {
                        // 9 is the Win32 SW_RESTORE value, used only when IsIconic reports the
                        // window minimized.
                        ShowWindow(_qtAssist.MainWindowHandle, 9); // 9๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝอผ็ก๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝัก๏ฟฝั?๏ฟฝๆด?๏ฟฝ๏ฟฝ
                    }
                }
                else // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฤผ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝอฃ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
                {
                    _qtAssist = new Process();

                    // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฬต๏ฟฝฯข
                    string qtAssistPath = _viewerPath + "assistant.exe";
                    // Without this the Exited event would not be raised and the flag would stay
                    // true after the viewer closes.
                    _qtAssist.EnableRaisingEvents = true;
                    _qtAssist.Exited += new EventHandler(process_Exited);
                    _qtAssist.StartInfo.FileName = qtAssistPath;
                    // The file name is quoted so a path with spaces stays one argument, e.g.
                    // -collectionfile "C:\my help\x" -enableRemoteControl.
                    _qtAssist.StartInfo.Arguments = "-collectionfile \"" + sHelpFile + "\" -enableRemoteControl";
                    // Redirecting standard input requires UseShellExecute false; otherwise Start
                    // throws.
                    _qtAssist.StartInfo.UseShellExecute = false;
                    _qtAssist.StartInfo.RedirectStandardOutput = true;
                    _qtAssist.StartInfo.RedirectStandardInput = true;
                    _qtAssist.Start();

                    // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฤผ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
                    _processIsOpened = true;
                }

                // Keyword wins: when it is non-empty, topicURL is ignored, and a whitespace-only
                // keyword is still sent.
                StreamWriter sIn = _qtAssist.StandardInput;
                // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝัฐ
                if (!string.IsNullOrEmpty(keyword))
                {
                    sIn.WriteLine("activateKeyword " + SanitizeCommandValue(keyword) + ";");
                }
                // ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
                else if (!string.IsNullOrWhiteSpace(topicURL))
                {
                    sIn.WriteLine("setSource " + SanitizeCommandValue(topicURL) + ";");
                }
            }
            catch (Exception err)
            {
                // Any failure, such as a missing assistant.exe, is kept for ShowErrorMessage, and
                // the method returns false.
                errMessage = err.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes characters that would end the remote-control command or start another one.
        /// </summary>
        private static string SanitizeCommandValue(string value)
        {
            // Each command ends with ";" and a newline, so "a;b\nc" becomes "abc".
            return value.Replace(";", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// ๏ฟฝรต๏ฟฝ๏ฟฝ๏ฟฝาช๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฅ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
        /// </summary>
        private static void process_Exited(object sender, EventArgs e)
        {
            _processIsOpened = false;
        }

        /// <summary>
        /// ๏ฟฝรปุฐ๏ฟฝ๏ฟฝ๏ฟฝรฑ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ
        /// </summary>
        public static void CloseHelp()
        {
            if (_processIsOpened)
            {
                try
                {
                    // Exceptions here, such as the process having already exited, are ignored.
                    _qtAssist.Kill();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// ๏ฟฝ๏ฟฝ๏ฟฝศญ๏ฟฝ๏ฟฝ๏ฟฝูทลด๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝ๏ฟฝฯข
        /// </summary>
        public void ShowErrorMessage()
        {
            // errMessage is never cleared, so this shows the most recent failure even after later
            // successful calls.
            MessageBox.Show(errMessage);
        }
    }
}
