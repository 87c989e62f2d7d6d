/*
 * Carries a single flag, fixed at construction, telling handlers of a multiple-table event whether
 * events are suspended.
 */
using System;

namespace TeltaTro.MelsaNex
{
    public class MultipleTableEventArgs : EventArgs
    {
        private bool _bSuspendEvents;

        public MultipleTableEventArgs(bool bSuspendEvents)
        {
            _bSuspendEvents = bSuspendEvents;
        }

        public bool SuspendEvents
        {
            get
            {
                return (_bSuspendEvents);
            }
        }

    }

}
