// Stand-in for DevComponents DotNetBar's LabelX, ButtonItem and their styles (a third-party WinForms
// library that cannot be had). LabelX shows its text markup: <br/> and block tags give line breaks,
// <a href="..">..</a> gives a link that raises MarkupLinkClick with its href; other tags are dropped.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eCornerType { Default, Square }
    public enum eItemAlignment { Near, Far }

    public class ElementStyle
    {
        public eCornerType CornerType { get; set; }
    }

    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string href) { HRef = href; }
        public string HRef { get; private set; }
    }

    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    public class ButtonItem : Component
    {
        public string Name { get; set; }
        public eItemAlignment ItemAlignment { get; set; }
    }

    public class LabelX : Control
    {
        readonly LinkLabel _label = new LinkLabel { BackColor = Color.Transparent, LinkBehavior = LinkBehavior.HoverUnderline };
        static readonly Regex Tag = new Regex(@"<\s*(/?)\s*(\w+)([^>]*)>");
        static readonly Regex Href = new Regex("href\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);
        string _markup = string.Empty;
        StringAlignment _align, _lineAlign = StringAlignment.Center;
        bool _wordWrap;

        public LabelX()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackgroundStyle = new ElementStyle();
            _label.Links.Clear();
            _label.LinkClicked += (s, e) => MarkupLinkClick?.Invoke(this, new MarkupLinkClickEventArgs(e.Link.LinkData as string));
            _label.SizeChanged += (s, e) => PerformLayout();
            Controls.Add(_label);
            Align();
        }

        public event MarkupLinkClickEventHandler MarkupLinkClick;
        public ElementStyle BackgroundStyle { get; private set; }

        /// <summary>Wraps the text at the label's width; otherwise it stays on its lines.</summary>
        public bool WordWrap
        {
            get { return _wordWrap; }
            set { _wordWrap = value; Align(); }
        }

        public int PaddingLeft
        {
            get { return Padding.Left; }
            set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        }

        public StringAlignment TextAlignment
        {
            get { return _align; }
            set { _align = value; Align(); }
        }

        public StringAlignment TextLineAlignment
        {
            get { return _lineAlign; }
            set { _lineAlign = value; Align(); }
        }

        /// <summary>The markup as set; the label shows it as text and links.</summary>
        public override string Text
        {
            get { return _markup; }
            set
            {
                _markup = value ?? string.Empty;
                var shown = new StringBuilder();
                int last = 0, linkStart = -1;
                string href = null;
                var links = new System.Collections.Generic.List<LinkLabel.Link>();
                foreach (Match m in Tag.Matches(_markup))
                {
                    shown.Append(WebUtility.HtmlDecode(_markup.Substring(last, m.Index - last)));
                    last = m.Index + m.Length;
                    string name = m.Groups[2].Value.ToLowerInvariant();
                    bool closing = m.Groups[1].Value.Length > 0;
                    if (name == "a" && !closing)
                    {
                        linkStart = shown.Length;
                        Match h = Href.Match(m.Groups[3].Value);
                        href = h.Success ? WebUtility.HtmlDecode(h.Groups[1].Value) : string.Empty;
                    }
                    else if (name == "a" && linkStart >= 0)
                    {
                        links.Add(new LinkLabel.Link(linkStart, shown.Length - linkStart, href));
                        linkStart = -1;
                    }
                    else if (name == "br" || (closing && (name == "div" || name == "p")))
                    {
                        shown.Append(Environment.NewLine);
                    }
                }
                shown.Append(WebUtility.HtmlDecode(_markup.Substring(last)));
                _label.Text = shown.ToString().TrimEnd();
                _label.Links.Clear();
                foreach (LinkLabel.Link link in links)
                    _label.Links.Add(link);
            }
        }

        /// <summary>
        /// The text keeps to the left of the inner label (Mono draws links only there): wrapped
        /// left-aligned text fills the label; other text sizes the inner label and is moved.
        /// </summary>
        void Align()
        {
            _label.TextAlign = new[] { ContentAlignment.TopLeft, ContentAlignment.MiddleLeft, ContentAlignment.BottomLeft }[(int)_lineAlign];
            _label.AutoSize = !_wordWrap || _align != StringAlignment.Near;
            _label.Dock = _label.AutoSize ? DockStyle.None : DockStyle.Fill;
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (!_label.AutoSize)
                return;
            Rectangle r = ClientRectangle;
            int x = _align == StringAlignment.Near ? Padding.Left : _align == StringAlignment.Center
                ? (r.Width - _label.Width) / 2 : r.Width - _label.Width - Padding.Right;
            int y = _lineAlign == StringAlignment.Near ? 0 : _lineAlign == StringAlignment.Center ? (r.Height - _label.Height) / 2 : r.Height - _label.Height;
            _label.Location = new Point(x, y);
        }
    }
}
