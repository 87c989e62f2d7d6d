using System;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;
using TeltaTro.MelsaNex.Preferences;

using Thread = System.Threading.Thread;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// This class is responsible for invoking the Library Service Prefereces view object. Furthermore, it has functionalities to set and reset
    /// the library service URL, test URL, ok and cancel button actions.
    /// </summary>
    public partial class LibraryServicePreferencesController : ModalDialogController, ILibraryServicePreferencesController
    {
        #region Private members
        /// <summary>
        /// Set only by OnOK and OnCancel; InvokeView reads it after the modal dialog closes to
        /// decide whether to keep or revert the edits.
        /// </summary>
        bool _bOK = false;
        LibraryServices.LibraryServiceInfo _libServiceInfo = null;
        winLibraryServicePreferencesView _libServicePrefView = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Represents the Library Service Preferences
        /// </summary>
        public virtual LibraryServicePrefs LibraryServicePreferences
        {
            // Dereferences _libServiceInfo without a check, so the null checks in the properties
            // below only guard a null preferences object.
            get { return _libServiceInfo.LibraryServicePrefs; }
        }

        /// <summary>
        /// Represents the default Library Service URL
        /// </summary>
        public virtual string LibServiceURL
        {
            get 
            { 
                if(LibraryServicePreferences !=null )
                    return LibraryServicePreferences.LibSvcDefaultURL;
                return "";
            }
        }

        /// <summary>
        /// Represents the GetCapabilitiesTimeOut attribute
        /// </summary>
        public virtual int CapabilityTimeOut
        {
            get 
            { 
                if(LibraryServicePreferences != null)
                    return LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut; 
                return 0;
            }
        }

        /// <summary>
        /// Gets the library service request timeout.
        /// </summary>
        public virtual int RequestTimeOut
        {
            get
            {
                if (LibraryServicePreferences != null)
                    return LibraryServicePreferences.LibSvcRequestTimeOut;
                return 0;
            }
        }

        /// <summary>
        /// Represents the library service authentication timeout.
        /// </summary>
        public virtual int AuthenticationTimeOut
        {
            get 
            { 
                if(LibraryServicePreferences != null)
                    return LibraryServicePreferences.LibSvcAuthenticationTimeOut; 
                return 0;
            }
        }

        /// <summary>
        /// Gets the availability of library service
        /// </summary>
        public virtual AvailabilityMode LibSvcAvailabilityMode
        {
            get 
            {
                // Unlike the other properties, this one has no null check and throws if there are
                // no preferences.
                return LibraryServicePreferences.LibSvcAvailabilityMode;
            }
        }

        /// <summary>
        /// Represents the winLibraryServicePreference view object
        /// </summary>
        public winLibraryServicePreferencesView LibraryServicePreferencesView
        {
            get
            {
                // Created lazily, but InvokeView replaces it with a fresh view every time it opens
                // the dialog.
                if (_libServicePrefView == null)
                    _libServicePrefView = new winLibraryServicePreferencesView(this);
                return _libServicePrefView;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Validates the URL specified in the dialog and check the timeouts, upon success closes the dialog.
        /// </summary>
        ///<returns>True if the command executed successfully else false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool OnOK()
        {
            bool bOnOKSuccess = false;
            String strErrorMessage = null;
            strErrorMessage = string.Empty;

            //If the URL part of the system preferences is not empty 
            if (LibraryServicePreferencesView.ServiceURL != string.Empty)
            {
                // An empty URL skips validation entirely and the dialog is accepted as is.
                if (_libServiceInfo.ValidateLibURL(LibraryServicePreferencesView.ServiceURL, ref strErrorMessage))
                {
                    //Check if the Library Service Prefereces view is enabled
                    if (LibraryServicePreferencesView.LibSvcAvailabilityMode == AvailabilityMode.Admin)
                    {
                        // The confirmation prompt is only asked in Admin mode; a nonzero answer
                        // aborts without closing the dialog.
                        if ((int)global::Module1.xvt_ask2(global::Module1.strres(5022), global::Module1.strres(5023), 0L, global::Module1.strres(18426)) == 0)
                        {
                            //Compare the existing library service URL with the new URL.
                            if (_libServiceInfo.DefLibServiceURL != LibraryServicePreferencesView.ServiceURL)
                            {
                                _libServiceInfo.DefLibServiceURL = LibraryServicePreferencesView.ServiceURL;
                            }
                            // The view holds timeouts in seconds and the preferences hold
                            // milliseconds; for example 30 in the view is stored as 30000.
                            LibraryServicePreferences.LibSvcAuthenticationTimeOut = LibraryServicePreferencesView.AuthenticationTimeout * 1000;
                            LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut = LibraryServicePreferencesView.GetCapabilitiesTimeout * 1000;
                            LibraryServicePreferences.LibSvcRequestTimeOut = LibraryServicePreferencesView.RequestTimeout * 1000;

                            InteropUtility.ShowWaitCursor();
                            // Probing the service decides whether the view is set to Automatic or
                            // Disabled before the dialog closes.
                            if (_libServiceInfo.CheckGetCapabilities())
                            {
                                LibraryServicePreferencesView.LibSvcAvailabilityMode = AvailabilityMode.Automatic;
                            }
                            else
                            {
                                LibraryServicePreferencesView.LibSvcAvailabilityMode = AvailabilityMode.Disabled;
                            }
                        }
                        else
                        {
                            bOnOKSuccess = false;
                            return bOnOKSuccess;
                        }
                    }
                }
                else
                {
                    InteropUtility.ShowMessage(strErrorMessage);
                    return bOnOKSuccess;
                }
            }
            _bOK = true;
            bOnOKSuccess = true;
            return bOnOKSuccess;
           
        }

        /// <summary>
        /// The command to be executed when the cancel button is clicked.
        /// </summary>
        public virtual void OnCancel()
        {
            _bOK = false;
        }

        /// <summary>
        /// Tests the TeltaTro server URL supplied in Library Site Preferences dialog box.
        /// </summary>
        /// <returns>True if the command executed successfully else false</returns>
        /// 
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TestURL()
        {
            bool bGetCPSSucceess = false;
            bool bRevertToDefaultURL = false;
            string prevURL, errorMessage = null; 
            errorMessage = string.Empty;

            //Check for a valid URL
            bool bValidateLibURL = _libServiceInfo.ValidateLibURL(LibraryServicePreferencesView.ServiceURL, ref errorMessage);
            if (!bValidateLibURL)
            {
                InteropUtility.ShowMessage(errorMessage);
                return false;
            }

            // The old URL is kept so a failed probe can put it back.
            prevURL = LibraryServicePreferences.LibSvcDefaultURL;

            if (prevURL != LibraryServicePreferencesView.ServiceURL)
            {
                bRevertToDefaultURL = true;
                // The new URL is applied before probing because CheckGetCapabilities tests the
                // current default URL.
                _libServiceInfo.DefLibServiceURL = LibraryServicePreferencesView.ServiceURL;
            }

            // Timeouts are saved in milliseconds before the probe so it uses the values being
            // tested, and they stay even if the test fails.
            LibraryServicePreferences.LibSvcAuthenticationTimeOut = LibraryServicePreferencesView.AuthenticationTimeout * 1000;
            LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut = LibraryServicePreferencesView.GetCapabilitiesTimeout * 1000;
            LibraryServicePreferences.LibSvcRequestTimeOut = LibraryServicePreferencesView.RequestTimeout * 1000;

            InteropUtility.ShowWaitCursor();

            if (_libServiceInfo.CheckGetCapabilities())
            {
                bGetCPSSucceess = true;
                LibraryServicePreferencesView.LibSvcAvailabilityMode = AvailabilityMode.Automatic;
            }
            else
            {
                //Check if there is an exception if yes then show message
                if (_libServiceInfo.Exception != null)
                {
                    LibraryServicePreferencesView.Exception = _libServiceInfo.Exception;
                    InteropUtility.ShowMessage(_libServiceInfo.Exception.Message);
                }

                //Revert back to the old values if the URL test for cps failed.
                if (bRevertToDefaultURL)
                {
                    // Only the URL is reverted on failure; the timeouts written above keep their
                    // new values.
                    LibraryServicePreferences.LibSvcDefaultURL = prevURL;
                }
                LibraryServicePreferencesView.LibSvcAvailabilityMode = AvailabilityMode.Disabled;
            }
            return bGetCPSSucceess;
        }

        public virtual void ShowHelp()
        {
            TeltaTro.MelsaNex.Interop.InteropUtility.OpenHelpContext(10024);
        }

        /// <summary>
        /// Creates an instance of the Library Service Preferences dialog window and passes 
        /// the controller reference to it.  
        /// </summary>
        /// <param name="hParent">A window handle to the Desktop main window</param>
        public void InvokeView(IntPtr hParent)
        {
            //Library Service Preferences
            int libSvcAuthenticationTimeout = LibraryServicePreferences.LibSvcAuthenticationTimeOut;
            // The current settings are captured first so that cancelling the dialog can restore
            // them exactly.
            int libSvcGetCapabilitiesTimeout = LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut;
            int libSvcRequestTimeout = LibraryServicePreferences.LibSvcRequestTimeOut;
            AvailabilityMode libSvcAvailabilityMode = LibraryServicePreferences.LibSvcAvailabilityMode;
            string libSvcURL = _libServiceInfo.DefLibServiceURL;

            //If the check box for library service URL is checked and validating the URL
            if (libSvcAvailabilityMode == AvailabilityMode.Admin && libSvcURL != string.Empty)
            {
                // In Admin mode with a URL set, the service is probed before the dialog opens so
                // it shows the current availability.
                InteropUtility.ShowWaitCursor();
                if (_libServiceInfo.CheckGetCapabilities())
                {
                    LibraryServicePreferences.LibSvcAvailabilityMode = AvailabilityMode.Automatic;
                }
                else
                {
                    LibraryServicePreferences.LibSvcAvailabilityMode = AvailabilityMode.Disabled;
                }
                // The saved snapshot takes the probed mode, so cancelling keeps the probe result
                // instead of Admin.
                libSvcAvailabilityMode = LibraryServicePreferences.LibSvcAvailabilityMode;
                if (LibraryServicePreferences.LibSvcAvailabilityMode == AvailabilityMode.Automatic)
                {
                    global::Module1.RaiseLibraryServiceEvent();
                }
            }

            // A new view is built every time so no state is carried over from an earlier showing.
            _libServicePrefView = new winLibraryServicePreferencesView(this);
            LibraryServicePreferencesView.ShowModalDialog(hParent, true);

            //Set the availablity mode, authentication, get capabilities and request time outs.
            if (_bOK)
            {
                //Set the availablity mode, authentication, get capabilities and request time outs.
                _libServiceInfo.DefLibServiceURL = LibraryServicePreferencesView.ServiceURL;
                // Converted from seconds to milliseconds, as in OnOK.
                LibraryServicePreferences.LibSvcAuthenticationTimeOut = LibraryServicePreferencesView.AuthenticationTimeout * 1000;
                LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut = LibraryServicePreferencesView.GetCapabilitiesTimeout * 1000;
                LibraryServicePreferences.LibSvcRequestTimeOut = LibraryServicePreferencesView.RequestTimeout * 1000;
                LibraryServicePreferences.LibSvcAvailabilityMode = LibraryServicePreferencesView.LibSvcAvailabilityMode;
            }
            else
            {
                //Revert back to the original settings
                LibraryServicePreferences.LibSvcAuthenticationTimeOut = libSvcAuthenticationTimeout;
                LibraryServicePreferences.LibSvcGetCapabilitiesTimeOut = libSvcGetCapabilitiesTimeout;
                LibraryServicePreferences.LibSvcRequestTimeOut = libSvcRequestTimeout;
                LibraryServicePreferences.LibSvcAvailabilityMode = libSvcAvailabilityMode;
                _libServiceInfo.DefLibServiceURL = libSvcURL;
            }
        }
        #endregion
    }

}
