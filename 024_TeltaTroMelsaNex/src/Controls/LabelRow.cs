using System.ComponentModel;
using System.Drawing;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// One row of a legend: its swatch, label and record count, whether it is shown, its place
    /// in the legend's own order (OriginalIndex) and in a custom order (DisplayIndex). Label and
    /// visibility changes are remembered as edits.
    /// </summary>
    public class LabelRow : INotifyPropertyChanged
    {
        private string _label;
        private bool _isVisible;
        private int _displayIndex;
        private double _swatchWidth;
        private double _swatchHeight;
        private ISwatchDrawing _swatchDrawing;

        public LabelRow(int originalIndex, Bitmap styleSwatch, double swatchWidth, double swatchHeight, string label, long? count, bool isVisible)
        {
            OriginalIndex = originalIndex;
            _displayIndex = originalIndex;
            StyleSwatch = styleSwatch;
            _swatchWidth = swatchWidth;
            _swatchHeight = swatchHeight;
            _label = label;
            Count = count;
            _isVisible = isVisible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int OriginalIndex { get; }

        public Bitmap StyleSwatch { get; protected set; }

        public long? Count { get; }

        public bool LabelEdited { get; private set; }

        public bool VisibilityEdited { get; private set; }

        public string Label
        {
            get { return _label; }
            set
            {
                if (_label == value)
                {
                    return;
                }
                _label = value;
                LabelEdited = true;
                NotifyPropertyChanged(nameof(Label));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }
                _isVisible = value;
                VisibilityEdited = true;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }

        public int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                if (_displayIndex == value)
                {
                    return;
                }
                _displayIndex = value;
                NotifyPropertyChanged(nameof(DisplayIndex));
            }
        }

        public double SwatchWidth
        {
            get { return _swatchWidth; }
            set
            {
                _swatchWidth = value;
                NotifyPropertyChanged(nameof(SwatchWidth));
            }
        }

        public double SwatchHeight
        {
            get { return _swatchHeight; }
            set
            {
                _swatchHeight = value;
                NotifyPropertyChanged(nameof(SwatchHeight));
            }
        }

        /// <summary>
        /// The swatch as a WPF drawing, where the host made one; shown instead of StyleSwatch.
        /// </summary>
        public ISwatchDrawing SwatchDrawing
        {
            get { return _swatchDrawing; }
            set
            {
                _swatchDrawing = value;
                NotifyPropertyChanged(nameof(SwatchDrawing));
            }
        }
    }
}
