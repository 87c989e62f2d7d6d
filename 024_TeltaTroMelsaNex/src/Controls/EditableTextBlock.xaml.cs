/*
 * Shows a text block that turns into an in-place text box when it is clicked inside a ListBoxItem
 * that is already selected, with neither Ctrl nor Shift held. Editing ends when the box loses
 * focus. The text block then comes back, and TextChanged is raised only if the box text differs
 * from what it held when it gained focus. While the box is visible, its text-changed handler
 * copies Text into the EditRowText of an enclosing LegendFramePropertiesDialog, if there is one.
 * AcceptsReturn and MaxLength are copied onto the box at the start of each edit, so a change to
 * them takes effect on the next edit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controls.EvdeVo;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controls
{
    public partial class EditableTextBlock : UserControl
    {
        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(EditableTextBlock), new UIPropertyMetadata());
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(EditableTextBlock), new UIPropertyMetadata());
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock), new UIPropertyMetadata());

        public EditableTextBlock()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public bool AcceptsReturn
        {
            get { return (bool)GetValue(AcceptsReturnProperty); }
            set { SetValue(AcceptsReturnProperty, value); }
        }
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public event DependencyPropertyChangedEventHandler TextChanged;

        private void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            // Copying the handler into a local first means a handler removed between the null
            // check and the call cannot cause a null invocation.
            DependencyPropertyChangedEventHandler textChanged = TextChanged;
            if (textChanged != null)
            {
                textChanged(this, e);
            }
        }

        public bool IsEditing
        {
            // True from a qualifying mouse down until the box loses focus, because only those two
            // handlers switch the visibility of the box.
            get { return textBox.Visibility == Visibility.Visible; }
        }

        private void TextBlockMouseDown(object sender, MouseButtonEventArgs e)
        {
            var parent = MiVisualTreeHelper.FindParent<ListBoxItem>(this);
            // only want to change to edit mode if the clicked item is selected... 
            if (parent != null && parent.IsSelected && !InputUtility.IsCtrlPressed && !InputUtility.IsShiftPressed)
            {
                // Marking the event handled stops the mouse down from bubbling on to handlers
                // further up, such as the list's own.
                e.Handled = true;
                textBlock.Visibility = Visibility.Collapsed;
                textBox.Visibility = Visibility.Visible;
                textBox.AcceptsReturn = AcceptsReturn;
                textBox.MaxLength = MaxLength;
                // Focus comes first, so TextBoxGotFocus records the starting text before SelectAll
                // selects it all for the first keystroke to replace.
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Holds the text the box had when it gained focus; it is null when no edit is in progress,
        /// because focus loss resets it.
        /// </summary>
        private string SavedTextBoxContent { get; set; }

        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            SavedTextBoxContent = (tb != null) ? tb.Text : null;
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            textBox.Visibility = Visibility.Collapsed;
            textBlock.Visibility = Visibility.Visible;
            var tb = sender as TextBox;
            // The comparison is made against the text saved at focus, so an edit that ends on the
            // original text raises no event. The event args carry the saved text as the old value
            // and the text block's text as the new value.
            if ((tb != null) && tb.Text != SavedTextBoxContent)
            {
                var args = new DependencyPropertyChangedEventArgs(
                    EditableTextBlock.TextProperty,
                    SavedTextBoxContent,
                    textBlock.Text);
                OnTextChanged(args);
            }
            SavedTextBoxContent = null;
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var dlg = MiVisualTreeHelper.FindParent<LegendFramePropertiesDialog>(this);
            // Only changes made while the box is shown are forwarded; a change while it is hidden
            // is ignored.
            if (dlg != null && textBox.Visibility == Visibility.Visible)
            {
                dlg.EditRowText = Text;
            }
        }
    }
}
