using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TeltaTro.MelsaNex.Dialogs;


namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// <para>KeyboardToggleButton wraps the WPF ToggleButton and allows for toggling of the IsChecked property using the keyoboard.</para>
    /// <para>This workaround is necessary due to a WPF bug affecting exiting from ToggleButtons using the keyboard on a three-state tree. For more info <seealso cref="http://connect.microsoft.com/VisualStudio/feedback/details/367665/treeview-tab-under-uses-a-checkbox-header-does-not-work-properly"/></para>
    /// </summary>
    static public class KeyboardToggleButton
    {
        #region Static Methods

        /// <summary>
        /// Extension Property for Setting/Getting the ToggleButton's IsChecked property
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
           DependencyProperty.RegisterAttached("IsChecked", typeof(bool?), typeof(KeyboardToggleButton),
               new FrameworkPropertyMetadata(false,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, OnIsCheckedChanged));

        /// <summary>
        /// Gets the extension IsChecked property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <returns>True if the element implements the ToggleButton.IsChecked behavior</returns>
        public static bool? GetIsChecked(DependencyObject d)
        {
            // The cast covers all three states; the registered default is false, so an element
            // that has never been set reads as unchecked rather than indeterminate.
            return (bool?)d.GetValue(IsCheckedProperty);
        }

        /// <summary>
        /// Sets the extension IsChecked property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <param name="value">True if the element should implement the ToggleButton.IsChecked behavior</param>
        public static void SetIsChecked(DependencyObject d, bool? value)
        {
            d.SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Checked Event for Raising ToggleButton.Checked
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Events are raised only when the element carrying the attached property is a
            // UIElement; for any other DependencyObject the value changes silently.
            UIElement target = d as UIElement;

            if (target != null)
            {
                bool? newValue = (bool?)e.NewValue;

                // The three branches map true to Checked, false to Unchecked and null to
                // Indeterminate, mirroring ToggleButton's own events.
                if (newValue == true)
                {
                    //Our extension IsChecked was set to True, so raise the IsChecked event
                    RaiseCheckedEvent(target);
                }
                else if ((bool?)e.NewValue == false)
                {
                    //Our extension IsChecked was set to False, so raise the Unchecked event
                    RaiseUncheckedEvent(target);
                }
                else
                {
                    //Our extension IsChecked was set to Indeterminate, so raise the Indeterminate event
                    RaiseIndeterminateEvent(target);
                }
            }
        }

        /// <summary>   
        /// Helper for setting the IsChecked extension property.
        /// </summary>
        /// <param name="dependencyObject">Element</param>
        static private void UpdateIsChecked(DependencyObject dependencyObject)
        {
            // Advances the state one step. With IsThreeState the order is true -> null -> false ->
            // true, because null falls into the else branch and `isChecked == false` yields false.
            // Without it, the state alternates between true and false.
            if (null == dependencyObject)
                return;

            bool? isChecked = GetIsChecked(dependencyObject);

            if (isChecked == true)
            {
                //Our extension IsChecked value should toggle to either False or Null (Indeterminate/ThreeState)
                SetIsChecked(dependencyObject, !GetIsThreeState(dependencyObject) ? false : (bool?)null);
            }
            else
            {
                //Our extension IsChecked value was Null(Indeterminate/ThreeState) or False so toggle to True
                SetIsChecked(dependencyObject, isChecked == false);
            }
        }

        /// <summary>   
        /// Helper for raising event when target is UIElement or ContentElements.
        /// </summary>
        /// <param name="target">UIElement or ContentElement on which to raise the event</param>
        /// <returns>The event args that were passed in the event raised</returns>
        static internal RoutedEventArgs RaiseCheckedEvent(UIElement target)
        {
            // Returns null for a null target; otherwise returns the args after raising, so a
            // caller can inspect Handled.
            if (null == target)
                return null;

            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = System.Windows.Controls.Primitives.ToggleButton.CheckedEvent;
            RaiseEvent(target, args);
            return args;
        }

        /// <summary>   
        /// Helper for raising event when target is UIElement or ContentElements.
        /// </summary>
        /// <param name="target">UIElement or ContentElement on which to raise the event</param>
        /// <returns>The event args that were passed in the event raised</returns>
        static internal RoutedEventArgs RaiseUncheckedEvent(UIElement target)
        {
            if (null == target)
                return null;

            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent;
            RaiseEvent(target, args);
            return args;
        }

        /// <summary>   
        /// Helper for raising event when target is UIElement or ContentElements.
        /// </summary>
        /// <param name="target">UIElement or ContentElement on which to raise the event</param>
        /// <returns>The event args that were passed in the event raised</returns>
        static internal RoutedEventArgs RaiseIndeterminateEvent(UIElement target)
        {
            if (null == target)
                return null;

            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = System.Windows.Controls.Primitives.ToggleButton.IndeterminateEvent;
            RaiseEvent(target, args);
            return args;
        }

        /// <summary>
        /// Extension Property for Setting/Getting the IsThreeState property
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty =
           DependencyProperty.RegisterAttached("IsThreeState",
               typeof(bool), typeof(KeyboardToggleButton),
               new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets the extension IsThreeState property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <returns>True if the element implements a three state behavior</returns>
        public static bool GetIsThreeState(DependencyObject d)
        {
            return (bool)d.GetValue(IsThreeStateProperty);
        }

        /// <summary>
        /// Sets the extension IndThreeState property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <param name="value">True if the element should implement three state behavior</param>
        public static void SetIsThreeState(DependencyObject d, bool value)
        {
            d.SetValue(IsThreeStateProperty, value);
        }

        /// <summary>
        /// Extension Property for setting/getting whether the element supports keyboard toggling.
        /// This property has no effect on the actual ToggleButton control.
        /// </summary>
        public static readonly DependencyProperty IsKeyboardToggleButtonProperty =
           DependencyProperty.RegisterAttached("IsKeyboardToggleButton",
               typeof(bool), typeof(KeyboardToggleButton),
               new FrameworkPropertyMetadata(false, OnIsKeyboardToggleButtonChanged));

        /// <summary>
        /// Gets the extension IsKeyboardToggleButton property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <returns>True if the element implements a keyboard toggle button behavior</returns>
        public static bool GetIsKeyboardToggleButton(DependencyObject d)
        {
            return (bool)d.GetValue(IsKeyboardToggleButtonProperty);
        }

        /// <summary>
        /// Sets the extension IsKeyboardToggleButton property.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <param name="value">True if the element should implement keyboard toggle button behavior</param>
        public static void SetIsKeyboardToggleButton(DependencyObject d, bool value)
        {
            d.SetValue(IsKeyboardToggleButtonProperty, value);
        }

        /// <summary>
        /// Subscribe/Unsubscribe to UIElement.KeyDown if IsKeyboardToggleButton is True/False.
        /// </summary>
        /// <param name="d">The element.</param>
        /// <param name="e">Event args</param>
        static private void OnIsKeyboardToggleButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not IInputElement are ignored. The callback runs only when the
            // value actually changes, so setting true twice does not attach the handler twice.
            IInputElement element = d as IInputElement;

            if (element != null)
            {
                if ((bool)e.NewValue)
                {
                    element.KeyDown += OnKeyDown;
                }
                else
                {
                    element.KeyDown -= OnKeyDown;
                }
            }
        }

        /// <summary>
        /// Used to raise the specified event on the specified object.
        /// </summary>
        /// <param name="target">Target object</param>
        /// <param name="args">Event args</param>
        static private void RaiseEvent(DependencyObject target, RoutedEventArgs args)
        {
            // A target that is neither a UIElement nor a ContentElement receives no event.
            if (target is UIElement)
            {
                (target as UIElement).RaiseEvent(args);
            }
            else if (target is ContentElement)
            {
                (target as ContentElement).RaiseEvent(args);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Handles UIElement.KeyDown event
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        static private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only a Space press that originated on the element itself is handled. Presses
            // bubbling up from child elements are left alone, so nested toggles are not flipped
            // twice.
            if (e.OriginalSource == sender && e.Key == Key.Space)
            {
                // Alt+Space will trigger the System Menu, in that case skip
                if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
                    return;

                DependencyObject dep = sender as DependencyObject;

                // The dialog maps the sender to its selected list item, and that item is what gets
                // toggled, not necessarily the sender.
                dep = LegendFramePropertiesDialog.GetSelectedListItem(dep);

                if (dep != null)
                {
                    UpdateIsChecked(dep);
                    // Must run after UpdateIsChecked, because UpdateParent reads the value just
                    // written.
                    UpdateParent(dep);
                }
                // Marked handled even when no list item was found, so Space on this element never
                // reaches the default ToggleButton or tree handling.
                e.Handled = true;
            }
        }
        #endregion
        private static void UpdateParent(DependencyObject dep)
        {
            if (dep == null) return;
            var nullable = GetIsChecked(dep);
            // An indeterminate (null) result is not pushed to the parent list; only a definite
            // true or false is.
            if (nullable != null)
            {   
                LegendFramePropertiesDialog.UpdateParentList(dep, (bool)nullable);
            }
       
        }
    }
}
