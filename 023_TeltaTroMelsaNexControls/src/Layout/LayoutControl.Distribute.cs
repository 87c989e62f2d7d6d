/*
 * Provides commands that distribute the selected frames along one axis and reset the zoom to 100
 * percent. Distribute takes a span either from the page's alignment lines or from the selection
 * bounds, passes it to the canvas's DistributeSelection, and then calls NotifyLayoutCanvasChanged.
 * Each command is created on first read and kept in its field.
 */
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl
    {
        private const string DistributeOverPage = "Page";
        private RelayCommand _distributeHorizontallyCommand;
        private RelayCommand _distributeVerticallyCommand;
        private RelayCommand _zoomLayoutToHundredPercentCommand;

        /// <summary>
        /// Spreads the selected frames evenly from left to right: over the page between its
        /// margins when the parameter is "Page", else over the box round them ("Mbr").
        /// </summary>
        public ICommand DistributeHorizontallyCommand => _distributeHorizontallyCommand ??
            (_distributeHorizontallyCommand = new RelayCommand(o => Distribute(true, o), CanDistribute));

        /// <summary>
        /// This command works like the horizontal one, but from top to bottom.
        /// </summary>
        public ICommand DistributeVerticallyCommand => _distributeVerticallyCommand ??
            (_distributeVerticallyCommand = new RelayCommand(o => Distribute(false, o), CanDistribute));

        /// <summary>
        /// Zooming sets Scale to 1.0, and the command is enabled only while a page is open.
        /// </summary>
        public ICommand ZoomLayoutToHundredPercentCommand => _zoomLayoutToHundredPercentCommand ??
            (_zoomLayoutToHundredPercentCommand = new RelayCommand(o => Scale = 1.0, o => CurrentPage != null));

        private bool CanDistribute(object o)
        {
            // At least two frames must be selected, so a single frame cannot be distributed.
            return CurrentPage?.LayoutCanvas != null && CurrentPage.LayoutCanvas.SelectedItems.Count > 1;
        }

        private void Distribute(bool horizontally, object reference)
        {
            var canvas = CurrentPage?.LayoutCanvas;
            if (canvas == null)
            {
                return;
            }
            double from;
            double to;
            // A parameter that is not a string, or is null, gives null here, so Equals is false
            // and the selection bounds are used.
            if (DistributeOverPage.Equals(reference as string))
            {
                from = canvas.FindAlignmentLineForPage(horizontally ? SnapDirection.Left : SnapDirection.Top);
                to = canvas.FindAlignmentLineForPage(horizontally ? SnapDirection.Right : SnapDirection.Bottom);
            }
            else
            {
                var bounds = canvas.GetSelectionBounds();
                // With empty bounds nothing is distributed and no change notification is raised.
                if (bounds.IsEmpty)
                {
                    return;
                }
                from = horizontally ? bounds.Left : bounds.Top;
                to = horizontally ? bounds.Right : bounds.Bottom;
            }
            canvas.DistributeSelection(horizontally, from, to);
            NotifyLayoutCanvasChanged();
        }
    }
}
