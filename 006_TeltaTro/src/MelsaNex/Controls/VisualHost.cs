using System.Windows;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>An element that shows one visual as its only child, so a visual can be laid out, printed or listed as an item.</summary>
    public class VisualHost : FrameworkElement
    {
        private Visual _visual;

        /// <summary>The visual shown; setting it replaces the one shown before.</summary>
        public Visual Visual
        {
            get { return _visual; }
            set
            {
                if (_visual != null)
                    RemoveVisualChild(_visual);
                _visual = value;
                if (_visual != null)
                    AddVisualChild(_visual);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return _visual != null ? 1 : 0; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visual;
        }
    }
}
