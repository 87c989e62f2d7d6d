namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of LabelController that talks to the core: how many labels and text objects are
    /// selected, and copies of their text styles (fonts) taken from or given to the selection.
    /// </summary>
    public unsafe partial class LabelController
    {
        private int NSelectedLabels()
        {
            return Module1.CountSelectedLabels();
        }

        private int NSelectedTextObjects()
        {
            return Module1.CountSelectedTextObjects();
        }

        private bool StoreSelectedLabelFonts()
        {
            return StoreFonts(true);
        }

        private bool StoreSelectedTextObjectFonts()
        {
            return StoreFonts(false);
        }

        private bool ApplyStoredLabelFonts()
        {
            return Module1.ApplyLabelFonts(true, _settings) != 0;
        }

        private bool ApplyStoredTextObjectFonts()
        {
            return Module1.ApplyLabelFonts(false, _settings) != 0;
        }

        /// <summary>Keeps the core's copies of the selection's text styles, dropping those kept before.</summary>
        private bool StoreFonts(bool labels)
        {
            ClearSettings();
            _settings = Module1.GetSelectedLabelFonts(labels);
            _settingsContainsLabels = labels;
            return _settings.Length > 0;
        }

        private void DeleteToolSettings()
        {
            foreach (tLABEL_TOOL_SETTINGS* settings in _settings)
                Module1.FreeLabelToolSettings(settings);
            _settings = null;
        }
    }
}
