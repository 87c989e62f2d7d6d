/*
 * Edits the text and the font of a legend text frame in a dialog that is backed by a controller.
 * The constructor reads the maximum text length from the controller and sets itself as
 * DataContext. It then shows the current font on the font button and wires the OK and Cancel
 * routed commands, which set DialogResult to true or false and close the window. OK starts
 * disabled. It is enabled by a text edit that leaves the text non-empty and different from the
 * frame's starting text, or by a confirmed font choice while the text is non-empty. A font choice
 * is written into LegendTextFrameProperties.TextFontProperties as soon as the picker is confirmed,
 * not when OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.EvdeVo;


namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for LegendTextFramePropertiesDialog.xaml
    /// </summary>
    public partial class LegendTextFramePropertiesDialog : INotifyPropertyChanged
    {
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        public Controllers.ILegendTextFramePropertiesController Controller { get; set; }

        public LegendTextFrameProperties LegendTextFrameProperties { get; set; }

        public int TextFrameMaxLen { get; set; }

        public bool IsOkEnabled;

        /// <summary>
        /// Holds the frame's starting text, which is compared with the box text to decide whether
        /// OK is enabled. It stays "" until the last step of the constructor assigns FrameText.
        /// </summary>
        private readonly string _prevText;

        public LegendTextFramePropertiesDialog(
            Controllers.ILegendTextFramePropertiesController controller,
            LegendTextFrameProperties legendFrameProperties)
            : base(controller)
        {
            Controller = controller;

            LegendTextFrameProperties = legendFrameProperties;
            // Without a controller the limit falls back to 2048 - 1 = 2047 characters.
            TextFrameMaxLen = Controller != null ? Controller.GetTextFrameTextMaxLen() : 2048 - 1;
            _prevText = "";
            // This fires before DataContext is set, so the bindings read TextFrameMaxLen when
            // DataContext is assigned below.
            NotifyPropertyChanged("TextFrameMaxLen");

            InitializeComponent();
            DataContext = this;

            ApplyFontToButton(btnTextFont, LegendTextFrameProperties.TextFontProperties);

            // give focus to the text box so the user can start typing right away. 
            if (txtFrameTextValue != null)
            {
                txtFrameTextValue.Focus();
                // The handler is attached after Focus and before _prevText receives the frame
                // text.
                txtFrameTextValue.TextChanged += txtFrameTextValue_TextChanged;
            }

            CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
            btnOk.Command = OkCommand;

            CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
            btnCancel.Command = CancelCommand;
            // OK starts disabled, so it needs a text change or a font choice before it can be
            // used. The command's CanExecute always reports true and so never disables it.
            btnOk.IsEnabled = false;
            _prevText = LegendTextFrameProperties.FrameText;
        }

        private void txtFrameTextValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Example with the starting text "Legend": typing "Legends" enables OK, while going
            // back to "Legend" or clearing the box disables it.
            if (txtFrameTextValue.Text == _prevText)
            {
                btnOk.IsEnabled = false;
                return;
            }

            if (txtFrameTextValue.Text == "")
            {
                btnOk.IsEnabled = false;
                return;
            }

            btnOk.IsEnabled = true;
        }

        private void ApplyFontToButton(System.Windows.Controls.Button button, IFontProperties fontProperties)
        {
            if (button != null && fontProperties != null)
            {
                button.FontFamily = new System.Windows.Media.FontFamily(fontProperties.FontFamily);
                // fontProperties is managed in "user" units, so we need to show it to the user in that unit, but cap the font appearance at 14
                button.FontSize = Math.Min(fontProperties.Size, 14);
                button.FontStyle = fontProperties.Italic ? FontStyles.Italic : FontStyles.Normal;
                button.FontWeight = fontProperties.Bold ? FontWeights.Bold : FontWeights.Normal;
                button.Foreground = new System.Windows.Media.SolidColorBrush(fontProperties.Color);
            }
        }

        private void FontButtonClick(System.Windows.Controls.Button button, IFontProperties fontProperties)
        {
            string fontName;
            double size;
            bool italic, bold;
            System.Windows.Media.Color color;
            FontProperties fp = null;

            // Controller must be non-null here. The picker starts from the current values and
            // returns the chosen ones through the out parameters, with the return value telling
            // whether the choice was confirmed.
            bool clickedOK = Controller.ShowFontPicker(fontProperties.FontFamily,
                fontProperties.Size,
                fontProperties.Italic,
                fontProperties.Bold,
                fontProperties.Color,
                out fontName, out size, out italic, out bold, out color);
            if (clickedOK)
            {
                // A new FontProperties is built so that the button preview and the stored values
                // come from the same choice. Its fields are then copied one by one into the
                // existing object, which keeps the reference held by LegendTextFrameProperties.
                fp = new FontProperties(fontName, size, italic, bold, color);
                ApplyFontToButton(button, fp);

                fontProperties.FontFamily = fp.FontFamily;
                fontProperties.Size = fp.Size;
                fontProperties.Italic = fp.Italic;
                fontProperties.Bold = fp.Bold;
                fontProperties.Color = fp.Color;
            }

            // fp stays null when the picker is dismissed, so OK is then disabled even if the text
            // was edited before; an empty text box always leaves OK disabled.
            btnOk.IsEnabled = (fp != null);
            if (txtFrameTextValue.Text == "")
            {
                btnOk.IsEnabled = false;
            }
        }

        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Methods
        private void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Controller.ShowDialogHelp();
            e.Handled = true;
        }

        // OK Command Events
        private static void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always true, so whether OK can be used is decided only through btnOk.IsEnabled.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
            Close();
            e.Handled = true;
        }

        // Cancel Command Events
        private static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
            e.Handled = true;
        }

        private void BtnTitleFont_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the font picker for the frame's text font and shows the choice on btnTextFont.
            FontButtonClick(btnTextFont, LegendTextFrameProperties.TextFontProperties);
        }

        private void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the other CanExecute handlers, this one leaves e.Handled unset.
            e.CanExecute = true;
        }
    }
}
