/*
 * Waits until every handle in an array is signalled, from a thread of any apartment. The static
 * WaitAll builds a wrapper, runs the instance WaitAll, then either rethrows the stored exception
 * or returns the stored result. When the calling thread is not MTA, the wait runs on a new MTA
 * thread while the caller polls that thread's state; otherwise the wait runs inline. The worker
 * and the caller share _waitResult and _error, and the static method reads them only after the
 * instance WaitAll has returned.
 */
using System;
using System.Threading;

namespace TeltaTro.MelsaNex.MiTileServer
{
    internal class MtaWaitAllWrapper
    {
        private readonly WaitHandle[] _waitHandles;
        private readonly int _millisecondsTimeout;
        private bool _waitResult;
        private Exception _error;
        private readonly Thread _mimbThread;

        private MtaWaitAllWrapper(int millisecondsTimeout, params WaitHandle[] waitHandles)
        {
            if (waitHandles == null)
            {
                throw new ArgumentNullException("waitHandles");
            }

            _waitHandles = waitHandles;
            _millisecondsTimeout = millisecondsTimeout;
            _mimbThread = Thread.CurrentThread;
        }

        private void WaitAll()
        {
            try
            {
                // WaitHandle.WaitAll over several handles is not supported on an STA thread, so a
                // separate MTA thread does the wait.
                if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
                {
                    Thread waitThread = new Thread(OnWaitAll);
                    waitThread.SetApartmentState(ApartmentState.MTA);
                    waitThread.Name = "TileWaitThread";
                    waitThread.Start();

                    bool threadJoined = false;
                    while (!threadJoined)
                    {
                        try
                        {
                            // Polls in 100 ms steps instead of calling Join, and keeps looping
                            // after a caught exception until the worker has stopped.
                            if (waitThread.ThreadState == ThreadState.Stopped)
                            {
                                threadJoined = true;
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                        catch (System.Exception exception)
                        {
                            _error = exception;
                            _waitResult = false;
                        }
                    }
                }
                else
                {
                    OnWaitAll();
                }
            }
                // If a ThreadInterruptException is thrown this means that Close/Abort was called on the thread.
                // Thus we don't really need to do anything (as we can't pass anything different back), so just return.
            catch (ThreadInterruptedException)
            {
            }
            catch (System.Exception exception)
            {
                _error = exception;
                _waitResult = false;
            }
        }

        private void OnWaitAll()
        {
            try
            {
                // Returns false when the timeout passes before every handle is signalled; a
                // timeout of -1 (Timeout.Infinite) waits without limit.
                _waitResult = WaitHandle.WaitAll(_waitHandles, _millisecondsTimeout, false);
            }
            catch (System.Exception exception)
            {
                _error = exception;
            }
        } 
        
        public static bool WaitAll(int millisecondsTimeout, params WaitHandle[] waitHandles)
        {
            MtaWaitAllWrapper wrapper = new MtaWaitAllWrapper(millisecondsTimeout, waitHandles);
            wrapper.WaitAll();

            if (wrapper._error != null)
            {
                throw wrapper._error;
            }

            return wrapper._waitResult;
        }
    }
}
