/*
 * Drives the parameter popup while it is open, recognised by an IntellisenseContext in the popup's
 * Tag. Up and Down cycle through the overloads in ParametersBox, Left and Right recompute the
 * context around the caret's new place, Backspace either closes the popup or recomputes it, and
 * most other non-character keys close it. Typed text recomputes the context and marks the
 * parameter being typed, found by counting commas in the completion word; a closing parenthesis
 * closes the popup.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal class ParametersPopupEventHandler : IIntellisenseEventHandler
    {
        public bool PreviewKeyDown(object sender, KeyEventArgs args)
        {
            var editor = sender as RichSyntaxEditor;
            if (editor == null) return false;

            var intellisenseContext = editor.ParametersPopup.Tag as IntellisenseContext;
            if (intellisenseContext != null)
            {
                if (args.Key == Key.Up)
                {
                    // Up and Down both wrap around the overload list, as in the completion popup.
                    if (editor.ParametersBox.SelectedIndex <= 0)
                    {
                        editor.ParametersBox.SelectedIndex = editor.ParametersBox.Items.Count - 1;
                    }
                    else
                    {
                        editor.ParametersBox.SelectedIndex--;
                    }

                    editor.ParametersBox.ScrollIntoView(editor.ParametersBox.Items[editor.ParametersBox.SelectedIndex]);

                    args.Handled = true;

                    // showing the intellisense to update the GUI
                    editor.ShowIntellisense(intellisenseContext);

                    return true;
                }

                if (args.Key == Key.Down)
                {
                    if (editor.ParametersBox.SelectedIndex >= editor.ParametersBox.Items.Count - 1)
                    {
                        editor.ParametersBox.SelectedIndex = 0;
                    }
                    else
                    {
                        editor.ParametersBox.SelectedIndex++;
                    }

                    editor.ParametersBox.ScrollIntoView(editor.ParametersBox.Items[editor.ParametersBox.SelectedIndex]);

                    args.Handled = true;

                    // showing the intellisense to update the GUI
                    editor.ShowIntellisense(intellisenseContext);

                    return true;
                }

                if (args.Key == Key.Left || args.Key == Key.Right)
                {
                    // The key has not moved the caret yet: for Left the backspace marker reads one
                    // position back, and for Right the character after the caret is appended as if
                    // typed.
                    var text = "{BACKSPACE}";

                    if (args.Key == Key.Right)
                    {
                        var adjacentChar = editor.TextBox.GetAdjacentChar(LogicalDirection.Forward);
                        text = adjacentChar.ToString();
                    }

                    Dispatcher.CurrentDispatcher.Invoke(
                        () =>
                            {
                                // initializing context
                                IntellisenseHelper.InitializeContext(editor, intellisenseContext, text, true);
                                editor.ShowIntellisense(intellisenseContext);
                            }, DispatcherPriority.Background);

                    // Returns true, stopping the handler chain, without setting args.Handled.
                    return true;
                }

                var key = args.Key.AsString();
                // Keys whose AsString text is longer than one character or is not matched by
                // IsChar close the popup, except Backspace, the Shift keys and the comma key.
                if (key.Length > 1 || !IsChar(key))
                {
                    if (args.Key != Key.Back && args.Key != Key.LeftShift && args.Key != Key.RightShift && args.Key != Key.OemComma)
                    {
                        editor.HideParametersBox();
                        return false;
                    }
                }

                if (args.Key == Key.Back)
                {
                    // Deleting the trigger character itself, the one just before the parameter
                    // list, ends the list, so the popup closes.
                    var adjacentChar = editor.TextBox.GetAdjacentChar(LogicalDirection.Backward);
                    if (adjacentChar == intellisenseContext.InteractionKeyChar)
                    {
                        editor.HideParametersBox();
                        return false;
                    }

                    Dispatcher.CurrentDispatcher.Invoke(
                        () =>
                            {
                                // initializing context
                                IntellisenseHelper.InitializeContext(editor, intellisenseContext, "{BACKSPACE}", true);
                                editor.ShowIntellisense(intellisenseContext);
                            }, DispatcherPriority.Background);
                }
            }

            return false;
        }

        private static bool IsChar(string strToCheck)
        {
            // Matches strings made only of letters, digits, whitespace and commas; the empty
            // string also matches.
            var validatingRegex = new Regex(@"^[a-zA-Z0-9\s,]*$");
            return validatingRegex.IsMatch(strToCheck);
        }

        public bool PreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            var editor = sender as RichSyntaxEditor;
            if (editor == null) return false;

            // possible popup closing
            if (args.Text.Equals(")"))
            {
                editor.HideParametersBox();
                return false;
            }

            var intellisenseContext = editor.ParametersPopup.Tag as IntellisenseContext;
            if (intellisenseContext != null)
            {
                // Called directly rather than through the dispatcher, so the next line reads the
                // updated completion word.
                IntellisenseHelper.InitializeContext(editor, intellisenseContext, args.Text, true);

                // Example: completion word a, b splits into two pieces, so the current parameter
                // index becomes 1; with three parameters, a third comma gives four pieces and
                // closes the popup.
                var strs = intellisenseContext.CompletionWord.Split(new[] {','});

                var selectedIndex = editor.ParametersBox.SelectedIndex;
                // With no overload selected, the first one is used.
                if (selectedIndex < 0) selectedIndex = 0;   // fallback solution

                if (intellisenseContext.ParameterListItems.Count <= 0 || strs.Length > (intellisenseContext.ParameterListItems[selectedIndex]).Parameters.Count)
                {
                    editor.HideParametersBox();
                    return false;
                }

                // reset current parameter display
                foreach (var paramListItem in intellisenseContext.ParameterListItems)
                {
                    // Every overload is reset to -1 so only the selected one shows a current
                    // parameter.
                    paramListItem.CurrentParameterIndex = -1;
                }

                // setting new current paramter display
                intellisenseContext.ParameterListItems[selectedIndex].CurrentParameterIndex = strs.Length - 1;

                editor.ShowIntellisense(intellisenseContext);
            }

            return false;
        }
    }
}
