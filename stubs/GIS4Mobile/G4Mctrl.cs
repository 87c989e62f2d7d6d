// Stand-in for the GIS4Mobile library's GeoSync control (not served): no sync server is rebuilt.
// It lists the themes named in the settings (<theme>_LYR) and, as the GIS tables, the .tab files
// in the tabFolder setting, raises its events for the GIS adapter that hosts it, and shows what
// the adapter answers: a picked table's file and fields, a theme's table description, the column
// check, and, for a sync run, the rows each theme's table gives.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Setup;

namespace GIS4Mobile
{
    public class G4Mctrl : UserControl
    {
        public delegate int GetFeaturesHandler(string strFeatureTypes, ref ComboBox cBox, string strDefault, bool bUseLayerNames);
        public delegate int GetFieldsHandler(ref ComboBox cBox, string strFeature, string strDefault);
        public delegate bool GetFilespecForLayerHandler(string featureName, out string layerSpec, out string filter);
        public delegate bool GetTableHandler(ref G4MFeatureTable table, string name, string theme, SyncLog sync);
        public delegate void VerifyTableHandler(string featureName, object lstFields, int imgCount);
        public delegate string SelectFeatureHandler(SyncLog sync, int type, List<myField> lstG4MFlds);
        public delegate string DescribeFeatureHandler(ref List<myField> lstFields, ref List<string> lstGeo, string feature);
        public delegate string CreateFeatureHandler(string dataSourceType, string location, string strName, int type);

        public event GetFeaturesHandler GetFeatures;
        public event GetFieldsHandler GetFields;
        public event GetFilespecForLayerHandler GetFilespecForLayer;
        public event GetTableHandler GetTable;
        public event VerifyTableHandler VerifyTable;
        public event SelectFeatureHandler SelectFeature;
        public event DescribeFeatureHandler DescribeFeature;
        public event CreateFeatureHandler CreateFeature;

        readonly Label _gis = new Label { AutoSize = true };
        readonly ComboBox _themes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        ComboBox _tables = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        ComboBox _fields = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        readonly ListBox _log = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        public G4Mctrl()
        {
            var themeBar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            themeBar.Controls.Add(_gis);
            themeBar.Controls.Add(new Label { Text = "Theme", AutoSize = true });
            themeBar.Controls.Add(_themes);
            themeBar.Controls.Add(NewButton("Describe", (s, e) => Describe(Theme)));
            themeBar.Controls.Add(NewButton("Verify", (s, e) => Verify(Theme)));
            themeBar.Controls.Add(NewButton("Choose table...", (s, e) => Choose(Theme)));
            themeBar.Controls.Add(NewButton("New table", (s, e) => Create(Theme)));
            themeBar.Controls.Add(NewButton("Sync all", (s, e) => RunAll(false)));
            var tableBar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            tableBar.Controls.Add(new Label { Text = "GIS table", AutoSize = true });
            tableBar.Controls.Add(_tables);
            tableBar.Controls.Add(new Label { Text = "Fields", AutoSize = true });
            tableBar.Controls.Add(_fields);
            _tables.SelectedIndexChanged += (s, e) => Table(_tables.Text);
            Controls.Add(_log);
            Controls.Add(tableBar);
            Controls.Add(themeBar);
        }

        static Button NewButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        string Theme { get { return _themes.Text; } }

        void Log(string line)
        {
            _log.Items.Add(line);
            _log.TopIndex = _log.Items.Count - 1;
        }

        /// <summary>Connects the control to the GIS; autoRun says a sync run follows without a user.</summary>
        public void SetGIS(string gis, bool autoRun)
        {
            _gis.Text = "GIS: " + gis + (autoRun ? " (automatic run)" : "");
            _themes.Items.Clear();
            _themes.Items.AddRange(Settings.Read().Keys.Where(k => k.EndsWith("_LYR", StringComparison.OrdinalIgnoreCase))
                .Select(k => k.Substring(0, k.Length - 4)).ToArray());
            if (_themes.Items.Count > 0)
                _themes.SelectedIndex = 0;
            Log(_themes.Items.Count + " theme(s) in " + Settings.FileName);
            if (Directory.Exists(Settings.GetValue("tabFolder")))
                _tables.Items.AddRange(Directory.GetFiles(Settings.GetValue("tabFolder"), "*.tab"));
            if (GetFeatures != null)
                GetFeatures("", ref _tables, "", true);
        }

        /// <summary>Reads every theme's table from the GIS; true if all could be read.</summary>
        public bool RunAll(bool auto)
        {
            bool ok = true;
            foreach (string theme in _themes.Items)
                ok &= Sync(theme);
            Log("Sync run " + (ok ? "done" : "done with errors"));
            return ok;
        }

        bool Sync(string theme)
        {
            if (GetTable == null)
                return false;
            try
            {
                var sync = new SyncLog { Theme = theme };
                G4MFeatureTable table = null;
                string name = Settings.GetValue(theme + "_LYR");
                if (!GetTable(ref table, name, theme, sync))
                {
                    Log(theme + ": " + (table == null ? "no table" : table.ErrorMsg));
                    return false;
                }
                var rows = new DataTable(table.Name);
                int count = table.GetDataset(rows, p => { }, Log);
                table.Close();
                Log(theme + ": " + count + " row(s) read from " + table.Filename());
                return true;
            }
            catch (Exception e)
            {
                Log(theme + ": " + e.Message);
                return false;
            }
        }

        List<myField> Describe(string theme)
        {
            var fields = new List<myField>();
            var geo = new List<string>();
            if (DescribeFeature == null || theme == "")
                return fields;
            try
            {
                string name = DescribeFeature(ref fields, ref geo, theme + "@" + Settings.GetValue(theme + "_LYR"));
                Log(theme + ": table " + (name == "" ? "not found" : name) + ", columns " + string.Join(", ", fields.Select(f => f.GisName + " " + f.Typ + "(" + f.GisSize + ")"))
                    + ", geometry " + string.Join(", ", geo));
                new G4MFeatureTable { fields = fields }.SetG4MFields();
            }
            catch (Exception e)
            {
                Log(theme + ": " + e.Message);
            }
            return fields;
        }

        void Verify(string theme)
        {
            var fields = Describe(theme);
            if (VerifyTable != null && fields.Count > 0)
                VerifyTable(Settings.GetValue(theme + "_LYR"), fields, 0);
        }

        void Choose(string theme)
        {
            if (SelectFeature != null && theme != "")
                Log(theme + ": table chosen: " + SelectFeature(new SyncLog { Theme = theme }, 0, Describe(theme)));
        }

        void Create(string theme)
        {
            if (CreateFeature != null && theme != "")
                Log(theme + ": new table: " + CreateFeature("TAB", Settings.GetValue("tabFolder"), theme, 0));
        }

        void Table(string table)
        {
            string spec = "", filter = "";
            if (GetFilespecForLayer != null && GetFilespecForLayer(table, out spec, out filter))
                Log(table + ": " + spec + (filter == "" ? "" : " where " + filter));
            if (GetFields != null)
                GetFields(ref _fields, table, "");
        }
    }
}
