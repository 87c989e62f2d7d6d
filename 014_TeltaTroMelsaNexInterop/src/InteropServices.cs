namespace TeltaTro.MelsaNex.Interop
{
    using System;

    /// <summary>
    /// Interop is a helper class used to expose the Interop members in the "TeltaTro.MiPro.Interop" namespace.
    /// </summary>
    public class InteropServices
    {
        private static TeltaTroApplication _teltatroApplication;

        /// <summary>
        /// The TeltaTro application, which allows scripting commands to be sent to TeltaTro
        /// and callback events to be received from TeltaTro.
        /// </summary>
        public static TeltaTroApplication TeltaTroApplication
        {
            get
            {
                // Built lazily and cached; stays null while the domain manager is not a
                // ProAppDomainManager, so a later call retries.
                if (_teltatroApplication == null)
                {
                    // The proxy lives on the domain manager, which only exists when this code runs
                    // in a domain the host set up.
                    ProAppDomainManager proAppDomainManager = AppDomain.CurrentDomain.DomainManager as ProAppDomainManager;
                    if (proAppDomainManager != null)
                    {
                        _teltatroApplication = new TeltaTroApplication(proAppDomainManager.TeltaTroApplicationProxy);
                    }
                }

                return _teltatroApplication;
            }
        }

        /// <summary>
        /// The TeltaTro IDispatch ptr so it can be casted to an ITeltaTroNet
        /// </summary>
        public static IntPtr ProDispatchPtr       
        {
            get
            {
                // Read fresh on every call rather than cached, so it reflects the current domain
                // manager.
                var domainManager = AppDomain.CurrentDomain.DomainManager as ProAppDomainManager;
                // Outside a host-created domain there is no dispatch pointer, so callers get
                // IntPtr.Zero instead of an exception.
                if (domainManager == null) return IntPtr.Zero;
                return domainManager._dispatch;
            }
        }
    }
}
