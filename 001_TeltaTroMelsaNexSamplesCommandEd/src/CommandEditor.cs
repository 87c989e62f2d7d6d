using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using TeltaTro.MelsaNex.Samples.CommandEditor.Properties;
using TeltaTro.Types;

namespace TeltaTro.MelsaNex.Samples.CommandEditor
{
    /// <summary>
    /// The main class for the Command Editor sample.
    /// </summary>
    public class CommandEditor
    {
        /// <summary>
        /// The TeltaTro Pro automation object
        /// </summary>
        protected ITeltaTroPro _teltaTroApplication;

        /// <summary>
        /// Initializes and starts the Command Editor.
        /// </summary>
        /// <param name="proInterface">The TeltaTro Pro automation object</param>
        /// <returns>true if the editor is started; otherwise, false.</returns>
        public bool Initialize(ITeltaTroPro proInterface)
        {
            if (proInterface == null)
            {
                return false;
            }
            _teltaTroApplication = proInterface;

            // Set before the menu file step, which builds the target path from it.
            CommandEditorDialog._currentProcessAppDataPath = _teltaTroApplication.EvalMapBasicCommand("GetFolderPath$(-1)");

            // This is the folder of the host process's executable, not of this add-in's assembly;
            // the menu file is copied from there.
            var assemblyFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            if(assemblyFolder != null)
            {
                try
                {
                    var mnuPath = Path.Combine(CommandEditorDialog._currentProcessAppDataPath, "TELTATROPRO.MNU");

                    // Copies only when the user's folder has no menu file yet, so an existing file
                    // and its shortcuts are never replaced.
                    if (!File.Exists(mnuPath))
                        File.Copy(Path.Combine(assemblyFolder, "TELTATROPRO.MNU"), Path.Combine(CommandEditorDialog._currentProcessAppDataPath, "TELTATROPRO.MNU"),true);
                }
                catch (UnauthorizedAccessException)
                {
                    // Copy failures are shown but not rethrown, so startup still goes on to open
                    // the dialog. The message names the source path.
                    MessageBox.Show(string.Format(Properties.Resources.KeyGestureEditor_Error_Access_Mnu, Path.Combine(assemblyFolder, "TELTATROPRO.MNU")),"CommandEditor");
                }
                catch (Exception)
                {
                    MessageBox.Show(string.Format(Properties.Resources.KeyGestureEditor_Error_Access_Mnu, Path.Combine(assemblyFolder, "TELTATROPRO.MNU")), "CommandEditor");
                }
            }

            // Runs before the dialog is initialized; Initialize returns whatever InitDialog
            // returns.
            _teltaTroApplication.RunMapBasicCommand("run menu command 3201", false);

            return CommandEditorDialog.InitDialog();
        }

        /// <summary>
        /// Display the Command Editor dialog.
        /// This method is published for use by the MapBasic layer, that is, from a calling program application. 
        /// </summary>
        public void OpenDialog()
        {
            var window = new CommandEditorDialog(_teltaTroApplication);
            // Setting Owner to the host's main window keeps the modal dialog tied to and above
            // that window.
            var helper = new WindowInteropHelper(window) { Owner = _teltaTroApplication.MainHwnd };
            window.ShowDialog();
        }

        /// <summary>
        /// Gets the resource string for the specified value.
        /// </summary>
        public static string GetMbResString(int stringDefine)
        {
            // Keys are "MB_" plus the number, so 12 looks up "MB_12". A missing key gives an empty
            // string, never null.
            return Resources.ResourceManager.GetString("MB_" + stringDefine) ?? string.Empty;
        }
    }
}
