/*
 * Hooks GeoSync into TeltaTro Pro and hosts the sync window. The G4MObj ribbon button and the
 * LoadForm and LoadAndRun entry points each open a frmWorkMI owned by a given window. The form's
 * constructor creates a TeltatroWrap whose DoCmd and EvalCmd events go to the form's own Do and
 * Eval, and stores it in MIcode._teltaTroApp, so MIcode commands run through the most recently
 * created form. The G4Mctrl control on the form raises events for listing, describing, verifying
 * and opening tables, which the form answers using MIcode, ObveTia.MITools or MIFeatureTable.
 */
using System;
using System.Collections.Generic;
using GIS4Mobile;
using System.Windows.Forms;
using System.Data;
using System.IO;
using ObveTia;

namespace MIGIS4Mobile
{
    public class G4MObj : TeltaTroProAddInBase
    {
        public TeltaTro.Types.IRibbonTab MyTab = null;
        /// <summary>
        /// Reuses a ribbon tab named GIS4Mobile if one exists (the last match, when several do) and
        /// otherwise adds it. It then adds the GeoSync group and its large button.
        /// </summary>
        public override void Initialize(TeltaTro.Types.ITeltaTroPro teltaTroApplication, string mbxname)
        {
            base.Initialize(teltaTroApplication, mbxname);
            foreach (var tab in teltaTroApplication.Ribbon.Tabs)
            {
                if (tab.Name == "GIS4Mobile")
                {
                    MyTab = tab;
                }
            }
            if (MyTab == null)
            {
                MyTab = teltaTroApplication.Ribbon.Tabs.Add("GIS4Mobile", null);
            }
                MyTab.KeyTip = "G";


            // Add a group
                TeltaTro.Types.IRibbonControlGroup group = MyTab.Groups.Add("GeoSync", null);
                group.IsLauncherVisible = false;

                // Add a button control on the ribbon
                TeltaTro.Types.IRibbonButtonControl ribbonButtonControl =
                    group.Controls.Add("GeoSync", "Start GeoSync", TeltaTro.Types.ControlType.Button) as TeltaTro.Types.IRibbonButtonControl;

                // The as cast yields null when the added control is not a button, and in that case
                // the button setup is skipped.
                if (ribbonButtonControl != null)
                {
                    ribbonButtonControl.IsLarge = true;
                    ribbonButtonControl.KeyTip = "GG";
                    ribbonButtonControl.ToolTip = new TeltaTro.Types.TeltaTroRibbonToolTip
                    {
                        ToolTipDescription = "Use Geosync ...",
                        ToolTipText = "Use Geosync to sync GIS data with GIS4Mobile. Data registered in GIS can be published to mobile workers, and data collected by mobile workers can be imported into your GIS.",
                        ToolTipDisabledText = "GeoSync not ready"
                    };
                    // Clicks run OnRibbonButtonClicked, wrapped by the adapter into the ribbon's
                    // command type.
                    ribbonButtonControl.Command = TeltaTro.Types.CommandAdapters.ViewToContractAdapter(new DelegateCommand(OnRibbonButtonClicked));
                    ribbonButtonControl.KeyGesture = "Ctrl+P";
                    ribbonButtonControl.CommandParameter = "Command Parameter";

                    // The icon is loaded from geosync4.jpg in the add-in assembly's CodeBase
                    // directory.
                    Uri pic = TeltaTroProAddInBase.PathToUri(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "//geosync4.jpg");
                    ribbonButtonControl.LargeIcon = pic;
                    ribbonButtonControl.SmallIcon = pic;
                }
        }

        /// <summary>
        /// Each click opens a new modeless sync window owned by the TeltaTro main window, and each
        /// new window replaces the shared wrapper in MIcode.
        /// </summary>
        private void OnRibbonButtonClicked(object sender)
        {
            WindowWrapper win = new WindowWrapper(TeltaTroApplication.MainHwnd);
            frmWorkMI frmWork1 = new frmWorkMI();
            frmWork1.Show(win); 
        }

        private void OnLauncherClicked(object sender)
        {
            MessageBox.Show("Ribbon Launcher Clicked", "TeltaTro Pro");
        }




