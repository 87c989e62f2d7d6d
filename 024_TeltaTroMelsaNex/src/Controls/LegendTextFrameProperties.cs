/*
 * Captures a legend text frame's text and font as an editable snapshot, tracks which parts have
 * been edited, and turns the edits into Add or Alter designer text statements. The constructor
 * reads the frame's text and its title font through SetupFontProperties, then clears the edit
 * flags that those same assignments set, so a fresh instance reports no edits. Later assignments
 * to FrameText or TextFontProperties, or edits made inside the font object, raise the flags that
 * HaveAnyEdits combines. The Add and Alter generators emit a statement only when HaveAnyEdits is
 * true, and both finish it with the same text clause.
 */
using System.ComponentModel;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Holds the editable text and font of a LegendTextFrame and generates the statements that apply the edits.
    /// </summary>
    public class LegendTextFrameProperties : INotifyPropertyChanged
    {
        #region Properties

        public bool FrameTextEdited;
        public bool FrameSubtitleEdited;

        private bool _haveAnyEdits;

        private string _frameText;
        private IFontProperties _textFontProperties;
        private bool _textFontPropertiesEdited;

        public ILegendTextFramePropertiesController Controller { get; set; }

        public LegendTextFrameProperties LegendFrameProperties { get; set; }

        #endregion

        #region Public Methods

        public LegendTextFrameProperties(LegendTextFrame textFrame)
        {
            FrameText = textFrame.Text;
            TextFontProperties = SetupFontProperties(textFrame);
            // Must run last: the two assignments above go through setters that mark their parts
            // edited.
            ClearAllEdits();
        }

        private void ClearAllEdits()
        {
            FrameTextEdited = false;
            // This clears only the local flag; if the font object itself reports IsEdited,
            // TextFontPropertiesEdited still reads true.
            TextFontPropertiesEdited = false;
            HaveAnyEdits = false;
        }

        public bool HaveAnyEdits
        {
            get
            {
                // Recalculate _haveAnyEdits on each call to insure that it is always synchronized
                _haveAnyEdits = FrameTextEdited || TextFontPropertiesEdited;
                return _haveAnyEdits;
            }
            // A value set here lasts only until the next read, since the getter overwrites it from
            // the two edit flags.
            set { _haveAnyEdits = value; }
        }

        public string FrameText
        {
            get
            {
                return _frameText;
            }
            set
            {
                // Assigning the current text again is ignored, so it neither notifies nor marks
                // the text edited.
                if (_frameText == value)
                {
                    return;
                }
                _frameText = value;
                NotifyPropertyChanged("FrameText");
                FrameTextEdited = true;
            }
        }

        public IFontProperties TextFontProperties
        {
            get
            {
                return _textFontProperties;
            }
            set
            {
                // Unlike FrameText there is no equality check: any assignment, even of the same
                // object, marks the font edited.
                _textFontProperties = value;
                NotifyPropertyChanged("TextFontProperties");
                TextFontPropertiesEdited = true;
            }
        }

        public bool TextFontPropertiesEdited
        {
            // Edits made through the font object itself count here even though this setter was
            // never called.
            get { return _textFontPropertiesEdited || (TextFontProperties != null && TextFontProperties.IsEdited); }
            set { _textFontPropertiesEdited = value; }
        }

       

        public string GenerateAddTextFrameMapBasic(long winId)
        {
            string retVal = "";

            // Returns an empty string when nothing changed; with winId 7 and edited text the
            // result starts Add Designer Text Window 7 Legend Text Frame Text followed by the
            // quoted text.
            if (HaveAnyEdits)
            {
                retVal += string.Format("Add Designer Text Window {0} Legend Text Frame", winId);
                retVal += CompleteTextFrameStatementMapBasic();
            }
            return retVal;
        }

        public string GenerateAlterTextFrameMapBasic(long winId, int mbFrameId)
        {
            string retVal = "";

            if (HaveAnyEdits)
            {
                retVal += string.Format("Alter Designer Text Window {0} Id {1}", winId, mbFrameId);
                retVal += CompleteTextFrameStatementMapBasic();
            }
            return retVal;
        }

        public string CompleteTextFrameStatementMapBasic()
        {
            var retVal = "";

            retVal += GenerateTextClause();

            return retVal;
        }

        private string GenerateTextClause()
        {
            string retVal = "";

            if (FrameTextEdited || TextFontPropertiesEdited)
            {
                retVal += " Text";

                if (FrameTextEdited)
                {
                    // Embedded double quotes are doubled inside the quoted literal, so the text
                    // Say "Hi" is emitted as "Say ""Hi""".
                    var escapedText = FrameText.Replace("\"", "\"\"");
                    retVal += string.Format(" \"{0}\"", escapedText);
                }

                if (TextFontPropertiesEdited)
                {
                    // A null font clause is skipped, leaving Text followed only by the string, or
                    // bare Text if only the font was flagged.
                    var fontClause = TextFontProperties.GetFontClause();
                    if (fontClause != null)
                    {
                        retVal += string.Format(" {0}", fontClause);
                    }
                }
            }
            return retVal;
        }

        #endregion

        #region Private Methods

        private static IFontProperties SetupFontProperties(LegendTextFrame titleFrame)
        {
            string fontFamilyString;
            double size;
            bool bItalic;
            bool bBold;
            Color fgColor;

            IFontProperties fontProperties = null;

            var frameFontOk = titleFrame.GetTitleFont(out fontFamilyString, out size, out bItalic, out bBold, out fgColor);
            // When the frame has no title block or its font family is null, GetTitleFont fails and
            // null is returned, so the instance starts with no font object.
            if (frameFontOk)
            {
                fontProperties = new FontProperties(fontFamilyString, size, bItalic, bBold, fgColor);
            }
            return fontProperties;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion
    }
}
