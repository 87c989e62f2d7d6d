/*
 * Drives the completion popup while it is open, which is recognised by an IntellisenseContext
 * stored in the popup's Tag. PreviewKeyDown moves the list selection, commits the selected
 * AutoCompleteItem or closes the popup, and on Backspace recomputes the context. PreviewTextInput
 * recomputes the context with each typed character so the popup can refresh. Navigation keys mark
 * the event handled and return true, which stops the handler chain; the other paths return false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal class EditorFocusWithPopupEventHandler : IIntellisenseEventHandler
    {
        public bool PreviewKeyDown(object sender, KeyEventArgs args)
        {
            var editor = sender as RichSyntaxEditor;
            if (editor == null) return false;

            var intellisenseContext = editor.IntellisensePopup.Tag as IntellisenseContext;
            if (intellisenseContext != null)
            {
                if (args.Key == Key.Up)
                {
                    // Up wraps: at the first item, or with nothing selected (-1), the selection
                    // moves to the last item.
                    if (editor.IntellisenseBox.SelectedIndex <= 0)
                    {
                        editor.IntellisenseBox.SelectedIndex = editor.IntellisenseBox.Items.Count - 1;
                    }
                    else
                    {
                        editor.IntellisenseBox.SelectedIndex--;
                    }

                    editor.IntellisenseBox.ScrollIntoView(editor.IntellisenseBox.Items[editor.IntellisenseBox.SelectedIndex]);

                    args.Handled = true;
                    return true;
                }

                if (args.Key == Key.Down)
                {
                    // Down wraps from the last item back to the first.
                    if (editor.IntellisenseBox.SelectedIndex >= editor.IntellisenseBox.Items.Count - 1)
                    {
                        editor.IntellisenseBox.SelectedIndex = 0;
                    }
                    else
                    {
                        editor.IntellisenseBox.SelectedIndex++;
                    }

                    editor.IntellisenseBox.ScrollIntoView(editor.IntellisenseBox.Items[editor.IntellisenseBox.SelectedIndex]);

                    args.Handled = true;
                    return true;
                }

                if (args.Key == Key.PageUp)
                {
                    editor.IntellisenseBox.LogicalPageUp();
                    args.Handled = true;
                    return true;
                }

                if (args.Key == Key.PageDown)
                {
                    editor.IntellisenseBox.LogicalPageDown();
                    args.Handled = true;
                    return true;
                }

                // Space and Tab commit the selected item the same way Enter does.
                if (args.Key == Key.Enter || args.Key == Key.Space || args.Key == Key.Tab)
                {
                    // With no selection the key passes on and the popup stays open.
                    if (editor.IntellisenseBox.SelectedIndex < 0) return false;

                    var intellisenseContextItem = editor.IntellisenseBox.SelectedItem as AutoCompleteItem;
                    if (intellisenseContextItem != null)
                    {
                        // The template replaces the span from InsertionStartOffset to
                        // InsertionEndOffset that InitializeContext computed, and the item's
                        // CursorPosition is passed along to ReplaceText.
                        Dispatcher.CurrentDispatcher.Invoke(
                            () =>
                                {
                                    editor.TextBox.ReplaceText(intellisenseContextItem.Template,
                                                               intellisenseContext.InsertionStartOffset,
                                                               intellisenseContext.InsertionEndOffset,
                                                               intellisenseContextItem.CursorPosition);
                                }, DispatcherPriority.Background);
                        args.Handled = true;
                    }
                    
                    // The popup closes whether or not an item was inserted; the method returns
                    // args.Handled, which was set to true above when an item was inserted.
                    editor.HideIntellisense();

                    return args.Handled;
                }

                var key = args.Key.AsString();
                // Keys whose AsString text is longer than one character or fails
                // IsAlphaNumericWithSpace close the popup and pass on, except Backspace and the
                // Shift keys, which leave it open.
                if (key.Length > 1 || !key.IsAlphaNumericWithSpace())
                {
                    if (args.Key != Key.Back && args.Key != Key.LeftShift && args.Key != Key.RightShift)
                    {
                        editor.HideIntellisense();
                        args.Handled = false;
                        return false;
                    }
                }

                if (args.Key == Key.Back)
                {
                    // Backspace arrives in PreviewKeyDown before the character is deleted, so the
                    // "{BACKSPACE}" marker makes InitializeContext read from one insertion
                    // position before the caret.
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

        public bool PreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            var editor = sender as RichSyntaxEditor;
            if (editor == null) return false;

            var context = editor.IntellisensePopup.Tag as IntellisenseContext;
            if (context != null)
            {
                // The typed character is passed as extra text because it is not in the document
                // yet; the true flag keeps the context's stored trigger character, so the words
                // and item lists are cleared if that character no longer matches.
                Dispatcher.CurrentDispatcher.Invoke(
                    () =>
                        {
                            // initializing context
                            IntellisenseHelper.InitializeContext(editor, context, args.Text, true);
                            editor.ShowIntellisense(context);
                        }, DispatcherPriority.Background);
            }

            return false;
        }
    }
}
