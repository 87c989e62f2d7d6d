// Copies of the Module1 members that the built files call while the files that hold them are
// not built yet: SetChecked and EnterModal (Application/Module1.cs),
// OpenContextMenuOrRePositionContextMenu and SetIsRemainOffline (Module1.5.cs). Delete each when
// its file comes into the build.
using System.Runtime.InteropServices;
using TeltaTro.Application;

internal partial class Module1
{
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
}

// A copy of Module1.GetDataGridController (Module1.cs), which SortFilterController calls; it goes
// when Module1.cs comes into the build.
internal partial class Module1
{
	internal static TeltaTro.MelsaNex.Controllers.DataGridController GetDataGridController(long win) {
		return TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
	}
}
