/*
 * An invisible element that relays a value: whatever In receives is copied to Out, and Out, which
 * binds two-way by default, is kept equal to In. When Out changes, its base value source is not
 * Local, and the new value differs from In, the proxy queues a reset of Out to In at DataBind
 * priority. Because it is a collapsed FrameworkElement, bindings can be declared on it in XAML
 * without it taking any layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;


namespace TeltaTro.MelsaNex.Dialogs
{
    public class Proxy : FrameworkElement
    {
        public static readonly DependencyProperty InProperty = DependencyProperty.Register(
            "In", typeof(Object), typeof(Proxy), new FrameworkPropertyMetadata(
              (p, args) =>
              {
                  // By default out value equals the in value
                  if (BindingOperations.GetBinding(p, OutProperty) != null)
                  {
                      var proxy = p as Proxy;
                      if (proxy == null)
                      {
                          return;
                      }
                      proxy.Out = args.NewValue;
                  }
              })
            { BindsTwoWayByDefault = false, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public static readonly DependencyProperty OutProperty = DependencyProperty.Register(
            "Out", typeof(Object), typeof(Proxy), new FrameworkPropertyMetadata(
              (p, args) =>
              {
                  // Cool a value has been changed somewhere
                  if (DependencyPropertyHelper.GetValueSource(p, args.Property).BaseValueSource !=
                      BaseValueSource.Local)
                  {
                      // It was changed not by us
                      var proxy = p as Proxy;
                      if (proxy != null)
                      {
                          var value = proxy.In;

                          // != on object compares references, so two equal values boxed
                          // separately, such as two boxed 5s, still queue a reset.
                          if (args.NewValue != value)
                          {
                              // And it was not same as our value
                              // So this changed value must be set back to our value asynchronous
                              Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind,
                                  new Action(() => { proxy.Out = proxy.In; }));
                          }
                      }
                  }
              })
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        public Proxy()
        {
            // Collapsed, so the proxy takes no space and draws nothing where it is placed.
            Visibility = Visibility.Collapsed;
        }

        public object In { get { return GetValue(InProperty); } set { SetValue(InProperty, value); } }
        public object Out { get { return GetValue(OutProperty); } set { SetValue(OutProperty, value); } }
    }
}
