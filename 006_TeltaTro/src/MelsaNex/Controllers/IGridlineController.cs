namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Gridline layers of a map: made or changed from the gridline dialog and the ribbon
    /// (CoreControllerImpl.GridlineController). A window id of -1 is the front window.
    /// </summary>
    public interface IGridlineController
    {
        void CreateAutoSpacedGridline(int winId, string coordSys, double horizontalSpacing, double verticalSpacing, string horizontalSpacingUnits, string verticalSpacingUnits);

        void CreateGridline(int winId, double horizontalSpacing, double verticalSpacing, double horizontalMinSpacing, string horizontalMinSpacingUnits, double verticalMinSpacing, string verticalMinSpacingUnits, string coordSys);

        bool UpdateGridline(int winId, int layerId, double horizontalSpacing, double verticalSpacing, double horizontalMinSpacing, string horizontalMinSpacingUnits, double verticalMinSpacing, string verticalMinSpacingUnits, bool useAutoSpacing);

        void OpenNewGridlineDialog();

        void OpenGridlineDialogHelp(int helpArticle);
    }
}
