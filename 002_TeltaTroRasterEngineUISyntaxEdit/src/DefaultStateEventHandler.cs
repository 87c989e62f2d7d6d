/*
 * Opens the intellisense popup from the default editor state, either on Ctrl+Space or when typed
 * text begins with a character that has a registered context builder marked BuildAlways. In both
 * cases it fills a fresh IntellisenseContext from the caret through
 * IntellisenseHelper.InitializeContext, lets the editor's builders populate it, then shows the
 * popup, all inside a Background-priority dispatcher call. Both methods always return false, so
 * the chain continues and the key or text still reaches the editor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal class DefaultStateEventHandler : IIntellisenseEventHandler
    {
        public bool PreviewKeyDown(object sender, KeyEventArgs args)
        {
            // Switch to popup state
            if (args.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // The equality test on Keyboard.Modifiers admits Control held alone, so
                // Ctrl+Shift+Space does not open the popup.
                var editor = sender as RichSyntaxEditor;
                if (editor == null) return false;

                var intellisenseContext = new IntellisenseContext { InteractionMode = IntellisenseInteractionMode.CtrlSpace };

                Dispatcher.CurrentDispatcher.Invoke(
                    () =>
                        {
                            IntellisenseHelper.InitializeContext(editor, intellisenseContext);
                            editor.BuildContext(intellisenseContext);
                            editor.ShowIntellisense(intellisenseContext);
                        }, DispatcherPriority.Background);
            }

            return false;
        }

        public bool PreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            var editor = sender as RichSyntaxEditor;
            if (editor == null) return false;

            if (args.Text.Length < 1) return false;

            ICollection<IContextBuilder> builders;
            // Builders are looked up by the first character of the input only; with no builder for
            // it, nothing happens.
            if (!editor.IntellisenseContextBuilders.TryGetValue(args.Text[0], out builders)) return false;

            // lets not implement one context builder calls itself in recursion
            if (!builders.Any(builder => builder.BuildAlways)) return false;
            
            // The typed text is not yet in the document during PreviewTextInput, so it is handed
            // to InitializeContext as extra text to be read as if already typed.
            var intellisenseContext = new IntellisenseContext
                {
                    InteractionKeyChar = args.Text[0],
                    InteractionMode = IntellisenseInteractionMode.InteractionKey
                };

            Dispatcher.CurrentDispatcher.Invoke(
                () =>
                    {
                        // setting key char and replacing text
                        IntellisenseHelper.InitializeContext(editor, intellisenseContext, args.Text);
                        editor.BuildContext(intellisenseContext);
                        editor.ShowIntellisense(intellisenseContext);
                    }, DispatcherPriority.Background);

            return false;
        }
    }
}
