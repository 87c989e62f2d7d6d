/*
 * Shows one RSS item as an alert balloon anchored to the bottom-right corner of an owner window.
 * ShowLoadAlert decides whether to show it at all, places the balloon from the owner's window
 * rectangle, fills the labels through UpdateContent and then shows it. The item's description goes
 * into a scrolling markup label, and a separate label carries a link to the item or, failing that,
 * to the feed. Clicks on either label go through OpenLink, which passes only absolute http or
 * https addresses on to the shell.
 */
using DevComponents.DotNetBar;
using TeltaTro.MelsaNex.MIDisplayRssFeed.Properties;
using TeltaTro.MelsaNex.NativeInterop;
using TeltaTro.MelsaNex.MIRssReader;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    public class AlertNewRSSDialog : Balloon
    {
        #region Class Data

        private LabelX labelContent;
        private RssItem _rssItem;
        private RssFeed _rssFeed;
        /// <summary>
        /// Address behind labelLink. It stays empty when neither the item nor the feed has a
        /// non-blank link, and labelLink then keeps its resource text.
        /// </summary>
        private string _link = string.Empty;
        private readonly string _dlgTitle = string.Empty;
        private readonly Boolean _forceDisplay;
        private Panel panelScroll;
        /// <summary>
        /// Gaps in pixels kept between the balloon and the owner window's right and bottom edges.
        /// </summary>
        private const Int32 _widthAdjust = 6;
        private const Int32 _heightAdjust = 8;
        private readonly IContainer components;
        private LabelX labelX1;
        private LabelX labelLink;
        private ButtonItem buttonItem3;
        private ButtonItem buttonItem1;
        private ButtonItem buttonItem2;

        #endregion

        #region Constructor

        public AlertNewRSSDialog(string dlgTitle, RssItem rssItem, RssFeed rssFeed, bool forceDisplay)
        {
            _rssItem = rssItem;
            _rssFeed = rssFeed;
            _forceDisplay = forceDisplay;
            _dlgTitle = dlgTitle;
            InitializeComponent();
            panelScroll.Select();
        }

        #endregion

        #region public Methods

        public void ShowLoadAlert(Int32 hMainWnd)
        {
            // A blank description is shown only on a forced display, where UpdateContent replaces
            // it with the no-updates text.
            if (_rssItem.Description == null || _rssItem.Description.Trim().Length <= 0)
            {
                if (!_forceDisplay)
                {
                    return;
                }
            }

            IntPtr hWnd = (IntPtr)hMainWnd;
            RECT rect = new RECT();
            NativeMethods.GetWindowRect(new HWND(hWnd), ref rect);

            // For example, an owner right edge of 1000 and a balloon 340 wide give x = 1000 - 340
            // - 6 = 654; y is found the same way from the bottom edge and the height.
            Location = new Point(rect.right - Width - _widthAdjust, rect.bottom - Height - _heightAdjust);

            UpdateContent();

            Show(false);
        }
        #endregion

        #region Private Methods
        private void UpdateContent()
        {
            StringBuilder strBuilderContent = new StringBuilder();

            bool noUpdates = _forceDisplay && (_rssItem.Description == null || _rssItem.Description.Trim().Length <= 0);

            if (noUpdates)
            {
                strBuilderContent.AppendFormat("<div padding=\"1,1,3,3\">{0}</div>", Resources.NoUpdatesAvailable);
            }
            else
            {
                // Turns break tags such as <br>, </br> and <BR > into line breaks; other markup in
                // the description is left for the label to render.
                string content = Regex.Replace(_rssItem.Description, @"</?\s?br\s?>", Environment.NewLine, RegexOptions.IgnoreCase);
                if (_rssItem.Link != null && _rssItem.Link.Trim().Length > 0)
                {
                    _link = _rssItem.Link;
                }
                else if (_rssFeed.Link != null && _rssFeed.Link.Trim().Length > 0)
                {
                    _link = _rssFeed.Link;
                }

                strBuilderContent.AppendFormat("{0} {1}", content, Environment.NewLine);

                if (_link.Length > 0)
                {
                    StringBuilder strBuilderLink = new StringBuilder();

                    strBuilderLink.AppendFormat("<div align=\"right\" padding=\"0,20,0,0\" ><a href=\"{0}\">{1}</a></div>", _link, Resources.ViewRssFeed);

                    labelLink.Text = strBuilderLink.ToString();
                }
            }

            labelX1.Text = _dlgTitle;
            labelContent.Text = strBuilderContent.ToString();
        }

        /// <summary>
        /// Wraps the address in double quotes and encodes any quote inside it as %22, so rundll32
        /// receives it as one argument: a"b becomes "a%22b".
        /// </summary>
        private static string QuoteUrl(string url)
        {
            return "\"" + (url ?? string.Empty).Replace("\"", "%22") + "\"";
        }

        private static bool TryGetWebLink(string url, out Uri uri)
        {
            // Accepts only absolute http or https addresses after trimming, so file paths and
            // other schemes never reach the shell.
            return Uri.TryCreate((url ?? string.Empty).Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static void OpenLink(string url)
        {
            Uri uri;
            if (TryGetWebLink(url, out uri))
            {
                // FileProtocolHandler in url.dll hands the address to the shell's registered
                // handler for its scheme.
                Process.Start("rundll32.exe", "url.dll,FileProtocolHandler " + QuoteUrl(uri.AbsoluteUri));
            }
        }

        private void labelContent_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            OpenLink(e.HRef);
        }

        private void labelLink_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            // Ignores the clicked href and opens the _link chosen in UpdateContent.
            OpenLink(this._link);
        }

        void AlertNewRSS_CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any exception from the base mouse-up handling is discarded, so a click cannot end
            // the alert with an error.
            try
            {
                base.OnMouseUp(e);
            }
            catch { }
        }
        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Resource values are applied to each control before the explicit colours, positions and
        /// sizes. The content label fills the auto-scrolling panel, so a long description scrolls
        /// instead of growing the balloon.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlertNewRSSDialog));
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.labelLink = new DevComponents.DotNetBar.LabelX();
            this.labelContent = new DevComponents.DotNetBar.LabelX();
            this.panelScroll = new System.Windows.Forms.Panel();
            this.panelScroll.SuspendLayout();
            this.SuspendLayout();
            // labelX1
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.labelX1, "labelX1");
            // Layout: the designer kept it in the .resx as typed values, and this build embeds string resources only.
            this.labelX1.Location = new Point(8, 6);
            this.labelX1.Size = new Size(290, 22);
            this.labelX1.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelX1.Name = "labelX1";
            // buttonItem3
            this.buttonItem3.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem3.Name = "buttonItem3";
            // buttonItem1
            this.buttonItem1.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem1.Name = "buttonItem1";
            // buttonItem2
            this.buttonItem2.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem2.Name = "buttonItem2";
            // labelLink
            this.labelLink.BackColor = System.Drawing.Color.Transparent;
            this.labelLink.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelLink.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelLink, "labelLink");
            this.labelLink.Location = new Point(8, 182);
            this.labelLink.Size = new Size(314, 22);
            this.labelLink.Name = "labelLink";
            this.labelLink.PaddingLeft = 1;
            this.labelLink.TextAlignment = System.Drawing.StringAlignment.Far;
            this.labelLink.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.labelLink_MarkupLinkClick);
            // labelContent
            resources.ApplyResources(this.labelContent, "labelContent");
            this.labelContent.Dock = DockStyle.Fill;
            this.labelContent.BackColor = System.Drawing.Color.White;
            this.labelContent.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelContent.ForeColor = System.Drawing.Color.Black;
            this.labelContent.Name = "labelContent";
            this.labelContent.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelContent.WordWrap = true;
            this.labelContent.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.labelContent_MarkupLinkClick);
            // panelScroll
            resources.ApplyResources(this.panelScroll, "panelScroll");
            this.panelScroll.Location = new Point(8, 32);
            this.panelScroll.Size = new Size(314, 146);
            this.panelScroll.AutoScroll = true;
            this.panelScroll.BackColor = System.Drawing.Color.White;
            this.panelScroll.Controls.Add(this.labelContent);
            this.panelScroll.ForeColor = System.Drawing.Color.Black;
            this.panelScroll.Name = "panelScroll";
            // AlertNewRSSDialog
            this.AlertAnimationDuration = 1000;
            this.AntiAlias = false;
            this.AutoCloseTimeOut = 120;
            resources.ApplyResources(this, "$this");
            this.ClientSize = new Size(330, 210);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(255, 255, 255);
            BackColor2 = Color.FromArgb(201, 217, 239);
            BackColorGradientAngle = 170;
            BorderColor = Color.FromArgb(101, 147, 207);
            this.Controls.Add(this.panelScroll);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.labelLink);
            this.ForeColor = Color.FromArgb(76, 76, 76);
            this.Name = "AlertNewRSSDialog";
            this.Style = DevComponents.DotNetBar.eBallonStyle.Office2007Alert;
            this.TopMost = true;
            this.CloseButtonClick += new System.EventHandler(this.AlertNewRSS_CloseButtonClick);
            this.panelScroll.ResumeLayout(false);
            this.panelScroll.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
