/*
 * Code-behind for a legend text frame that holds a title string and an alignment, reports changes
 * to both through INotifyPropertyChanged, measures the title block's on-screen size, and reads or
 * writes the title block's font. SetTitleFont checks its arguments and applies family, size,
 * style, weight and color to the title block through SetTextBlockFont. It sets TextFontEdited only
 * when there was a block to change. GetTitleFont runs the reverse path: GetTextBlockFont pulls the
 * block's font values and hands them to the public GetFontInfo, which turns WPF font objects into
 * a family name, flags and a color. Both constructors route through Initialize, so
 * InitializeComponent runs after Text is set.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Interaction logic for LegendTextFrame.xaml
    /// </summary>
    public partial class LegendTextFrame : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Holds null rather than an empty string, because the Text setter maps empty input to
        /// null.
        /// </summary>
        private string _text;
        private TextAlignment _textTextAlignment = TextAlignment.Left;
      
        /// <summary>
        /// Set only by SetTitleFont after a successful font change; nothing in this class resets
        /// it.
        /// </summary>
        public bool TextFontEdited { get; protected set; }

        public bool SelectForRemove { get; set; }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        #region Public Methods

        public LegendTextFrame(string title)
        {
            Text = title;
            Initialize();
        }

        public LegendTextFrame()
        {
            // Because the setter maps an empty string to null and _text already starts as null,
            // this assignment changes nothing and raises no notification.
            Text = string.Empty;
            Initialize();
        }

        private void Initialize()
        {
            SelectForRemove = false;
            InitializeComponent();
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // Empty and null are treated alike: setting "" stores null, so a later read of
                // Text returns null, and switching between the two raises no change notification.
                string newValue = string.IsNullOrEmpty(value) ? null : value;
                if (_text != newValue)
                {
                    _text = newValue;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        public TextAlignment TextAlignment
        {
            get { return _textTextAlignment; }
            set
            {
                if (_textTextAlignment != value)
                {
                    _textTextAlignment = value;
                    NotifyPropertyChanged("TextAlignment");
                }
            }
        }

        /// <summary>
        /// Return the total desired width and height of just the title legend frame - no tic bar, legend, or subtitle.
        /// </summary>
        public Size MeasureDesiredSize()
        {
            // Forces a layout pass first so ActualWidth and ActualHeight reflect the current text
            // and font; without it the sizes could be stale or zero right after a change.
            UpdateLayout();

            var size = new Size();

            // A missing or hidden title block adds nothing, so the result can be just the border
            // thickness or zero.
            if (_titleBlock != null && _titleBlock.Visibility == Visibility.Visible)
            {
                size.Width += _titleBlock.ActualWidth;
                size.Height += _titleBlock.ActualHeight;
                // Margins sit outside the actual size and are added separately; for example an
                // 80-wide block with 4 left and 4 right margin gives 88.
                size.Width += _titleBlock.Margin.Left + _titleBlock.Margin.Right;
                size.Height += _titleBlock.Margin.Top + _titleBlock.Margin.Bottom;
            }

            var rslt = new Size { Width = size.Width, Height = size.Height };
            var border = Content as Border;
            // Border thickness counts only when the control's Content is a Border; continuing the
            // example, a 1-pixel left and right border makes the width 90.
            if (border != null)
            {
                rslt.Width += border.BorderThickness.Left + border.BorderThickness.Right;
                rslt.Height += border.BorderThickness.Top + border.BorderThickness.Bottom;
            }
            return rslt;
        }


        public bool SetTitleFont(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
        {
            // TextFontEdited is set only when the title block existed and was updated; bad
            // arguments throw from SetTextBlockFont instead of returning false.
            bool bSetTextBlockFontResult = SetTextBlockFont(_titleBlock, fontFamily, size, bItalic, bBold, fgColor);
            if (bSetTextBlockFontResult)
            {
                TextFontEdited = true;
                return true;
            }
            return false;
        }

        public bool GetTitleFont(out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
        {
            return GetTextBlockFont(_titleBlock, out fontFamily, out size, out bItalic, out bBold, out fgColor);
        }

        #endregion

        #region Private Methods

        private bool SetTextBlockFont(TextBlock textBlock, string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
        {
            // Arguments are checked before the block, so an empty family or a size of zero or less
            // throws even when there is no block to change.
            if (string.IsNullOrEmpty(fontFamily))
            {
                throw new System.ArgumentException("Bad argument to LegendControl.SetTitleFont", "fontFamily");
            }

            if (size <= 0.0)
            {
                throw new System.ArgumentOutOfRangeException("size", "LegendControl.SetTitleFont");
            }
            if (textBlock != null)
            {
                textBlock.FontFamily = new FontFamily(fontFamily);
                // The incoming size goes through WpfHelper.PointsToWpfPixels, and GetTextBlockFont
                // applies WpfPixelsToPoints on the way back out, so callers of both methods use
                // the same unit for size.
                textBlock.FontSize = WpfHelper.PointsToWpfPixels(size);
                textBlock.FontStyle = bItalic ? FontStyles.Italic : FontStyles.Normal;
                textBlock.FontWeight = bBold ? FontWeights.Bold : FontWeights.Normal;
                // A new SolidColorBrush is made on each call, which is the brush type GetFontInfo
                // can read a color back from.
                textBlock.Foreground = new SolidColorBrush(fgColor);
                return true;
            }
            return false;
        }


        private static bool GetTextBlockFont(TextBlock textBlock, out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
        {
            // All outputs get defaults first so they are assigned even when there is no block; the
            // result stays false in that case.
            bool rslt = false;
            fontFamily = null;
            size = 0.0;
            bItalic = false;
            bBold = false;
            fgColor = new Color();

            if (textBlock != null)
            {
                rslt = GetFontInfo(textBlock.FontFamily, textBlock.FontSize, textBlock.FontStyle, textBlock.FontWeight, textBlock.Foreground, out fontFamily, out size, out bItalic, out bBold, out fgColor);
                // Conversion happens here rather than in GetFontInfo, which returns the raw
                // FontSize it was given.
                size = WpfHelper.WpfPixelsToPoints(size);
            }
            return rslt;
        }

        public static bool GetFontInfo(FontFamily fontFamily, double fontSize, FontStyle fontStyle, FontWeight fontWeight, Brush foreground,
                                        out string fontFamilyString, out double size, out bool bItalic, out bool bBold, out Color fgColor)
        {
            // The outputs start at defaults, but size already holds fontSize, so it is set even
            // when the method returns false for a null family.
            fontFamilyString = null;
            size = fontSize;
            bItalic = false;
            bBold = false;
            fgColor = new Color();

            if (fontFamily != null)
            {
                // Only the first name of a fallback list is kept: a Source of "Arial, Verdana"
                // yields "Arial"; a single name is copied whole.
                var commaIdx = fontFamily.Source.IndexOf(',');
                if (commaIdx != -1)
                {
                    fontFamilyString = fontFamily.Source.Substring(0, commaIdx);
                }
                else
                {
                    fontFamilyString = string.Copy(fontFamily.Source);
                }
                // Italic and bold are true only on an exact match, so Oblique or weights such as
                // SemiBold or ExtraBold report false.
                if (fontStyle == FontStyles.Italic)
                {
                    bItalic = true;
                }
                if (fontWeight == FontWeights.Bold)
                {
                    bBold = true;
                }
                // Only a SolidColorBrush has a single color to report; gradients, image brushes or
                // a null foreground fall back to Black.
                if (foreground is SolidColorBrush)
                {
                    fgColor = ((SolidColorBrush)foreground).Color;
                }
                else
                {
                    fgColor = Colors.Black;
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
