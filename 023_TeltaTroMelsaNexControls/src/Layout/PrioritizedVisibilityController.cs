using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Shows as many of a bar's items as fit: the items are added by priority, and Apply shows
    /// them in that order while their widths add up to no more than the width available, and
    /// collapses the rest.
    /// </summary>
    public class PrioritizedVisibilityController
    {
        private readonly List<PrioritizedVisibilityItem> _items = new List<PrioritizedVisibilityItem>();

        public void Add(PrioritizedVisibilityItem item)
        {
            if (item != null)
            {
                _items.Add(item);
            }
        }

        public void Apply(double availableWidth)
        {
            double used = 0;
            bool fits = true;
            foreach (var item in _items)
            {
                double width = item.DesiredWidth;
                fits = fits && used + width <= availableWidth;
                item.SetVisible(fits);
                if (fits)
                {
                    used += width;
                }
            }
        }
    }

    /// <summary>
    /// An item of a PrioritizedVisibilityController: one element, or a group of elements shown
    /// and hidden together.
    /// </summary>
    public abstract class PrioritizedVisibilityItem
    {
        public abstract double DesiredWidth { get; }

        public abstract void SetVisible(bool visible);

        public class Element : PrioritizedVisibilityItem
        {
            private readonly UIElement _element;
            private double _width;

            public Element(UIElement element)
            {
                _element = element;
            }

            /// <summary>
            /// The width the element wants; a collapsed element measures 0, so it keeps the width
            /// it last had when shown.
            /// </summary>
            public override double DesiredWidth
            {
                get
                {
                    if (_element != null && _element.Visibility != Visibility.Collapsed)
                    {
                        _element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        _width = _element.DesiredSize.Width;
                    }
                    return _width;
                }
            }

            public override void SetVisible(bool visible)
            {
                if (_element != null)
                {
                    _element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public class Group : PrioritizedVisibilityItem
        {
            private readonly Element[] _elements;

            public Group(params Element[] elements)
            {
                _elements = elements ?? new Element[0];
            }

            public override double DesiredWidth => _elements.Sum(e => e.DesiredWidth);

            public override void SetVisible(bool visible)
            {
                foreach (var element in _elements)
                {
                    element.SetVisible(visible);
                }
            }
        }
    }
}
