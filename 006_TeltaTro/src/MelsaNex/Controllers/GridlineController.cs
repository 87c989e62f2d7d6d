/*
 * Builds MapBasic gridline statements as text and runs each one through
 * InteropUtility.RunMapBasicCommand. CreateAutoSpacedGridline and CreateGridline issue a create
 * gridline statement. UpdateGridline issues a Set Map statement for an existing grid layer, and
 * searches the selected layers when no layer id is given. Every number is formatted with the
 * invariant culture, so decimals keep a period whatever the user's locale. Each unit name is
 * wrapped in double quotes after EscapeUnits doubles any quote inside it.
 */
using Interfaces = TeltaTro.MelsaNex.Controllers;
namespace TeltaTro.MelsaNex.Controllers
{
    using TeltaTro.MelsaNex.Dialogs;
    using TeltaTro.MelsaNex.Interop;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;

    public class GridlineController : Interfaces.IGridlineController
    {
        private static GridlineController _instance;

        /// <summary>
        /// Doubling a quote keeps it inside the MapBasic string literal, so a"b is written as
        /// "a""b". Null stays null, and string.Format then writes an empty literal "".
        /// </summary>
        private static string EscapeUnits(string units) => 
            units?.Replace("\"", "\"\"");

        /// <summary>
        /// Trace for winId 3, empty coordSys, spacings 1.5 and 2 with units mi: create gridline
        /// into Window 3  spacing auto  Horizontal 1.5 Units "mi" Vertical 2 Units "mi". G10 limits
        /// each spacing to ten significant digits.
        /// </summary>
        public virtual void CreateAutoSpacedGridline(int winId, string coordSys, double horizontalSpacing, double verticalSpacing, string horizontalSpacingUnits, string verticalSpacingUnits)
        {
            StringBuilder builder = new StringBuilder();
            string createClause = "create gridline ";
            string intoWindowFormat = " into Window {0} ";
            string spacingAutoClause = " spacing auto ";
            string horizontalFormat = " Horizontal {0:G10} Units \"{1}\"";
            string verticalFormat = " Vertical {0:G10} Units \"{1}\"";
            builder.Append(createClause);
            // Any negative winId leaves out the into Window clause.
            if (winId > -1)
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, intoWindowFormat, new object[] { winId }));
            }
            // coordSys is appended verbatim, so it must already be a complete clause, and blank or
            // whitespace-only text adds nothing. The neighbouring clauses carry their own spaces,
            // so none are added here.
            if (!string.IsNullOrWhiteSpace(coordSys))
            {
                builder.Append(coordSys);
            }
            builder.Append(spacingAutoClause);
            builder.Append(string.Format(CultureInfo.InvariantCulture, horizontalFormat, new object[] { horizontalSpacing, EscapeUnits(horizontalSpacingUnits) }));
            builder.Append(string.Format(CultureInfo.InvariantCulture, verticalFormat, new object[] { verticalSpacing, EscapeUnits(verticalSpacingUnits) }));
            InteropUtility.RunMapBasicCommand(builder.ToString(), true, false);
        }

        /// <summary>
        /// Units appear only inside Min clauses. For example, horizontal 10 with min 0.5 km and
        /// vertical 20 with min 0 gives spacing  Horizontal 10  Min 0.5 Units "km"  Vertical 20.
        /// Min values use plain invariant formatting rather than G10.
        /// </summary>
        public virtual void CreateGridline(int winId, double horizontalSpacing, double verticalSpacing, double horizontalMinSpacing, string horizontalMinSpacingUnits, double verticalMinSpacing, string verticalMinSpacingUnits, string coordSys)
        {
            StringBuilder builder = new StringBuilder();
            string createClause = "create gridline ";
            string intoWindowFormat = " into Window {0} ";
            string spacingClause = " spacing ";
            string horizontalFormat = " Horizontal {0:G10} ";
            string verticalFormat = " Vertical {0:G10} ";
            string minUnitsFormat = " Min {0} Units \"{1}\" ";
            builder.Append(createClause);
            if (winId > -1)
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, intoWindowFormat, new object[] { winId }));
            }
            if (!string.IsNullOrWhiteSpace(coordSys))
            {
                builder.Append(coordSys);
            }
            builder.Append(spacingClause);
            builder.Append(string.Format(CultureInfo.InvariantCulture, horizontalFormat, new object[] { horizontalSpacing }));
            // A minimum of zero or less drops the whole Min clause, and its units argument is then
            // ignored.
            if (horizontalMinSpacing > 0.0)
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, minUnitsFormat, new object[] { horizontalMinSpacing, EscapeUnits(horizontalMinSpacingUnits) }));
            }
            builder.Append(string.Format(CultureInfo.InvariantCulture, verticalFormat, new object[] { verticalSpacing }));
            if (verticalMinSpacing > 0.0)
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, minUnitsFormat, new object[] { verticalMinSpacing, EscapeUnits(verticalMinSpacingUnits) }));
            }
            InteropUtility.RunMapBasicCommand(builder.ToString(), true, false);
        }

        /// <summary>
        /// Passes this controller to a GridlineProperties window owned by the application's main
        /// window, and blocks until the user closes it.
        /// </summary>
        public virtual void OpenNewGridlineDialog()
        {
            Window window = new GridlineProperties(this) {
                Owner = System.Windows.Application.Current.MainWindow
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Only 0 and 1 select a help topic; any other value opens nothing.
        /// </summary>
        public virtual void OpenGridlineDialogHelp(int helpArticle)
        {
            if (helpArticle == 0)
            {
                InteropUtility.OpenHelpContext(0x27c0);
            }
            else if (helpArticle == 1)
            {
                InteropUtility.OpenHelpContext(0x27c1);
            }
        }

        /// <summary>
        /// Returns false only when layerId is -1 and no usable grid layer is found among the
        /// selected layers; otherwise it runs the statement and returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UpdateGridline(int winId, int layerId, double horizontalSpacing, double verticalSpacing, double horizontalMinSpacing, string horizontalMinSpacingUnits, double verticalMinSpacing, string verticalMinSpacingUnits, [MarshalAs(UnmanagedType.U1)] bool useAutoSpacing)
        {
            // Selected layers are checked in order, and the first one of LayerType.Grid whose
            // LayerId is not -1 is used. A grid layer reporting -1 is passed over and the loop
            // continues.
            if (layerId == -1)
            {
                LcController lcController = DialogControllers.LcController;
                List<ItemId> selectedLayers = new List<ItemId>();
                lcController.GetSelectedLayers(selectedLayers);
                if (selectedLayers.Count > 0)
                {
                    for (int i = 0; i < selectedLayers.Count; i++)
                    {
                        if (lcController.GetLayerDefinition(selectedLayers[i]).Type == LayerType.Grid)
                        {
                            layerId = selectedLayers[i].LayerId;
                            if (layerId != -1)
                            {
                                break;
                            }
                        }
                    }
                }
                if (layerId == -1)
                {
                    return false;
                }
            }
            StringBuilder builder = new StringBuilder();
            string setMapFormat = "Set Map {0} Layer {1} gridline spacing ";
            string horizontalFormat = " Horizontal {0:G10} ";
            string verticalFormat = " Vertical {0:G10} ";
            string autoClause = " auto ";
            string minFormat = " Min {0}";
            string unitsFormat = " Units \"{0}\" ";
            // With winId 5 and layer 2 the statement starts Set Map Window 5 Layer 2 gridline
            // spacing. A negative winId targets window frontwindow() instead.
            if (winId > -1)
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, setMapFormat, new object[] { "Window " + winId.ToString(CultureInfo.InvariantCulture), layerId }));
            }
            else
            {
                builder.Append(string.Format(CultureInfo.InvariantCulture, setMapFormat, new object[] { "window frontwindow()", layerId }));
            }
            // Auto spacing ignores both Min values but still uses their unit names, each as a
            // plain Units clause after its spacing, for example auto  Horizontal 1  Units "mi"
            // Vertical 1  Units "mi".
            if (useAutoSpacing)
            {
                builder.Append(autoClause);
                builder.Append(string.Format(CultureInfo.InvariantCulture, horizontalFormat, new object[] { horizontalSpacing }));
                builder.Append(string.Format(CultureInfo.InvariantCulture, unitsFormat, new object[] { EscapeUnits(horizontalMinSpacingUnits) }));
                builder.Append(string.Format(CultureInfo.InvariantCulture, verticalFormat, new object[] { verticalSpacing }));
                builder.Append(string.Format(CultureInfo.InvariantCulture, unitsFormat, new object[] { EscapeUnits(verticalMinSpacingUnits) }));
            }
            else
            {
                // Fixed spacing adds Min and Units only for a positive minimum, so an axis without
                // one gets no units at all.
                builder.Append(string.Format(CultureInfo.InvariantCulture, horizontalFormat, new object[] { horizontalSpacing }));
                if (horizontalMinSpacing > 0.0)
                {
                    builder.Append(string.Format(CultureInfo.InvariantCulture, minFormat, new object[] { horizontalMinSpacing }));
                    builder.Append(string.Format(CultureInfo.InvariantCulture, unitsFormat, new object[] { EscapeUnits(horizontalMinSpacingUnits) }));
                }
                builder.Append(string.Format(CultureInfo.InvariantCulture, verticalFormat, new object[] { verticalSpacing }));
                if (verticalMinSpacing > 0.0)
                {
                    builder.Append(string.Format(CultureInfo.InvariantCulture, minFormat, new object[] { verticalMinSpacing }));
                    builder.Append(string.Format(CultureInfo.InvariantCulture, unitsFormat, new object[] { EscapeUnits(verticalMinSpacingUnits) }));
                }
            }
            InteropUtility.RunMapBasicCommand(builder.ToString(), true, false);
            return true;
        }

        /// <summary>
        /// Created on first read; later reads return the same object.
        /// </summary>
        public static GridlineController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GridlineController();
                }
                return _instance;
            }
        }
    }
}
