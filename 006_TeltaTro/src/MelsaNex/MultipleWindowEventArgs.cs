/*
 * Carries a single suspend-events flag, fixed at construction, to handlers of a multiple-window
 * event.
 */
using System;

namespace TeltaTro.MelsaNex
{
    public class MultipleWindowEventArgs : EventArgs
    {
        private bool _bSuspendEvents;

        public MultipleWindowEventArgs(bool bSuspendEvents)
        {
            _bSuspendEvents = bSuspendEvents;
        }

        public bool SuspendEvents
        {
            get
            {
                return _bSuspendEvents;
            }
        }
    }
}