        /// <summary>
        /// Clears the shared wrapper; the hwnd argument is not used.
        /// </summary>
        public static void Unload(int hwnd)
        {
            if (MIcode._teltaTroApp != null) MIcode._teltaTroApp = null;
        }
        /// <summary>
        /// Opens the sync window only when isRibbonUi is false; it returns null in both cases.
        /// </summary>
        public static object LoadForm(int hwnd, bool isRibbonUi)
        {
            if (!isRibbonUi)
            {
                WindowWrapper win = new WindowWrapper((IntPtr)(Int64)hwnd);
                frmWorkMI frmWork1 = new frmWorkMI();
                frmWork1.Show(win);
            }
            return null;
        }

        /// <summary>
        /// Opens the window, then starts the control's RunAll through RunAuto. It returns null
        /// whatever RunAll gives.
        /// </summary>
        public static object LoadAndRun(int hwnd)
        {
            WindowWrapper win = new WindowWrapper((IntPtr)(Int64)hwnd);
            frmWorkMI frmWork1 = new frmWorkMI();
            frmWork1.Show(win);
            frmWork1.RunAuto();
            return null;
        }
    }
    /// <summary>
    /// The sync window; it connects the control's events to TeltaTro and sets the shared wrapper for
    /// MIcode.
    /// </summary>
    internal class frmWorkMI : Form
    {
        private System.ComponentModel.IContainer components = null;
        private G4Mctrl g4Mctrl1;

        /// <summary>
        /// Clears the wrapper's error fields before the call and copies TeltaTro's error state
        /// after it, so CheckResult never sees an error left by an earlier command.
        /// </summary>
        public void Do(string sCmd)
        {
            miWrap.LastErrorMessage = "";
            miWrap.LastErrorCode = 0;
            TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.Do(sCmd);
            miWrap.LastErrorCode = TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.LastErrorCode;
            miWrap.LastErrorMessage = TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.LastErrorMessage;
        }
        public string Eval(string sCmd)
        {
            miWrap.LastErrorMessage = "";
            miWrap.LastErrorCode = 0;
            string s = TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.Eval(sCmd);
            miWrap.LastErrorCode = TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.LastErrorCode;
            miWrap.LastErrorMessage = TeltaTro.MelsaNex.Interop.InteropServices.TeltaTroApplication.LastErrorMessage;
            return s;
    }

        /// <summary>
        /// Replaced in the constructor by a second wrapper, which is the one wired to Do and Eval
        /// and published to MIcode.
        /// </summary>
        private TeltatroWrap miWrap = new TeltatroWrap();
        public frmWorkMI()
        {
            InitializeComponent();
            miWrap = new TeltatroWrap();
            miWrap.DoCmd += new TeltatroWrap.DoCmdHandler(this.Do);
            miWrap.EvalCmd += new TeltatroWrap.EvalCmdHandler(this.Eval);
            // From here on, MIcode sends its commands through this form.
            MIcode._teltaTroApp = miWrap;
        }
        /// <summary>
        /// Runs only when the garbage collector finalizes the form, not when the form is closed.
        /// </summary>
        ~frmWorkMI()
        {
            MIcode._teltaTroApp = null;
        }

        /// <summary>
        /// Leaves the combo box as given and reports how many items it already holds.
        /// </summary>
        private int g4Mctrl1_GetFeatures(string strFeatureTypes, ref ComboBox cBox, string strDefault, bool bUseLayerNames)
        {
            return cBox.Items.Count;
        }

        /// <summary>
        /// Opens the table under its underscore alias and fills cBox with its fields through
        /// ObveTia.MITools; it always returns 0.
        /// </summary>
        private int g4Mctrl1_GetFields(ref ComboBox cBox, string strFeature, string strDefault)
        {
            string strFeatureName =Path.GetFileNameWithoutExtension(strFeature);
            strFeatureName = strFeatureName.Replace("-", "_");
            ObveTia.MITools.OpenTable(strFeature, strFeatureName,false);
            ObveTia.MITools.GetFields(ref cBox, strFeatureName, "");
            return 0;
        }


        /// <summary>
        /// Always reports success, with an empty filter.
        /// </summary>
        private bool g4Mctrl1_GetFilespecForLayer(string featureName, out string layerSpec, out string filter)
        {
            filter = "";
            layerSpec = ObveTia.MITools.GetTabFile(featureName);
            return true;
        }
        /// <summary>
        /// Builds an MIFeatureTable that shares this form's wrapper and takes its file name from
        /// the setting named theme + "_LYR"; for example, theme Trees reads Trees_LYR. The result
        /// of Open becomes the handler's result.
        /// </summary>
        private bool g4Mctrl1_GetTable(ref G4MFeatureTable table, string name, string theme, SyncLog sync)
        {

            MIFeatureTable tbl = new MIFeatureTable();
            tbl.sync = sync;
            tbl.Name = name;
            tbl.m_FileName = Setup.Settings.GetValue(theme + "_LYR");
            tbl.decimalsForGML = 6;
            tbl._teltaTroApp = miWrap;
            table = tbl;
            return table.Open(sync);
        }

