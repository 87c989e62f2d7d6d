using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the charset picker's controller that asks the core for the charsets of a list
    /// and shows the picker.
    /// </summary>
    public partial class CharsetPickerController
    {
        /// <param name="charsetListId">Which of the core's lists: character sets or language drivers.</param>
        public CharsetPickerController(int charsetListId, bool allowUnicode, bool constrainToSource)
        {
            _ids = charsetListId;
            _allowUnicode = allowUnicode;
            _constrainToSource = constrainToSource;
        }

        public virtual IList<KeyValuePair<int, string>> Charsets
        {
            get { return Module1.GetCharsetList(_ids, _allowUnicode, _constrainToSource, _inputCharset); }
        }

        public virtual int SelectedCharset { get; set; }

        public virtual void ShowHelp()
        {
            ShowDialogHelp();
        }

        /// <summary>
        /// Shows the picker with the table's charset chosen (the default one when the list lacks
        /// it); true, with the charset chosen in outCharset, when the user clicked OK.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool PickCharset(IntPtr owner, int defaultCharset, int inCharset, int* outCharset)
        {
            _defaultCharset = defaultCharset;
            _inputCharset = inCharset;
            SelectedCharset = Charsets.Any(c => c.Key == inCharset) ? inCharset : defaultCharset;
            if (new CharsetPickerDialog(this).ShowModalDialog(owner, true) == true)
            {
                *outCharset = SelectedCharset;
                return true;
            }
            return false;
        }
    }
}
