using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// What the charset picker shows and reports: the charsets (or language drivers) to choose
    /// from, by code, and the one chosen.
    /// </summary>
    public interface ICharsetPickerController : IModalDialogController
    {
        IList<KeyValuePair<int, string>> Charsets { get; }

        int SelectedCharset { get; set; }

        void ShowHelp();
    }
}
