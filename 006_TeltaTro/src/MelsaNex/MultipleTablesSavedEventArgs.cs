/*
 * Reports that several tables were saved. It carries a suspend-events flag and a table list passed
 * as an opaque ulong handle, both set at construction and exposed read-only without being
 * interpreted here.
 */
using System;

namespace TeltaTro.MelsaNex
{
    public class MultipleTablesSavedEventArgs : EventArgs
    {
        private bool _bSuspendEvents;
        private ulong _hTableList;

        public MultipleTablesSavedEventArgs(bool bSuspendEvents,ulong hTableList)
        {
            _bSuspendEvents = bSuspendEvents;
            _hTableList = hTableList;
        }

        public bool SuspendEvents
        {
            get
            {
                return (_bSuspendEvents);
            }
        }

        public ulong TableList
        {
            get
            {
                return (_hTableList);
            }
        }
    }
}
