using TeltaTro.MelsaNex.Controllers;


namespace TeltaTro.MelsaNex.Controls.Layout
{
    using System;
    using System.Drawing;
    /// <summary>
    /// Sends a Layout window to print
    /// </summary>
    public class LayoutControlPrint
    {
		/// <summary>
		/// Returns false when the view is not a LayoutControl or printing throws a
		/// PrintSystemException, and true when the page index has no canvas.
		/// </summary>
		public static bool Print(ILayoutView layoutView, int layoutPageIndex, IntPtr printWindow, Rectangle rectUpdate, int resX, int resY)
		{
            bool doPaint = true;
            LayoutControl layoutControl = layoutView as LayoutControl;
            try
            {
                if (layoutControl == null)
                {
                    // Caught below, so a failed cast becomes a false return instead of escaping to
                    // the caller.
                    throw new ApplicationException(); //unexpected we should never fail this cast.
                }

                LayoutCanvas layoutCanvas = layoutView.GetLayoutCanvasForPage(layoutPageIndex);
                // first check to see if they designed the layout to pick the simple method
                if (layoutCanvas != null)
                {

                    //Build the stencil for printing
                    layoutControl.RaiseLayoutPrintingOrExporting();
                    // Listeners are notified before the controller prints, so they see the page
                    // before output starts.
                    doPaint = layoutControl.Controller.Print(layoutCanvas, printWindow, rectUpdate, resX, resY);
                }
            }
            catch (ApplicationException)
            {
                doPaint = false;
            }
            catch (System.Printing.PrintSystemException)
            {
                doPaint = false;
            }

            return doPaint;
		}
    }
}
