using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Framework element to allow control over initial binding.
  /// </summary>
  public class LayoutProxy : FrameworkElement
  {
    /// <summary>
    /// In feeds Out one way. Out is two-way so the UI can edit it, without writing back to In.
    /// </summary>
    static LayoutProxy()
    {
      PropertyChangedCallback onChanged = (p, args) =>
      {
        // In is forwarded only once Out has a binding. Before that, changes to In are not pushed
        // to Out.
        if (BindingOperations.GetBinding(p, OutProperty) != null)
        {
          LayoutProxy proxy = p as LayoutProxy;
          if (proxy == null)
            return;
          proxy.Out = args.NewValue;
        }
      };
      FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(onChanged)
      {
        BindsTwoWayByDefault = false,
        DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
      };
      InProperty = DependencyProperty.Register("In", typeof(object), typeof(LayoutProxy), metadata);

      onChanged = (p, args) =>
      {
        // When Out takes a value from something other than a local set and that value differs from
        // In by reference, Out is reset to In.
        if (DependencyPropertyHelper.GetValueSource(p, args.Property).BaseValueSource != BaseValueSource.Local)
        {
          LayoutProxy proxy = p as LayoutProxy;
          if (proxy == null)
            return;
          object current = proxy.In;
          if (args.NewValue != current)
          {
            // Deferred to DataBind priority on the current thread's dispatcher so the reset
            // happens after the binding update in progress.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, (Action)(() => proxy.Out = proxy.In));
          }
        }
      };
      metadata = new FrameworkPropertyMetadata(onChanged)
      {
        BindsTwoWayByDefault = true,
        DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
      };
      OutProperty = DependencyProperty.Register("Out", typeof(object), typeof(LayoutProxy), metadata);
    }

    /// <summary>
    /// Constructs a LayoutProxy (set visible to false).
    /// </summary>
    public LayoutProxy()
    {
      // Collapsed so the proxy takes no layout space; it exists only to carry values.
      Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Input proxy value.  Normally bound to original target.
    /// </summary>
    public object In
    {
      get { return GetValue(InProperty); }
      set { SetValue(InProperty, value); }
    }

    /// <summary>
    /// Output proxy value.  Normally bound to UI.
    /// </summary>
    public object Out
    {
      get { return GetValue(OutProperty); }
      set { SetValue(OutProperty, value); }
    }

    /// <summary>
    /// In Dependency Property.
    /// </summary>
    public static readonly DependencyProperty InProperty;

    /// <summary>
    /// Out Dependency Property.
    /// </summary>
    public static readonly DependencyProperty OutProperty;
  }
}
