using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The charset picker: the charsets of the controller's list, the chosen one selected; OK
    /// hands the selection back to the controller.
    /// </summary>
    public class CharsetPickerDialog : WpfModalDialog
    {
        private readonly ICharsetPickerController _controller;
        private readonly ListBox _charsets = new ListBox { Height = 240, DisplayMemberPath = "Value", SelectedValuePath = "Key" };

        public CharsetPickerDialog(ICharsetPickerController controller) : base(controller)
        {
            _controller = controller;
            Title = "Character Set";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            _charsets.ItemsSource = controller.Charsets;
            _charsets.SelectedValue = controller.SelectedCharset;
            _charsets.MouseDoubleClick += (sender, e) => Accept();
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(_charsets);
            panel.Children.Add(DialogButtons.Row(Tuple.Create<string, Action>("OK", Accept), Tuple.Create<string, Action>("Cancel", () => DialogResult = false), Tuple.Create<string, Action>("Help", controller.ShowHelp)));
            Content = panel;
        }

        private void Accept()
        {
            if (_charsets.SelectedItem != null)
            {
                _controller.SelectedCharset = ((KeyValuePair<int, string>)_charsets.SelectedItem).Key;
                DialogResult = true;
            }
        }
    }
}
