/*
 * A modal dialog: the caller sets strTheme and lstG4MFlds before showing it, Load fills the label
 * and list from them, Browse puts a picked .tab path in the text box, and OK (button or Enter)
 * copies that text into strTabName, which otherwise keeps "".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GIS4Mobile;

namespace MIGIS4MobileAuto
{
    /// <summary>
    /// Asks for the table (.tab file) that holds a theme, showing the theme's fields. strTabName is
    /// the chosen file, or "" when the dialog is cancelled.
    /// </summary>
    internal class frmGetFeature : Form
    {
        public string strTheme = "";
        public List<myField> lstG4MFlds = new List<myField>();
        public string strTabName = "";

        private Label lblTheme;
        private ListBox lstFields;
        private TextBox txtTable;
        private Button btnBrowse;
        private Button btnOK;
        private Button btnCancel;

        public frmGetFeature()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form is first shown, so later changes to strTheme or lstG4MFlds are
        /// not shown.
        /// </summary>
        private void frmGetFeature_Load(object sender, EventArgs e)
        {
            lblTheme.Text = "Table for theme " + strTheme + ", with the fields:";
            foreach (myField fld in lstG4MFlds)
                lstFields.Items.Add(fld.G4MName + " (" + fld.g4mType + ")");
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "tab files (*.tab)|*.tab";
            dlg.FileName = txtTable.Text;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                txtTable.Text = dlg.FileName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The text is not checked, so an empty box also yields "".
            strTabName = txtTable.Text;
        }

        private void InitializeComponent()
        {
            this.lblTheme = new Label { Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(360, 20) };
            this.lstFields = new ListBox { Location = new System.Drawing.Point(12, 36), Size = new System.Drawing.Size(360, 120) };
            this.txtTable = new TextBox { Location = new System.Drawing.Point(12, 166), Size = new System.Drawing.Size(320, 20) };
            this.btnBrowse = new Button { Text = "...", Location = new System.Drawing.Point(338, 164), Size = new System.Drawing.Size(34, 24) };
            this.btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(216, 200), Size = new System.Drawing.Size(75, 24) };
            this.btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(297, 200), Size = new System.Drawing.Size(75, 24) };
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.Controls.AddRange(new Control[] { lblTheme, lstFields, txtTable, btnBrowse, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 236);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "GIS4Mobile GeoSync: choose table";
            this.Load += new EventHandler(this.frmGetFeature_Load);
        }
    }
}
