// Copies of the Module1 members that the built files call while the files that hold them are
// not built yet: SetChecked, EnterModal, IsManagedWindowShown and GetWpfActiveWindow
// (Application/Module1.cs), SetNextActiveWindow (TeltaTro.Application.cs),
// OpenContextMenuOrRePositionContextMenu and SetIsRemainOffline (Module1.5.cs),
// RaiseLibraryServiceEvent and IsLibraryServiceEnabled (Module1.6.cs). Delete each when its file
// comes into the build.
using System.Runtime.InteropServices;
using TeltaTro.Application;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.LibraryServices;

internal partial class Module1
{
        internal static short IsManagedWindowShown(long win)
        {
            // Returns 1 only when WPF reports the window shown, and 0 for a zero id or no
            // application.
            short shown = 0;
            if (MelmeMex.Instance.MIApplication != null && win != 0)
            {
                int miWindowId = MapBasicWindowIDFromWindowID(win);
                shown = MelmeMex.Instance.MIApplication.IsWindowShown(miWindowId) == true ? (short)1 : (short)0;
            }
            return shown;
        }

        internal static long GetWpfActiveWindow()
        {
            if (_idCurrentActiveWindow == 0)
            {
                // A zero id means tracking has not been seeded yet, so it is seeded on first use.
                SetNextActiveWindow(); // get seed value for window monitoring code
            }
            // A tracked window that is no longer valid is not returned. The front window value
            // from the native core is used instead.
            if (IsWindowValid(_idCurrentActiveWindow) == 0)
            {
                return get_value(0, (short)e_var_type.var_frontwindow);
            }
            else
                return _idCurrentActiveWindow;
        }

    internal static void SetNextActiveWindow()
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            TeltaTro.Application.MelmeMex.Instance.MIApplication.SetNextActiveWindow();
    }

	internal static short IsLibraryServiceEnabled()
	{
		short result = 0;
		if (DialogControllers.LibraryServiceController != null && DialogControllers.LibraryServiceController.LibServiceInfo != null && DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs != null)
		{
			// The service counts as enabled for every availability mode except Never. Any missing
			// link in the chain gives 0.
			result = (short)((DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs.LibSvcAvailabilityMode != AvailabilityMode.Never) ? 1u : 0u);
		}
		return result;
	}

        internal static void SetChecked(int cmdId, short bChecked)
        {
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                bool bChecks = (bChecked == 0) ? false : true;
                TeltaTro.Application.MelmeMex.Instance.MIApplication.SetChecked(cmdId, bChecks);
            }
        }

        internal static void EnterModal(short bModel)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                bool bIn = (bModel == 0) ? false : true;
                MelmeMex.Instance.MIApplication.EnterModal(bIn);
            }
        }

        internal static void OpenContextMenuOrRePositionContextMenu(System.Int32 winType, System.Int32 menuId, double x, double y)
        {
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                TeltaTro.Application.MelmeMex.Instance.MIApplication.OpenContextMenuOrRePositionContextMenu(winType, menuId, x, y);
            }
        }

        internal static void SetIsRemainOffline([MarshalAs(UnmanagedType.U1)] bool bRemainOffline)
        {
            if (TeltaTro.MelsaNex.RensaVio.CommerceCloudUserInfo.RemainOffline == false)
            {
                TeltaTro.MelsaNex.RensaVio.CommerceCloudUserInfo.RemainOffline = bRemainOffline;
            }
        }

	internal static void RaiseLibraryServiceEvent()
	{
		if (DialogControllers.LibraryServiceController != null)
		{
			DialogControllers.LibraryServiceController.OnLibraryServiceChanged();
		}
	}
}

// A copy of Module1.GetDataGridController (Module1.cs), which SortFilterController calls; it goes
// when Module1.cs comes into the build.
internal partial class Module1
{
	internal static TeltaTro.MelsaNex.Controllers.DataGridController GetDataGridController(long win) {
		return TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
	}
}
