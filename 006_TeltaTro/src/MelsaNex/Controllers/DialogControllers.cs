/*
 * Holds process-wide static references to the layer-control and table-list controllers. Each kind
 * has one slot for the main window and one for the Workspace Explorer window. The class also holds
 * start flags and two properties that choose which controller callers should use.
 */
namespace TeltaTro.MelsaNex.Controllers
{
    public class DialogControllers
    {
        public static LcController LayerControlController; // In the main MapWindow
        public static LcController WorkspaceExplorerLcController; // In the Workspace Explorer window
        public static TlvController TableListController;
        public static TlvController WorkspaceExploreTlvController; // In the Workspace Explorer window
        public static BgController BgController;
        public static LibraryServiceController LibraryServiceController;
        public static bool bLcStarted = false;
        public static bool bTlvStarted = false;
        public static bool bBgStarted = false;

        public static LcController LcController
        {
            get
            {
                // Prefers the main-window controller and falls back to the Workspace Explorer one.
                // The result is null when neither is set.
                LcController lc = LayerControlController;
                if (lc == null)
                {
                    lc = WorkspaceExplorerLcController;
                }
                return lc;
            }
        }

        public static TlvController TlvController
        {
            get
            {
                // If the main controller exists but there is no explorer controller, the main one
                // is returned even when its window is hidden. Null comes back only when both slots
                // are empty.
                TlvController lc = TableListController;
                TlvController wc = WorkspaceExploreTlvController;
                if (lc == null)
                {
                    return wc;
                }
                else
                {
                    if ((wc != null) && (Module1.IsManagedWindowShown(lc.Win) == 0))
                        return wc;  // the table list window is not actually displayed so return the work explorer controller
                    else
                        return lc;
                }
            }
        }
    }

}
