/*
 * Base for the panels placed inside a Chart. Each panel owns a VisualCollection that it exposes as
 * its visual children. When loaded, it walks up the visual tree to find the enclosing Chart,
 * forwards every Chart PropertyChanged name to Invalidate, and calls Invalidate(null) once. The
 * base Invalidate just calls RenderVisuals, and subclasses override these hooks to decide what to
 * redraw.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    abstract class ChartPanel : FrameworkElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        protected VisualCollection _visuals;
        protected Chart _chart;

        protected Effect _BlurrEffect = new BlurEffect { Radius = 5, KernelType = KernelType.Gaussian };

        protected ChartPanel()
        {
            // Passing this makes the panel the visual parent of every visual added to the
            // collection.
            _visuals = new VisualCollection(this);
            Loaded += (o, e) => OnLoaded();
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }

        protected virtual void OnLoaded()
        {
            // _chart stays null until Loaded, so subclasses must not use it before then.
            _chart = FindVisualParent<Chart>(this);
            if (_chart == null)
                throw new System.InvalidOperationException("Must have TeltaTro.RasterEngine.UI.ChartControl.Chart as Parent");
            _chart.PropertyChanged += (s, a) => Invalidate(a.PropertyName);
            Invalidate(null);
        }

        public static T FindVisualParent<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = element;

            // The search starts with the element itself before walking up through
            // VisualTreeHelper.GetParent. It returns null when no ancestor matches.
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        protected virtual void RenderVisuals()
        {
        }

        public virtual void Invalidate(string propertyName)
        {
            RenderVisuals();
        }
    }
}
