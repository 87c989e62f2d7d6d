/*
 * Edits a layout frame's border pen and fill through the core's native style dialog, and draws a
 * small preview bitmap of them. Both public picker methods go to ShowStyleDialog. It packs the
 * frame's pen width and solid colours into a TOOL_SETTINGS block, shows the dialog, and on OK
 * writes the pen back into the same properties object; for areas it writes the brush back too.
 * CreateStyleSampleBitmap reads those same properties, so a sample drawn after an accepted dialog
 * shows the new style.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using TeltaTro.Constants;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The frame style pickers of the layout frame properties dialog (the core's line and area
    /// style dialogs over the frame's border pen and fill) and its style sample.
    /// </summary>
    public partial class LayoutFramePropertiesController
    {
        /// <summary>
        /// The help id goes to the base dialog controller; the layout controller is kept in
        /// _layoutController.
        /// </summary>
        public LayoutFramePropertiesController(ILayoutController layoutController)
            : base(ConstantsC.LayoutDesignerFramePropsHelpId())
        {
            _layoutController = layoutController;
        }

        public virtual bool ShowStylePicker(LayoutFrameProperties FrameProperties)
        {
            unsafe
            {
                // A null properties object returns false at once, so no dialog opens.
                return FrameProperties != null && ShowStylePicker(FrameProperties, 0, null);
            }
        }

        public virtual unsafe bool ShowRegionStylePickerDialog(LayoutFrameProperties FrameProperties, uint mixedTools, uint* changedTools)
        {
            // The area dialog edits both the pen and the brush. The flags the dialog reports as
            // changed are written to changedTools only when the user presses OK.
            return ShowStyleDialog(FrameProperties, StyleDialogType.StyleRegion, changedTools);
        }

        public virtual unsafe bool ShowLineStylePickerDialog(LayoutFrameProperties FrameProperties, uint mixedTools, uint* changedTools)
        {
            // The line dialog writes back only the pen; the frame's fore and back colours are left
            // as they were.
            return ShowStyleDialog(FrameProperties, StyleDialogType.StyleLine, changedTools);
        }

        /// <summary>
        /// The frame's fill and border (or the symbol, as the core draws it) on a width x height
        /// bitmap.
        /// </summary>
        public virtual Bitmap CreateStyleSampleBitmap(LayoutFrameProperties frameProperties, SymbolProperties symbolProperties, int width, int height)
        {
            // A zero or negative size returns null rather than throwing from the Bitmap
            // constructor.
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            if (symbolProperties != null)
            {
                // The core draws its current symbol at the requested size, whatever
                // symbolProperties holds. A zero handle means it drew nothing, and then no bitmap
                // is returned.
                ulong sample = Module1.DrawCurrentSymbolSample(width, height);
                return sample == 0 ? null : InteropUtility.MiBitmapToBitmap(sample);
            }
            if (frameProperties == null)
            {
                return null;
            }
            var bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.White);
                var fill = frameProperties.BackgroundColor as SolidColorBrush;
                // In line-picker mode the background fill is skipped, so only the line appears on
                // white. A non-solid brush also leaves the bitmap white.
                if (fill != null && !frameProperties.ShowLinePicker)
                {
                    using (var brush = new SolidBrush(ToDrawingColor(fill.Color)))
                    {
                        graphics.FillRectangle(brush, 0, 0, width, height);
                    }
                }
                var border = frameProperties.BorderColor as SolidColorBrush;
                // The border is drawn only for a solid, non-transparent brush whose pen width is
                // positive.
                if (border != null && border.Color != Colors.Transparent && frameProperties.BorderPenWidth > 0)
                {
                    using (var pen = new System.Drawing.Pen(ToDrawingColor(border.Color), frameProperties.BorderPenWidth))
                    {
                        if (frameProperties.ShowLinePicker)
                        {
                            // The line runs across the vertical middle; for a 40x20 bitmap it goes
                            // from (0,10) to (40,10).
                            graphics.DrawLine(pen, 0, height / 2, width, height / 2);
                        }
                        else
                        {
                            // The rectangle is one pixel smaller than the bitmap, so its right and
                            // bottom edges stay inside it. For 40x20 the outline covers pixels
                            // 0..39 and 0..19.
                            graphics.DrawRectangle(pen, 0, 0, width - 1, height - 1);
                        }
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The core's style dialog over the frame's pen (and, for areas, its brush); on OK they go
        /// back into the properties.
        /// </summary>
        private unsafe bool ShowStyleDialog(LayoutFrameProperties frameProperties, StyleDialogType styleType, uint* changedTools)
        {
            if (frameProperties == null)
            {
                return false;
            }
            TOOL_SETTINGS tools;
            // The pen and brush are taken from the properties; a non-solid brush goes to the core
            // as colour 0 (see NativeColor).
            Module1.ToolSettingsSetPen(&tools, frameProperties.BorderPenWidth, NativeColor(frameProperties.BorderColor));
            Module1.ToolSettingsSetBrush(&tools, NativeColor(frameProperties.ForegroundColor), NativeColor(frameProperties.BackgroundColor));
            uint changed = 0;
            // The owner window is the core's toolbar window. A zero result from the dialog means
            // the user cancelled, and the properties are left untouched.
            if (Module1.ShowStyleDialog(Module1.obtain_dialog_owner(e_win_type.WIN_TOOLBAR), &tools, (int)styleType, 1, 1, 0, 0, &changed) == 0)
            {
                return false;
            }
            short penWidth;
            uint penColor;
            uint foreColor;
            uint backColor;
            // Each value is written back only when the core confirms it could read it from the
            // edited settings.
            if (Module1.ToolSettingsGetPen(&tools, &penWidth, &penColor) != 0)
            {
                frameProperties.BorderPenWidth = penWidth;
                frameProperties.BorderColor = new SolidColorBrush(InteropUtility.NativeToClrColor(penColor));
            }
            // Brush colours are copied back only for the area dialog. The line dialog leaves
            // ForegroundColor and BackgroundColor as they were.
            if (styleType == StyleDialogType.StyleRegion && Module1.ToolSettingsGetBrush(&tools, &foreColor, &backColor) != 0)
            {
                frameProperties.ForegroundColor = new SolidColorBrush(InteropUtility.NativeToClrColor(foreColor));
                frameProperties.BackgroundColor = new SolidColorBrush(InteropUtility.NativeToClrColor(backColor));
            }
            if (changedTools != null)
            {
                *changedTools = changed;
            }
            return true;
        }

        private static uint NativeColor(System.Windows.Media.Brush brush)
        {
            var solid = brush as SolidColorBrush;
            // Any brush that is not a SolidColorBrush, or null, gives 0.
            return solid == null ? 0u : InteropUtility.ClrToNativeColor(solid.Color);
        }

        private static System.Drawing.Color ToDrawingColor(System.Windows.Media.Color color)
        {
            // Copies the four channels one to one, alpha included.
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private readonly ILayoutController _layoutController;
    }
}
