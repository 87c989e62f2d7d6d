using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace TeltaTro.MelsaNex.Samples.CommandEditor
{
    /// <summary>
    /// A helper class to forward an object across two unrelated visual chains
    /// </summary>
    public class Proxy : FrameworkElement
    {
        // The source value. When it changes and Out is bound, the new value
        // is forwarded to the Out property.
        public static readonly DependencyProperty InProperty =
            DependencyProperty.Register("In", typeof(object),
            typeof(Proxy),
            new FrameworkPropertyMetadata((p, args) =>
            {
                // In is forwarded only while Out has a binding; without one, changing In leaves
                // Out unchanged.
                if (BindingOperations.GetBinding(p, OutProperty) != null)
                {
                    if (p is Proxy proxy)
                    {
                        proxy.Out = args.NewValue;
                    }
                }
            })
            {
                // In is one-way by default, so it only reads from its source.
                BindsTwoWayByDefault = false,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        // The target value. It is bound two way by default and is kept
        // in sync with the In property.
        public static readonly DependencyProperty OutProperty =
            DependencyProperty.Register("Out", typeof(object), typeof(Proxy),
                new FrameworkPropertyMetadata((p, args) =>
                {
                    //only set value if not set locally
                    if (DependencyPropertyHelper.GetValueSource(p, args.Property).BaseValueSource != BaseValueSource.Local)
                    {
                        if (p is Proxy proxy)
                        {
                            var outValue = proxy.In;
                            // When the binding pushes a value into Out that differs from In, In is
                            // put back.
                            if (!ReferenceEquals(args.NewValue, outValue))
                            {
                                // This is queued at DataBind priority rather than set inside the
                                // callback, so it runs after the current binding update. Being a
                                // local set, it is then skipped by the check above.
                                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, new System.Action(() =>
                                {
                                    proxy.Out = proxy.In;
                                }));
                            }
                        }
                    }
                })
                {
                    // Two-way, so values forwarded into Out reach Out's bound source.
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger =
                        UpdateSourceTrigger.PropertyChanged
                });

        public Proxy()
        {
            // Collapsed so the proxy takes no layout space; it only carries values.
            Visibility = Visibility.Collapsed;
        }

        public object In
        {
            get => GetValue(InProperty);
            set => SetValue(InProperty, value);
        }

        public object Out
        {
            get => GetValue(OutProperty);
            set => SetValue(OutProperty, value);
        }
    }
}
