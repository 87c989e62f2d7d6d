/*
 * Carries a command ID, fixed at construction, to event handlers, together with a Handled flag
 * that starts false and that any handler may set.
 */
using System;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex
{
    public class CommandEventArgs : EventArgs
    {
        private int _commandID;
        private bool _handled;

        public CommandEventArgs(int commandID)
        {
            _commandID = commandID;
            _handled = false;
        }

        public int CommandID
        {
            get
            {
                return _commandID;
            }
        }

        public bool Handled
        {
            get
            {
                return _handled;
            }

            set
            {
                _handled = value;
            }
        }
    }

} // namespace
