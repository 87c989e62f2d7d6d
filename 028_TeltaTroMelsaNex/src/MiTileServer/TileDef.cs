/*
 * Holds the state of one tile download: its level, column and row, the web request, response,
 * stream, file and buffer used to fetch it, and a reset event that starts out signalled. Set lets
 * one instance be reused for another tile.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace TeltaTro.MelsaNex.MiTileServer
{
    public class TileDef
    {
        #region Public

        public int Level { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }

        public byte[] ReadBuffer;
        public HttpWebRequest Request { get; set; }
        public HttpWebResponse Response { get; set; }
        public Stream StreamResponse { get; set; }
        public string SFileName = "";
        public FileStream File { get; set; }
        public ManualResetEvent Wait = new ManualResetEvent(true);
        public RegisteredWaitHandle WaitHandle { get; set; }
        public Exception Exception
        {
            get
            {
                return _exception;
            }
            // Keeps only the first non-null exception; later ones are ignored until null is
            // assigned or Set is called.
            set
            {
                if (value == null)
                {
                    _exception = null;
                    return;
                }
                if (_exception == null)
                {
                    _exception = value;
                }

            }
        }
        private Exception _exception;
        #endregion

        #region Constructors
        public TileDef (int level, int column, int row)
        {
            Level = level;
            Column = column;
            Row = row;
        }
        #endregion

        public void Set (int level, int column, int row)
        {
            Level = level;
            Column = column;
            Row = row;
            _exception = null;
            // Puts the event into the unsignalled state, so anything waiting on it blocks until it
            // is set again.
            Wait.Reset();
        }
   }
}
