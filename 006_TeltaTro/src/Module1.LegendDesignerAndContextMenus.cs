/*
 * Passes calls from the native host to managed legend designer controllers, which are looked up by
 * window ID. It also converts legend numbers, reads application settings, reports errors, maps
 * window style and type codes to docking states, and sends context menu and dialog requests to the
 * application object. Every controller wrapper calls LegendDesignerController.GetController first.
 * When no controller is registered, the wrapper does nothing or returns a fixed fallback such as
 * 0, -1, -2, false or NONE. Creating legends for a layout follows a set order: build a provider,
 * register a new controller under the window ID, then add the legends. If adding fails, the
 * designer is closed again. Application-object calls are skipped whenever MIApplication is null.
 */
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.EvdeVo;
using TeltaTro.MelsaNex.Interop;
using System;
using System.Configuration;
using System.Configuration.Internal;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class Module1
{
        //MFC Manager methods
        /// <summary>
        /// The API to arrange layout in legend designer.
        /// </summary>
        /// <param name="win">(I) The legend window ID to which the API applies.</param>
        /// <param name="orientation">The default orientation setting.</param>
        internal static void LegendDesignerArrangeLayout(long win, int orientation)
        {
            // GetController returns null when no controller is registered for this window ID, and
            // the layout request is then dropped without any error.
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.ArrangeLegendWindowLayout(orientation);
            }
        }

        /// <summary>
        /// This gets the legend designer layout that was set on it.
        /// </summary>
        /// <param name="win">(I) The window ID to which you want to get the layout</param>
        /// <returns>int - The layout value for the window, or -2 if the legend designer controller is null.</returns>
        internal static int GetLegendDesignerLayout(System.Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return -2;
            }
            // The layout value is passed through from the controller unchanged and is not
            // range-checked here.
            return controller.GetLayout();
        }

        /// <summary>
        /// The API to change amount of Legend Columns, set their number.
        /// </summary>
        /// <param name="win">The window id to operate with</param>
        /// <param name="frameID">Frame ID</param>
        /// <param name="columnsNumber">Number of LegendColumns</param>
        internal static Int16 SetLegendDesignerFrameColumnsNum(System.Int64 win, int frameID, int columnsNumber)
        {
            // The missing-controller result is 0, which is also a value the controller's Int16
            // result can take, so the return value alone does not show whether a controller was
            // found.
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.SetFrameColumnsNumber(frameID, columnsNumber);
        }

        /// <summary>
        /// Forwards a frame height change for frameID; returns 0 when the window has no controller,
        /// otherwise the controller's own result.
        /// </summary>
        internal static Int16 SetLegendDesignerFrameHeight(System.Int64 win, int frameID,
            double height)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.SetFrameHeight(frameID, height);
        }

        /// <summary>
        /// Forwards the requested LegendOrder for one frame; returns 0 without a controller.
        /// </summary>
        internal static Int16 SetLegendDesignerFrameOrder(Int64 win, int frameID, LegendOrder orderType)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.SetFrameOrder(frameID, orderType);
        }

        /// <summary>
        /// RowID and DisplayIndex are passed to the controller as given and are not validated in
        /// this wrapper.
        /// </summary>
        internal static Int16 SetLegendDesignerFrameRowDisplayIndex(Int64 win, int frameID,
                                                   int RowID, int DisplayIndex)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.SetFrameRowDisplayIndex(frameID, RowID, DisplayIndex);
        }

        internal static Int16 LegendDesignerCanRemoveAllGuideLines(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }

            // Reduces any nonzero controller result to 1, so a result of 5 becomes 1 and the
            // native caller always gets a strict 0/1 flag.
            return ((controller.CanRemoveAllGuideLines() == 0) ? (short)(0) :
                                                                        (short)(1));
        }

        internal static Int16 LegendDesignerCanRemoveFrames(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            // Same 0/1 reduction as the guideline check: 0 stays 0 and any other value becomes 1.
            return ((controller.CanRemoveFrames() == 0) ?
                        (short)(0) : (short)(1));
        }

        /// <summary>
        /// Unlike the Can* wrappers, this returns the controller's Int16 result as-is, without
        /// reducing it to 0/1.
        /// </summary>
        internal static Int16 SelectLegendDeisgnerTitleFrame(Int64 win, int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.SelectTitleFrame(frameID);
        }

        internal static Int16 LegendDesignerCanEditProperties(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            // Any nonzero controller answer is reported as 1, and zero as 0.
            return ((controller.CanEditProperties() == 0) ? (short)(0) :
                                                            (short)(1));
        }

        internal static Int16 LegendDesignerCanModifyTheme(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            // Returns a strict 0/1 flag; 0 is also returned when the window has no controller.
            return ((controller.CanModifyTheme() == 0) ? (short)(0) :
                                                                (short)(1));
        }

        /// <summary>
        /// Void wrapper: with no controller registered the add request is ignored and the caller
        /// gets no indication.
        /// </summary>
        internal static void LegendDesignerControlAddFrames(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.AddFrames();
            }
        }

        /// <summary>
        /// Calls AddTitleFrame (singular); the next wrapper calls AddTitleFrames.
        /// </summary>
        internal static void LegendDesignerControlAddTextFrame(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.AddTitleFrame();
            }
        }

        /// <summary>
        /// Calls the plural AddTitleFrames; it does nothing when the window has no controller.
        /// </summary>
        internal static void LegendDesignerControlAddTextFrames(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.AddTitleFrames();
            }
        }

        /// <summary>
        /// The U1 return attribute marshals the bool as a single byte for the native caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsMapLayerInLegendDesigner(Int64 win, System.UInt64 hMapLayer)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return false;
            }
            return controller.IsMapLayerInLegend(hMapLayer);
        }

        /// <summary>
        /// Returns -1 when no controller is registered; otherwise the frame ID comes from the
        /// controller for the given map layer handle.
        /// </summary>
        internal static int GetLegendDesignerFrameId(Int64 win, System.UInt64 hMapLayer)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return -1;
            }
            return controller.GetLegendFrameId(hMapLayer);
        }

        /// <summary>
        /// Returns 0 when there is no controller; otherwise the spec value comes straight from the
        /// controller.
        /// </summary>
        internal static System.UInt64 GetLegendDesignerDefFrameSpec(Int64 win)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return 0;
            }
            return controller.GetDefFrameSpec();
        }

        /// <summary>
        /// The LegendSpec pointer is handed to the controller as-is; this wrapper does not
        /// dereference it or check it for null.
        /// </summary>
        unsafe internal static void SetLegendDesignerLgndSpec(Int64 win, LegendSpec* pLgndSpec)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.SetLgndSpec(pLgndSpec);
            }
        }

        /// <summary>
        /// bInvalidateRowDisplay is marshalled as a one-byte bool and forwarded along with frameID.
        /// </summary>
        internal static void LegendDesignerInvalidateLegend(Int64 win, int frameID,
                                            [MarshalAs(UnmanagedType.U1)] bool bInvalidateRowDisplay)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.InvalidateLegend(frameID, bInvalidateRowDisplay);
            }
        }

        internal static void LegendDesignerInvalidateTextFrame(Int64 win, int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.InvalidateTextFrame(frameID);
            }
        }

        /// <summary>
        /// The controller is held through the ILegendDesignerController interface. A nonzero
        /// hParentVL is converted to UIntPtr and selects the overload that refreshes against that
        /// parent, while 0 selects the parameterless overload. The result is 1 for true and 0 for
        /// false or a missing controller.
        /// </summary>
        unsafe internal static Int16 LegendDesignerRefreshStyles(Int64 win, UInt64 hParentVL)
        {
            ILegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                if (hParentVL != 0)
                {
                    return ((controller.RefreshStyles((UIntPtr)hParentVL)) ? (short)(1) : (short)(0));
                }
                return ((controller.RefreshStyles()) ? (short)(1) : (short)(0));
            }
            return 0;
        }

        /// <summary>
        /// The width and height pointers go directly to the controller, which fills them. The
        /// method returns 1 on success and 0 on failure or when there is no controller.
        /// </summary>
        internal unsafe static Int16 LegendDesignerGetVisibleSize(Int64 win, int* plWidth, int* plHeight)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                return ((controller.GetVisibleSize(plWidth, plHeight)) ? (short)(1) : (short)(0));
            }
            return 0;
        }

        /// <summary>
        /// Passes the guideline colour as a uint unchanged; nothing happens when no controller is
        /// registered.
        /// </summary>
        internal static void SetLegendDesignerGuidelines(System.Int64 win, uint color)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.SetGuidelines(color);
            }
        }

        /// <summary>
        /// Both flags are one-byte marshalled bools and are forwarded together with the grid colour
        /// in a single call.
        /// </summary>
        internal static void SetLegendDesignerGrid(Int64 win, uint color,
                                [MarshalAs(UnmanagedType.U1)] bool showGrid,
                                [MarshalAs(UnmanagedType.U1)] bool snapToGrid)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.SetGrid(color, showGrid, snapToGrid);
            }
        }

        /// <summary>
        /// Returns false both when no controller exists and when the controller rejects the change.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool SetLegendDesignerFrameShowCount(Int64 win, int frameID, [MarshalAs(UnmanagedType.U1)]
        bool bShowCount)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return false;
            }
            return controller.SetShowRecordCount(frameID, bShowCount);
        }

        /// <summary>
        /// -1 is the no-controller sentinel for this and the two following minimum-size getters.
        /// </summary>
        internal static double GetLegendDesignerFrameMinLineLength(Int64 win, int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return -1;
            }
            return controller.GetFrameMinLineLength(frameID);
        }

        /// <summary>
        /// Returns -1 without a controller; otherwise the controller's minimum swatch height for
        /// the frame.
        /// </summary>
        internal static double GetLegendDesignerFrameMinSwatchHeight(Int64 win, int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return -1;
            }
            return controller.GetFrameMinSwatchHeight(frameID);
        }

        /// <summary>
        /// Returns -1 without a controller; otherwise the controller's minimum swatch width for the
        /// frame.
        /// </summary>
        internal static double GetLegendDesignerFrameMinSwatchWidth(Int64 win, int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller == null)
            {
                return -1;
            }
            return controller.GetFrameMinSwatchWidth(frameID);
        }

        /// <summary>
        /// Without a controller the answer falls back to FontAutoSizeSetting.NONE.
        /// </summary>
        internal static FontAutoSizeSetting GetLegendDesignerFrameAutoFontSizeFlag(Int64 win,
                                                                                        int frameID)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                return controller.GetFrameAutoSizeSetting(frameID);
            }
            return FontAutoSizeSetting.NONE;
        }

        /// <summary>
        /// The layout is notified only when a controller exists at the start. Legends are removed
        /// first. The controller is then looked up again so its map window ID can be reported to
        /// the layout, and 0 is reported if that second lookup finds nothing. If there is no
        /// controller at all, no notification is sent.
        /// </summary>
        unsafe internal static void LegendDesignerRemoveLayoutLegends(Int64 win, Int64 winLayout)
        {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                controller.RemoveAllLegends();
                LegendDesignerController oLegendController = LegendDesignerController.GetController((long)win);
                if (oLegendController != null)
                {
                    LayoutNotifyLegendsRemoved(winLayout, (long)oLegendController.GetLegendMapWindow());
                    return;
                }
                LayoutNotifyLegendsRemoved(winLayout, (long)0);
            }
        }

        /// <summary>
        /// Both window IDs must be nonzero, otherwise 0 is returned. The map window ID comes from
        /// the controller when one exists and is 0 otherwise. Only a layout result of exactly 1
        /// counts as success; any other value becomes 0.
        /// </summary>
        unsafe internal static short LayoutAddLegends(Int64 winLegendDesigner, double x, double y, Int64 intoWindow)
        {
            short ret = 0;

            if ((winLegendDesigner != 0) && (intoWindow != 0))
            {
                LegendDesignerController controller = LegendDesignerController.GetController(winLegendDesigner);
                if (controller != null)
                {
                    ret = ((LayoutControlAddLegends(winLegendDesigner, x, y, (long)controller.GetLegendMapWindow(), intoWindow)) == 1) ? (short)(1) : (short)(0);
                }
                else
                {
                    ret = ((LayoutControlAddLegends(winLegendDesigner, x, y, (long)0, intoWindow)) == 1) ? (short)(1) : (short)(0);
                }
            }
            return ret;
        }

        /// <summary>
        /// Both IDs must be nonzero. If the provider constructor throws, 0 is returned before any
        /// controller is registered.
        /// </summary>
        internal static short LayoutCreateLegends(Int64 win, double x, double y, double hres,
                                                           double vres, Int64 intoWindow)
        {
            short ret = 0;

            if ((win != 0) && (intoWindow != 0))
            {
                MapLegendProvider provider = null;
                try
                {
                    provider = new MapLegendProvider(win, hres, vres);
                }
                catch (Exception)
                {
                    return 0;
                }
                if (provider != null)
                {
                    LegendDesignerController controller = new LegendDesignerController(win, provider);
                    if (controller != null)
                    {
                        // The controller must be registered before LayoutAddLegends runs, because
                        // that method looks it up by the same window ID to get the map window.
                        LegendDesignerController.RegisterWindow(win, controller);
                        if (LayoutAddLegends(win, x, y, intoWindow) == 1)
                        {
                            ret = 1;
                        }
                        else
                        {
                            ret = 0;
                            // On failure the freshly registered designer is closed, so the window
                            // ID is not left with a controller whose legends never reached the
                            // layout.
                            LegendDesignerControlClose(win);
                        }
                    }
                }
            }
            return ret;
        }

        internal static void UnloadRasterLegendSchema()
        {
            // Forwards to LegendXMLParser.UnloadSchema; nothing else is released here.
            LegendXMLParser.UnloadSchema();
        }

        unsafe internal static Int16 SetLegendDesignerError(Int16 error, char* pLayerName, uint uiMaxRows)
        {
            // The message text is looked up by resource ID. If no text comes back, nothing is
            // reported and the method still returns 4.
            string msg = InteropUtility.GetResString(error);

            if (msg != null)
            {
                string sLayerName = null;
                // This code uses a message with two placeholders, filled with the layer name and
                // uiMaxRows. It is reported under severity 1 with a different message ID, and the
                // method returns 1 instead of 4.
                if (error == 1469)
                {
                    // new string(char*) reads the layer name up to its terminating null character.
                    string strCompleteMessage = string.Format(msg, new string(pLayerName), uiMaxRows);
                    InteropUtility.SetMIMBError(1, 1886, strCompleteMessage, null);
                    return 1; //Warning id
                }
                else if (error == 1470 ||
                    error == 1881 ||
                    error == 1884 ||
                    error == 1885)
                {
                    // For these codes only the layer name is formatted into the message. Any other
                    // code leaves sLayerName null, and SetMIMBError is called with a null message.
                    sLayerName = string.Format(msg, new string(pLayerName));
                }
                InteropUtility.SetMIMBError(4, 1471, sLayerName, null);
            }
            return 4;
        }

        /// <summary>
        /// This API formats a number for display in legend manager.
        /// </summary>
        /// <param name="value">A value as string</param>
        /// <param name="pBuffer">The formatted number.</param>
        /// <param name="buflen">The max length.</param>
        /// <returns>True on success</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static bool FormatLegendNumber(String value, char* pBuffer, int buflen)
        {
            bool ret = false;
            // A null buffer or non-positive length returns false without parsing anything.
            if (pBuffer != null && buflen > 0)
            {
                try
                {
                    // The invariant culture makes "1234.5" parse the same way under any user
                    // locale. A null string converts to 0. Text that does not parse throws and is
                    // caught below, producing false.
                    double d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    // Exceptions from the formatting step are caught by the same handler, so any
                    // failure here returns false.
                    FormatScaleForDisplay(pBuffer, buflen, d);
                    ret = true;
                }
                catch (Exception)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds a value based on a round-by value.
        /// </summary>
        /// <param name="value">The value to round</param>
        /// <param name="pBuffer">The rounded value in a string format.</param>
        /// <param name="buflen">The buffer size.</param>
        /// <param name="dRoundBy">0.1, 0.01, 0.001</param>
        /// <returns>True on success.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static bool RoundLegendValue(String value, char* pBuffer, int buflen, double dRoundBy)
        {
            bool ret = false;
            // A negative dRoundBy is rejected, but zero passes this check and goes to mi_round. A
            // null value is also rejected before parsing.
            if (value != null && pBuffer != null && buflen > 0 && !(dRoundBy < 0))
            {
                try
                {
                    double d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    d = mi_round(d, dRoundBy);
                    // Input is parsed with the invariant culture but written with the current
                    // culture. For example, if mi_round turns "3.14159" with 0.01 into 3.14, it is
                    // written as "3,14" under a culture that uses a comma decimal separator.
                    InteropUtility.StringToChar(Convert.ToString(d, System.Globalization.CultureInfo.CurrentCulture), pBuffer, (ulong)buflen);
                    ret = true;
                }
                catch (Exception)
                {
                    ret = false;
                }
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool GetLegendDefaultRounding()
        {
            bool ret = true;
            bool st = true;
            // Defaults to true. Only a setting that parses as false turns rounding off.
            // Boolean.TryParse ignores case, so "False" disables rounding, while a missing key or
            // a value like "no" fails to parse and keeps it on.
            if (Boolean.TryParse(ConfigurationManager.AppSettings["LegendDefaultRounding"], out st) && st == false)
            {
                ret = false;
            }
            return ret;
        }

        unsafe internal static Int16 AllocateStyleDefs(UInt64 size, UInt64* pHandle, STYLEDEF** ppMem)
        {
            // Thin forward to falloc2; the typed STYLEDEF pointer is cast to void** and the
            // allocator's Int16 status is returned unchanged.
            return falloc2(size, pHandle, (void**)ppMem);
        }

        /// <summary>
        /// This function returns the ILegendDesignerView object for the legend designer window.
        /// </summary>
        /// <param name="win">The window id</param>
        /// <returns>ILegendDesignerView, use this in place of win in the managed code of the Legend Manager dialog.</returns>
        internal static ILegendDesignerView GetLegendDesignerView(Int64 win)
        {
            // Returns null when the window has no controller, so callers must check before using
            // the view.
            ILegendDesignerView pView = null;
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            if (controller != null)
            {
                pView = controller.GetLegendDesignerView();
            }
            return pView;
        }

        /// <summary>
        /// This API ends tiling if there are any ongoing transactions, it should be called after partial
        /// rendering.
        /// </summary>
        /// <param name="visual">This is the Visual that Content needs to be cleared. The Visual passed here
        /// needs to be the same object passed in the BeginTiling call.</param>
        internal static void LegendDesignerEndTiling(System.Windows.Media.Visual visual)
        {
            try
            {
                // Exceptions from EndTiling are not passed back to the native caller; the
                // exception message is reported as a severity 4 error instead.
                LegendDesignerMedia.EndTiling(visual);
            }
            catch (Exception ex)
            {
                InteropUtility.SetMIMBError(4, 1471, ex.Message, null);
            }
        }

        internal static void NotifyLiApiSubscriptionPlanChange()
        {
            // Pure forward; the subscription change is handled by LiApiAccountController.
            LiApiAccountController.NotifySubscriptionPlanChange();
        }

        unsafe internal static void GetSubscriptionPlan(char* pSzSubsPlan, UInt64 len)
        {
            // The plan string is copied only when both the buffer and the stored plan are
            // non-null; otherwise the caller's buffer is left untouched. len is passed to the copy
            // as the buffer length.
            if (pSzSubsPlan != null && TeltaTro.Constants.ConstantsC.SubscriptionPlan != null)
            {
                InteropUtility.StringToChar(TeltaTro.Constants.ConstantsC.SubscriptionPlan, pSzSubsPlan, len);
            }
        }

        internal static void SetIsRemainOffline([MarshalAs(UnmanagedType.U1)] bool bRemainOffline)
        {
            // The flag can only move from false to the given value. Once RemainOffline is true,
            // calling this with false leaves it true.
            if (TeltaTro.MelsaNex.RensaVio.CommerceCloudUserInfo.RemainOffline == false)
            {
                TeltaTro.MelsaNex.RensaVio.CommerceCloudUserInfo.RemainOffline = bRemainOffline;
            }
        }

        unsafe internal static void OgcClearCache(char* tokenUrl)
        {
            // new string(char*) reads up to the null terminator. An empty string skips clearing,
            // so only a non-empty token URL clears cached credentials.
            string strTokenUrl = new string(tokenUrl);
            if (string.IsNullOrEmpty(strTokenUrl) == false)
            {
                TeltaTro.MelsaNex.RensaVio.Ogc.OgcApiTokenAuthenticationHandler.ClearCachedCredentials(new Uri(strTokenUrl));
            }
        }

        unsafe internal static MIProductForcedLicensingMode IsProductSubscriptionConfigured()
        {
            // The result stays notcached when there are no app settings or when the Subscription
            // key is absent.
            var cfm = MIProductForcedLicensingMode.notcached;
            try
            {
                var config = System.Configuration.ConfigurationManager.AppSettings;

                if (config != null && config.Count > 0)
                {
                    string strSubscription = config["Subscription"];
                    if (null != strSubscription)
                    {
                        // Add product subscription status configuration in the application config file as below: 
                        // Use the key as "Subscription"
                        // Product subscription is forced on when you set the key value to 'On'
                        // Product subscription is forced off when you set the key value to 'Off'.
                        if (strSubscription.Equals("On", StringComparison.InvariantCultureIgnoreCase))
                        {
                            cfm = MIProductForcedLicensingMode.forceon;
                        }
                        else if (strSubscription.Equals("Off", StringComparison.InvariantCultureIgnoreCase))
                        {
                            cfm = MIProductForcedLicensingMode.forceoff;
                        }
                        else
                        {
                            // Any value other than On or Off is also treated as forced on.
                            cfm = MIProductForcedLicensingMode.forceon;
                            fixed (char* pwSubscription = new char[strSubscription.Length + 1])
                            {
                                InteropUtility.StringToWChar(strSubscription, pwSubscription, strSubscription.Length + 1);
                            }
                        }
                    }
                }
            }
            catch (ConfigurationErrorsException cex)
            {
                // A configuration error is reported as severity 4 with the exception message, and
                // the mode reached so far is returned, normally still notcached.
                InteropUtility.SetMIMBError(4, 1819, cex.Message, null);
            }
            return cfm;
        }

        #region Workspace Support

        internal static void UpdateWorkspacePromptPreference([MarshalAs(UnmanagedType.U1)] bool bPrompt,
                                                   eWorkspacePromptOption promptOption)
        {
            // Both managed preference fields are written first. The prompt flag is then pushed to
            // the native side, and the change event is raised last, so listeners read the updated
            // values.
            TeltaTro.MelsaNex.Preferences.ProPrefs.SessionPreferences.WorkspacePreferences.SaveWorkspaceInteractive = bPrompt;
            TeltaTro.MelsaNex.Preferences.ProPrefs.SessionPreferences.WorkspacePreferences.SaveWorkspaceInteractiveOption = (int)promptOption;
            SetPromptForSaveWorkspace(bPrompt);
            RaiseManagedSessionPreferenceChanged(eManagedPreferenceType.WorkspaceOptions);
        }

        unsafe internal static Int16 GetManagedSessionPreference(Int32 segment, Int32 attributeCode, ALLTYPE* patRet)
        {
            Int16 ret = 0;
            try
            {
                // The preference is looked up by segment and attribute code. A null result returns
                // 0 and leaves patRet unchanged.
                object pref = TeltaTro.MelsaNex.Preferences.PreferenceController.GetPreferenceController().GetSessionPreference(segment, attributeCode);
                if (pref == null)
                {
                    return 0;
                }
                // Returns 1 only when the managed value converts into the ALLTYPE structure, and 0
                // otherwise.
                ret = ((InteropUtility.ConvertManagedTypeToAllType(patRet, pref)) ? (short)(1) : (short)(0));
            }
            catch (Exception ex)
            {
                // Any exception is only printed through Debug.Print, which produces output only in
                // debug builds, and ret remains 0.
                Debug.Print(ex.Message);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean GetWorkspacePreferenceSaveLocal()
        {
            // Reads the workspace preference directly; there is no fallback or caching here.
            return (TeltaTro.MelsaNex.Preferences.ProPrefs.SessionPreferences.WorkspacePreferences.SaveLocalIfMappedDrivePath);
        }
        #endregion //Workspace Support

        #region MapBasic Support
        unsafe internal static void MapBasicControlSetFont(Int64 win, XFONT* pXfont)
        {
            // The font pointer goes to the controller registered for this window; with no
            // controller the call is skipped.
            MapBasicController controller = MapBasicController.GetController(win);
            if (controller != null)
            {
                controller.SetFont(pXfont);
            }
        }

        /// <summary>
        /// Unregisters all MapBasicControllers - invoked from MFC before TeltaTroApplication unloads
        /// </summary>
        internal static void UnregisterAllMapBasicControllers()
        {
            MapBasicController.UnregisterAll();
        }

        /// <summary>
        /// MapBasic window closed, dispose of any affiliated resources
        /// </summary>
        internal static void OnMapBasicWindowClose(Int64 win)
        {
            MapBasicController.UnregisterWindow(win);
        }

        /// <summary>
        /// This function converts device pixel to WPF pixel.
        /// </summary>
        /// <param name="lDevicePixels">The device pixels to convert.</param>
        /// <param name="lDeviceRes">The device res.</param>
        /// <returns>The WPF pixel will be returned.</returns>
        internal static double DeviceToWPFPixels(int lDevicePixels, int lDeviceRes)
        {
            double wpf_res = 0.0;
            if (lDeviceRes > 0)
            {
                // Scales device pixels to 96-per-inch units. For example, 192 pixels at 192 DPI
                // gives 1 inch, which is 96.0, and 150 pixels at 300 DPI gives 48.0. A
                // non-positive resolution returns 0 and avoids dividing by zero.
                wpf_res = (((double)lDevicePixels / (double)lDeviceRes)) * 96.0;
            }
            return wpf_res;
        }

        /// <summary>
        /// This function InitPdfLibrary.
        /// </summary>
        /// <returns>True if success</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool InitPDFLibrary()
        {
            return TeltaTro.MelsaNex.Base.AmyuniWrapper.InitPdfLibrary();
        }

        /// <summary>
        /// This function Terminate PDf Library.
        /// </summary>
        internal static void TermPDFLibrary()
        {
            TeltaTro.MelsaNex.Base.AmyuniWrapper.TermPdfLibrary();
        }

        /// <summary>
        /// Translates MiValueService or Core window style/type to WPF
        /// DockingWindowState.
        /// </summary>
        /// <param name="winType">MiValueService window type.</param>
        /// <param name="winStyle">MiValueService window style.</param>
        /// <param name="rectFoating">new window floating rectangle.</param>
        /// <returns>DockingWindowState</returns>
        internal static TeltaTro.MelsaNex.DockingWindowState GetDockingWindowState(int winType, int winStyle,
            ref System.Windows.Rect rectFoating)
        {
            // Any style code not handled below, and a new window whose preference is missing or
            // invalid, ends up as Document.
            TeltaTro.MelsaNex.DockingWindowState dws = TeltaTro.MelsaNex.DockingWindowState.Document;
            switch (winStyle)
            {
                case 0: //WIN_STYLE_NEW
                    // The per-type preference is read only for new windows while no workspace is
                    // being opened; during a workspace open the state stays Document.
                    if (bDoingWorkspaceOpen == 0)
                    {
                        dws = TeltaTro.MelsaNex.DockingWindowState.Document;
                        string defaultPref = "";
                        // Only window types 1, 33, 2 and 36 have a preference. For other types
                        // defaultPref stays empty, so Split returns one blank entry and nothing
                        // changes.
                        switch (winType)
                        {
                            case 1:
                                defaultPref = TeltaTro.MelsaNex.Preferences.ProPrefs.MapWindow.NewWindowState;
                                break;
                            case 33:
                                defaultPref = TeltaTro.MelsaNex.Preferences.ProPrefs.BrowserWindow.NewWindowState;
                                break;
                            case 2:
                                defaultPref = TeltaTro.MelsaNex.Preferences.ProPrefs.RedistricterWindow.NewWindowState;
                                break;
                            case 36:
                                defaultPref = TeltaTro.MelsaNex.Preferences.ProPrefs.LayoutWindow.NewWindowState;
                                break;
                        }
                        //Check if the window type has a preference set
                        try
                        {
                            // The preference has the form "State;Rect". For example,
                            // "Floating;10,20,300,200" sets Floating and changes rectFoating to x
                            // 10, y 20, width 300, height 200. If the state parses but the
                            // rectangle does not, the parsed state is kept and rectFoating is left
                            // as passed in.
                            var split = defaultPref.Split(new char[] { ';' });
                            if (split != null)
                            {
                                if (split.Length > 0 && !String.IsNullOrWhiteSpace(split[0]))
                                {
                                    dws = (TeltaTro.MelsaNex.DockingWindowState)(Enum.Parse(typeof(TeltaTro.MelsaNex.DockingWindowState), split[0]));
                                }
                                if (split.Length > 1 && !String.IsNullOrWhiteSpace(split[1]))
                                {
                                    System.Windows.Rect rectPrefFloat = System.Windows.Rect.Parse(split[1]);
                                    rectFoating = rectPrefFloat;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //eg. value specified isn't properly formated
                        }
                    }
                    break;
                case 1: //WIN_STYLE_CHILD
                    // Styles 1 to 7 map directly to a fixed docking state, and rectFoating is not
                    // touched for them.
                    dws = TeltaTro.MelsaNex.DockingWindowState.ChildWindow;
                    break;
                case 2: //WIN_STYLE_EMBEDDED
                    dws = TeltaTro.MelsaNex.DockingWindowState.FloatingChildWindow;
                    break;
                case 3: //WIN_STYLE_DOCKED_BOTTOM_NORECALC
                    dws = TeltaTro.MelsaNex.DockingWindowState.DockedBottomAutoHide;
                    break;
                case 4: //WIN_STYLE_DOCKED_TOP_NORECALC
                    dws = TeltaTro.MelsaNex.DockingWindowState.DockedTopAutoHide;
                    break;
                case 5: //WIN_STYLE_DOCKED_RIGHT_NORECALC
                    dws = TeltaTro.MelsaNex.DockingWindowState.DockedRightAutoHide;
                    break;
                case 6: //WIN_STYLE_DOCKED_LEFT_NORECALC
                    dws = TeltaTro.MelsaNex.DockingWindowState.DockedLeftAutoHide;
                    break;
                case 7: //WIN_STYLE_FLOATING_NORECALC
                    dws = TeltaTro.MelsaNex.DockingWindowState.Floating;
                    break;
            }
            return dws;
        }

        internal static void SetContextMenu(System.Windows.Controls.UserControl control, Int32 Menuid)
        {
            // Nothing is assigned when the control is null or no application object exists, so any
            // existing ContextMenu is kept.
            if (control != null && TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                control.ContextMenu = TeltaTro.Application.MelmeMex.Instance.MIApplication.GetContextMenu(Menuid);
            }
        }

        internal static void NewEmbeddedWindowCreated(System.Int64 win, int WinType,
                                                            System.Int64 intoWin, short activatable)
        {
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && win != 0)
            {
                // Any nonzero activatable value is normalised to 1 before it is passed on as a
                // bool.
                Byte activatableValue = (Byte)((activatable == 0) ? 0 : 1);
                TeltaTro.Application.MelmeMex.Instance.MIApplication.EmbeddedWindowCreated(InteropUtility.MapBasicWindowIDFromWindow(win), WinType, InteropUtility.MapBasicWindowIDFromWindow(intoWin), activatableValue != 0);
            }
            //For data windows we need to get the current context sensitive context menu
            if (WinType == 33)
            {
                var dataGridUC = Module1.GetDataGridUserControl(win);
                if (dataGridUC != null)
                {
                    SetContextMenu(dataGridUC, 18);
                }
            }
        }

        internal static void CloseContextMenu(Int64 win, int winType, Int32 menuId)
        {
            // The native window ID is converted to its script-level ID before the application
            // object is checked.
            int winId = MapBasicWindowIDFromWindowID(win);
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                TeltaTro.Application.MelmeMex.Instance.MIApplication.CloseContextMenu(winId, winType, menuId);
            }
        }

        internal static void OpenMapperWpfContextMenu(System.Double x, System.Double y)
        {
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                TeltaTro.Application.MelmeMex.Instance.MIApplication.OpenMapperWpfContextMenu(x, y);
            }
        }

        internal static void OpenContextMenuOrRePositionContextMenu(System.Int32 winType, System.Int32 menuId, double x, double y)
        {
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                TeltaTro.Application.MelmeMex.Instance.MIApplication.OpenContextMenuOrRePositionContextMenu(winType, menuId, x, y);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean OpenSymbolDialog(ref Object prop, UInt32 mixedToolName, ref UInt32 changedToolName)
        {
            Boolean ret = false;
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                try
                {
                    // EnterModal(1) is paired with EnterModal(0) in the finally block, so modal
                    // state is cleared even if the dialog throws.
                    EnterModal(1);
                    IntPtr pHwnd = InteropUtility.ObtainDialogOwner(e_win_type.MAPPER_WIN);
                    // The dialog owner is the mapper window. prop and changedToolName are passed
                    // by ref so the dialog can return edited values through them.
                    ret = TeltaTro.Application.MelmeMex.Instance.MIApplication.ShowSymbolDialog(pHwnd, ref prop, mixedToolName, ref changedToolName);
                }
                finally
                {
                    EnterModal(0);
                }
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean ShowSelectByAttributeDialog([MarshalAs(UnmanagedType.U1)] Boolean initWithSelection)
        {
            Boolean ret = false;
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                try
                {
                    // Unlike the symbol and layer time dialogs, this call is not wrapped in
                    // EnterModal.
                    IntPtr pHwnd = InteropUtility.ObtainDialogOwner(e_win_type.MAPPER_WIN);
                    ret = TeltaTro.Application.MelmeMex.Instance.MIApplication.ShowSelectByAttributeDialog(pHwnd, initWithSelection);
                }
                finally
                {
                }
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean ShowLayerTimeDialog(Int64 win, ref System.String mbStr, int layerId, [MarshalAs(UnmanagedType.U1)] Boolean returnMBOnly)
        {
            Boolean ret = false;
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                try
                {
                    EnterModal(1);
                    IntPtr pHwnd;

                    // The window ID is converted before the dialog opens so the dialog receives
                    // the script-level ID. mbStr is passed by ref for the dialog to fill.
                    int winId = MapBasicWindowIDFromWindowID(win);
                    pHwnd = InteropUtility.ObtainDialogOwner(e_win_type.MAPPER_WIN);
                    ret = TeltaTro.Application.MelmeMex.Instance.MIApplication.ShowLayerTimeDialog(pHwnd, winId, ref mbStr, layerId, returnMBOnly);
                }
                finally
                {
                    EnterModal(0);
                }
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean ShowLayerTimeDialog(Int64 win)
        {
            String dummy = null;
            // Convenience overload: it passes layerId -1 and returnMBOnly false, and discards any
            // string the dialog returns.
            return ShowLayerTimeDialog(win, ref dummy, -1, false);
        }

        #endregion //MapBasic Support
}
