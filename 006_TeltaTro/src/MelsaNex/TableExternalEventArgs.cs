using System.Runtime.InteropServices;
using TeltaTro.MelsaNex;

namespace TeltaTro.MelsaNex
{
    ///
    /// TableExternalEventArgs extends TableEventArgs to allow for external table events.
    ///
    public class TableExternalEventArgs : TableEventArgs 
    {
        /// <summary>
        /// Fixed at construction and read through the method below.
        /// </summary>
        private bool _RaiseExternalEvent;
        
        public TableExternalEventArgs( string TableAlias, bool RaiseExternalEvent ):base(TableAlias)
        {
            _RaiseExternalEvent = RaiseExternalEvent;
        }

        /// <summary>
        /// Is this event of the "External" type?
        /// </summary>
        /// <returns>bool</returns>
		[return: MarshalAs(UnmanagedType.U1)]
        public bool RaiseExternalEvent()
        {
            return _RaiseExternalEvent;
        }

    }// class
} // namespace
