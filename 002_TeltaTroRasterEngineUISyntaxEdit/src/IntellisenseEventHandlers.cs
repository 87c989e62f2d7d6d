/*
 * Combines several intellisense handlers into one, passing each key and text event to them in the
 * order they were added until one returns true. A handler is stored at most once; adding one
 * already present or removing one that is absent does nothing.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal class IntellisenseEventHandlers : IIntellisenseEventHandler
    {
        private readonly List<IIntellisenseEventHandler> _handlers = new List<IIntellisenseEventHandler>();

        public IntellisenseEventHandlers(IIntellisenseEventHandler handler)
        {
            if (!_handlers.Contains(handler))
            {
                _handlers.Add(handler);
            }
        }

        public void AddHandler(IIntellisenseEventHandler handler)
        {
            if (!_handlers.Contains(handler))
            {
                _handlers.Add(handler);
            }
        }

        public void RemoveHandler(IIntellisenseEventHandler handler)
        {
            if (_handlers.Contains(handler))
            {
                _handlers.Remove(handler);
            }
        }

        public void Clear()
        {
            _handlers.Clear();
        }

        public bool PreviewKeyDown(object sender, KeyEventArgs args)
        {
            bool handled = false;
            // Iterates over a copy, so a handler may add or remove handlers during dispatch
            // without breaking the loop; such changes take effect from the next event.
            foreach (var handler in new List<IIntellisenseEventHandler>(_handlers))
            {
                if (handled) break;

                handled = handler.PreviewKeyDown(sender, args);
            }

            return handled;
        }

        public bool PreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            bool handled = false;
            foreach (var handler in new List<IIntellisenseEventHandler>(_handlers))
            {
                if (handled) break;

                handled = handler.PreviewTextInput(sender, args);
            }

            return handled;
        }
    }
}