        private void g4Mctrl1_VerifyTable(string featureName, object lstFields, int imgCount)
        {
            MIcode.VerifyFeature(featureName, lstFields, imgCount);
        }
        /// <summary>
        /// SetGIS receives m_autoRun as it stands at the moment the form loads.
        /// </summary>
        private void frmWork_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            g4Mctrl1.SetGIS("TELTATRO", m_autoRun);
            this.Text = this.Text + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Shows the feature picker modally and returns the tab name it holds once it closes.
        /// </summary>
        private string g4Mctrl1_SelectFeature(SyncLog sync, int type, List<myField> lstG4MFlds)
        {
            MIGIS4MobileAuto.frmGetFeature f = new MIGIS4MobileAuto.frmGetFeature() { strTheme = sync.Theme, lstG4MFlds = lstG4MFlds };
            f.ShowDialog();
            return f.strTabName;
        }
        bool m_autoRun = false;
        /// <summary>
        /// Sets m_autoRun, then runs the control's RunAll with true and returns its result.
        /// </summary>
        public bool RunAuto()
        {
            m_autoRun = true;
            return g4Mctrl1.RunAll(true);
        }

        private string g4Mctrl1_DescribeFeature(ref List<myField> lstFields, ref List<string> lstGeo, string feature)
        {
            return MIcode.GetFields(ref lstFields, ref lstGeo, feature);
        }
        /// <summary>
        /// Returns "" after issuing the create commands, "?" when the file already exists, and the
        /// exception message if a command throws.
        /// </summary>
        string g4Mctrl1_CreateFeature(string dataSourceType, string location, string strName, int type)
        {
            try
            {
                string fileName = "";

                if (File.Exists(fileName))
                {
                    MessageBox.Show(fileName + " allready exists");
                }
                else
                {
                    string sCmd = "create table " + strName + " (G4MID char(40)) FILE \"" + fileName + "\" Version 100";
                    Do(sCmd);
                    sCmd = "create map for " + strName;
                    Do(sCmd);
                    return "";
                }
                return "?";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Besides layout, this wires each of the eight handled G4Mctrl events to the handlers
        /// above; without these lines, the control's requests reach no handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWorkMI));
            this.g4Mctrl1 = new G4Mctrl();
            this.SuspendLayout();
            // 
            // g4Mctrl1
            // 
            this.g4Mctrl1.AutoSize = true;
            this.g4Mctrl1.Dock = DockStyle.Fill;
            this.g4Mctrl1.Location = new System.Drawing.Point(0, 0);
            this.g4Mctrl1.Margin = new Padding(5);
            this.g4Mctrl1.Name = "g4Mctrl1";
            this.g4Mctrl1.Size = new System.Drawing.Size(992, 566);
            this.g4Mctrl1.TabIndex = 0;
            this.g4Mctrl1.GetFilespecForLayer += new G4Mctrl.GetFilespecForLayerHandler(this.g4Mctrl1_GetFilespecForLayer);
            this.g4Mctrl1.CreateFeature += new G4Mctrl.CreateFeatureHandler(this.g4Mctrl1_CreateFeature);
            this.g4Mctrl1.VerifyTable += new G4Mctrl.VerifyTableHandler(this.g4Mctrl1_VerifyTable);
            this.g4Mctrl1.GetTable += new G4Mctrl.GetTableHandler(this.g4Mctrl1_GetTable);
            this.g4Mctrl1.GetFields += new G4Mctrl.GetFieldsHandler(this.g4Mctrl1_GetFields);
            this.g4Mctrl1.GetFeatures += new G4Mctrl.GetFeaturesHandler(this.g4Mctrl1_GetFeatures);
            this.g4Mctrl1.DescribeFeature += new G4Mctrl.DescribeFeatureHandler(this.g4Mctrl1_DescribeFeature);
            this.g4Mctrl1.SelectFeature += new G4Mctrl.SelectFeatureHandler(this.g4Mctrl1_SelectFeature);
            // 
            // frmWorkMI
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(992, 566);
            this.Controls.Add(this.g4Mctrl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWorkMI";
            this.Text = "GIS4Mobile GeoSync for TeltaTro";
            this.Load += new System.EventHandler(this.frmWork_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
