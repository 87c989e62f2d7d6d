internal partial class Module1
{
    /// <summary>
    /// Chooses the size to print, then hands the element and every print setting to cnr, whose
    /// result becomes the return value. A null element returns false without calling cnr.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static global::System.Boolean PrintFrameworkElement(global::System.Windows.FrameworkElement frameworkElement, long outputWin, global::System.Double resX, global::System.Double resY, global::System.Double dFrameX, global::System.Double dFrameY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean smoothImages, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean printTransparenciesAsPng, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean imageBrushFills, global::System.Printing.PrintTicket pt, global::System.Double rotationAngle, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean isRotationAxisCenter)
    {
        global::System.Double height;
        global::System.Double width;
        global::System.Boolean result = false;
        if (frameworkElement != null)
        {
            // ActualWidth is 0 until the element has been measured and arranged, so the declared
            // Width is used then. In WPF an unset Width is NaN, and that NaN would reach cnr.
            // Example: an element laid out at 120 uses 120; an unlaid element with Width="80" uses
            // 80.
            if (frameworkElement.ActualWidth > 0.0)
            {
                width = frameworkElement.ActualWidth;
            }
            else
            {
                width = frameworkElement.Width;
            }
            // Height follows the same rule as width: ActualHeight when positive, otherwise the
            // declared Height.
            if (frameworkElement.ActualHeight > 0.0)
            {
                height = frameworkElement.ActualHeight;
            }
            else
            {
                height = frameworkElement.Height;
            }
            result = Module1.cnr(frameworkElement, width, height, outputWin, resX, resY, dFrameX, dFrameY, smoothImages, printTransparenciesAsPng, imageBrushFills, pt, rotationAngle, isRotationAxisCenter);
        }
        return result;
    }

    /// <summary>
    /// Prints the visuals held in the designer item's style canvas. Each one is rendered separately
    /// through cnr over the designer item's full ActualWidth and ActualHeight, and all of them
    /// share one offset, rotation and pattern flag. It returns quietly when the template has no
    /// canvas named "DesignerItemStyleCanvas".
    /// </summary>
    internal static void PrintDesignerItemStyle(global::TeltaTro.MelsaNex.Controls.DesignerItem designerItem, long outputWin, global::System.Double resX, global::System.Double resY, global::System.Double dFrameX, global::System.Double dFrameY, global::System.Printing.PrintTicket pt, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean isRotationAxisCenter)
    {
        global::System.Object item;
        global::System.Object child;
        global::System.Collections.IEnumerator childrenEnumerator;
        global::System.Collections.IEnumerator itemsEnumerator;
        global::System.IDisposable itemsDisposable;
        global::System.IDisposable childrenDisposable;
        global::TeltaTro.MelsaNex.Controls.VisualHost visualHost;
        // The named search walks the designer item's visual tree, so the template must already be
        // applied. Otherwise no canvas is found and nothing is printed.
        global::System.Windows.Controls.Canvas canvas = global::TeltaTro.MelsaNex.Controls.MiVisualTreeHelper.FindVisualChildByName<global::System.Windows.Controls.Canvas>(designerItem, "DesignerItemStyleCanvas");
        if (canvas != null)
        {
            // The flag defaults to false when there is no background brush. It is later passed in
            // the imageBrushFills position of cnr.
            global::System.Boolean isPatternBrush = false;
            if (designerItem != null && designerItem.BackgroundBrush != null)
            {
                isPatternBrush = global::TeltaTro.MelsaNex.Interop.StyleInterop.IsPatternBrush(designerItem.BackgroundBrush.PatternId);
            }
            // Abs guards against a negative thickness. The largest thickness of the border pen is
            // used whatever its sides, and designerItem is dereferenced here without the null test
            // used just above.
            global::System.Double borderThickness = global::System.Math.Abs(designerItem.BorderPen.GetLargestThickness());
            global::System.Double actualWidth;
            global::System.Double actualHeight;
            // The frame origin is moved up and left by the border thickness. Example: dFrameX 100
            // and a thickness of 2 give frameX 98, so the style visuals start where the outer edge
            // of the border is drawn.
            global::System.Double frameX = dFrameX - borderThickness;
            global::System.Double frameY = dFrameY - borderThickness;
            // Enumerates by hand and disposes in finally, which matches what foreach does, so the
            // enumerator is released even if printing throws.
            childrenEnumerator = canvas.Children.GetEnumerator();
            try
            {
                while (childrenEnumerator.MoveNext())
                {
                    item = childrenEnumerator.Current;
                    if (item != null)
                    {
                        // The direct cast requires every non-null canvas child to be an
                        // ItemsControl. Any other type throws InvalidCastException instead of
                        // being skipped.
                        global::System.Windows.Controls.ItemsControl itemsControl = (global::System.Windows.Controls.ItemsControl)item;
                        if (itemsControl != null)
                        {
                            // The Items of each ItemsControl hold the hosts whose Visual is
                            // printed. Items that are not VisualHost make the cast below throw.
                            itemsEnumerator = ((global::System.Collections.IEnumerable)itemsControl.Items).GetEnumerator();
                            try
                            {
                                while (itemsEnumerator.MoveNext())
                                {
                                    child = itemsEnumerator.Current;
                                    if (child != null)
                                    {
                                        // Size is taken from the designer item and not from the
                                        // child, so every style visual is printed over the item's
                                        // whole area.
                                        actualWidth = designerItem.ActualWidth;
                                        actualHeight = designerItem.ActualHeight;
                                        // A new host wraps the same Visual so cnr gets its own
                                        // element to size and place. The child in the live canvas
                                        // is not passed directly.
                                        visualHost = new global::TeltaTro.MelsaNex.Controls.VisualHost();
                                        visualHost.Visual = ((global::TeltaTro.MelsaNex.Controls.VisualHost)child).Visual;
                                        // Smoothing and transparency-as-PNG are forced off for
                                        // style visuals. Rotation comes from the designer item,
                                        // and the return value of cnr is ignored here.
                                        Module1.cnr(visualHost, actualWidth, actualHeight, outputWin, resX, resY, frameX, frameY, false, false, isPatternBrush, pt, designerItem.RotationAngle, isRotationAxisCenter);
                                    }
                                }
                            }
                            finally
                            {
                                // Only enumerators that implement IDisposable are disposed; others
                                // are left alone.
                                itemsDisposable = itemsEnumerator as global::System.IDisposable;
                                if (itemsDisposable != null)
                                {
                                    itemsDisposable.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // The outer enumerator is released the same way, after all items of every child
                // have been visited or an exception has left the loop.
                childrenDisposable = childrenEnumerator as global::System.IDisposable;
                if (childrenDisposable != null)
                {
                    childrenDisposable.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// The client pointer is ignored. The answer is always eGeneric.
    /// </summary>
    internal static unsafe GeocodeClient.eServiceType GetServiceType(GenericGeocodeClient* client)
    {
        return GeocodeClient.eServiceType.eGeneric;
    }

    /// <summary>
    /// The client pointer is ignored, and the same constant 2 is returned on every call.
    /// </summary>
    internal static unsafe global::System.Int32 GetServiceTypeId(GenericGeocodeClient* client)
    {
        return 2;
    }

    /// <summary>
    /// Reads the first 8 bytes of the list as a pointer and frees that pointer through
    /// DeallocateListNode, which deletes 40 bytes.
    /// </summary>
    internal static unsafe void FreeListHead(std.fs* list)
    {
        Module1.DeallocateListNode((std.fv*)list, (std.fq*)*(long*)(void*)list);
    }

    /// <summary>
    /// Stores the node pointer in the first 8 bytes of the caller's buffer and returns that buffer.
    /// _Plist is not read.
    /// </summary>
    internal static unsafe std.fu* MakeListIterator(std.fu* return_buffer, std.fq* _Pnode, std.fr* _Plist)
    {
        *(long*)return_buffer = (long)_Pnode;
        return return_buffer;
    }

    internal static unsafe std.ed* AllocateMapNodes(std.ef* allocator, ulong _Count)
    {
        // The product can wrap around. The test below catches that before it is used.
        ulong byteCount = _Count * 88uL;
        // The constant is ulong.MaxValue / 88 rounded down, the largest count whose product with
        // 88 still fits. Above it byteCount is set to ulong.MaxValue and passed to cje.
        if (209622091746699450uL < _Count)
        {
            byteCount = ulong.MaxValue;
        }
        else if (byteCount < 4096uL)
        {
            if (byteCount != 0uL)
            {
                return (std.ed*)Module1.@new(byteCount);
            }
            // A count of zero allocates nothing and returns a null pointer.
            return (std.ed*)0;
        }
        return (std.ed*)Module1.cje(byteCount);
    }

    internal static unsafe std.fq* AllocateListNodes(std.fv* allocator, ulong _Count)
    {
        ulong byteCount = _Count * 40uL;
        // The constant is ulong.MaxValue / 40 rounded down. A larger count would wrap the 64-bit
        // product, so byteCount becomes ulong.MaxValue instead.
        if (461168601842738790uL < _Count)
        {
            byteCount = ulong.MaxValue;
        }
        else if (byteCount < 4096uL)
        {
            if (byteCount != 0uL)
            {
                return (std.fq*)Module1.@new(byteCount);
            }
            return (std.fq*)0;
        }
        return (std.fq*)Module1.cje(byteCount);
    }

    /// <summary>
    /// The allocator argument is not used. The pointer is deleted with a fixed size of 40, matching
    /// one element from AllocateListNodes.
    /// </summary>
    internal static unsafe void DeallocateListNode(std.fv* _Al, std.fq* _Ptr)
    {
        Module1.delete((void*)_Ptr, 40uL);
    }

    /// <summary>
    /// Intentionally has no body, so calling it leaves the node untouched.
    /// </summary>
    internal static unsafe void InitNotANode(std.dz* node, std._Not_a_node_tag tag)
    {
    }

    /// <summary>
    /// Reinterprets the list pointer as the allocator argument, which DeallocateListNode ignores,
    /// and frees one 40-byte node.
    /// </summary>
    internal static unsafe void FreeListNode(std.fs* list, std.fq* _Pnode)
    {
        Module1.DeallocateListNode((std.fv*)list, _Pnode);
    }

    /// <summary>
    /// Same as FreeListNode, but called with a different list type.
    /// </summary>
    internal static unsafe void FreeNewListNode(std.fo* list, std.fq* _Newnode)
    {
        Module1.DeallocateListNode((std.fv*)list, _Newnode);
    }

    /// <summary>
    /// Passes the map pointer, reinterpreted, and the node on to cni.
    /// </summary>
    internal static unsafe void FreeMapNode(std.ec* map, std.ed* _Pnode)
    {
        Module1.cni((std.ef*)map, _Pnode);
    }

    /// <summary>
    /// Adds a gml:coordinates element under pRootNode and lets cqx write the nNumPoints points into
    /// it. It returns true on success and false on any exception.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe global::System.Boolean WriteGmlCoordinates(Gml2Writer* writer, LPNT* pLongPNT, global::System.Int32 nNumPoints, global::System.Xml.XmlDocument pXML, global::System.Xml.XmlElement pRootNode)
    {
        global::System.Xml.XmlElement xmlElement;
        global::System.Boolean result = true;
        try
        {
            // The element is created in the GML namespace with the "gml" prefix. The prefix
            // appears in the output even if the root declares another one.
            xmlElement = pXML.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
            // The element is attached before cqx fills it. If cqx throws, a partly filled or empty
            // element stays in the document while the method returns false.
            pRootNode.AppendChild(xmlElement);
            Module1.cqx(writer, nNumPoints, pLongPNT, pXML, xmlElement);
        }
        catch (global::System.Exception)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Shows the multiple-table open dialog for a connection and returns 1 when
    /// ShowDBMSOpenMultipleTablesDialog reports true, otherwise 0. preferredView is read before the
    /// dialog and written back after it.
    /// </summary>
    internal static unsafe global::System.Int16 ShowDBMSOpenMultipleTablesDialog(ulong hConnection, global::System.Int32* preferredView, HWND__* mainOpenDlgHWND)
    {
        global::TeltaTro.MelsaNex.Controllers.DBMSOpenMultipleTablesController dBMSOpenMultipleTablesController = new global::TeltaTro.MelsaNex.Controllers.DBMSOpenMultipleTablesController(hConnection);
        if (dBMSOpenMultipleTablesController == null)
        {
            return 0;
        }
        // A null preferredView skips both the seeding here and the write-back below. The
        // controller then keeps its own default view.
        if (preferredView != null)
        {
            dBMSOpenMultipleTablesController.SetPreferredView(*preferredView);
        }
        // The dialog owner comes from obtain_dialog_owner for the DBMS dialog window type.
        // mainOpenDlgHWND is forwarded unchanged.
        global::System.Int16 result = (global::System.Int16)(dBMSOpenMultipleTablesController.ShowDBMSOpenMultipleTablesDialog(new global::System.IntPtr((void*)Module1.obtain_dialog_owner(e_win_type.WIN_TYPE_DBMS_DIALOG)), mainOpenDlgHWND) ? 1 : 0);
        // The chosen view is written back only when the dialog succeeded. On cancel the caller's
        // value is left as it was.
        if (result != 0 && preferredView != null)
        {
            *preferredView = dBMSOpenMultipleTablesController.GetPreferredView();
        }
        return result;
    }

    /// <summary>
    /// Turns the three null-terminated inputs into strings and asks CSysTranslation for the
    /// coordinate system in the output code space. It returns 1 with the result copied into
    /// szCoordSysOut, or 0 with an empty output.
    /// </summary>
    internal static unsafe global::System.Int16 TranslateCoordSys(global::System.Char* szCodeSpaceIn, global::System.Char* szCoordinateSystemIn, global::System.Char* szCodeSpaceOut, global::System.Char* szCoordSysOut, global::System.UInt16 szCoordSysOutLen)
    {
        // new String(char*) reads up to the first null character, so all three inputs must be
        // null-terminated and non-null.
        global::System.String codeSpaceIn = new global::System.String(szCodeSpaceIn);
        global::System.String coordinateSystemIn = new global::System.String(szCoordinateSystemIn);
        global::System.String codeSpaceOut = new global::System.String(szCodeSpaceOut);
        global::System.String coordSysOut = global::TeltaTro.Csys.CSysTranslation.TranslateCoordSys(codeSpaceIn, coordinateSystemIn, codeSpaceOut);
        // Null and empty results are both treated as failure.
        if (!global::System.String.IsNullOrEmpty(coordSysOut))
        {
            // The copy is bounded by szCoordSysOutLen. Truncation behaviour depends on
            // StringToChar.
            global::TeltaTro.MelsaNex.Interop.InteropUtility.StringToChar(coordSysOut, szCoordSysOut, (global::System.UInt32)szCoordSysOutLen);
            return 1;
        }
        *(global::System.Int16*)szCoordSysOut = 0;
        // Before this return a zero char is written to the first position, so callers always get a
        // terminated, empty string on failure.
        return 0;
    }

    /// <summary>
    /// Closes the help viewer through HelpViewerInvoker. No window handle is needed.
    /// </summary>
    internal static void CloseQTHelpViewer()
    {
        global::Teltatro.MelsaNex.Help.HelpViewerInvoker.CloseHelp();
    }

    /// <summary>
    /// Shows the window returned by GetBgWindow. bReparent is passed both when fetching it and when
    /// showing it.
    /// </summary>
    internal static void ShowBgDialog(global::System.Int16 bReparent)
    {
        // The wait cursor is shown only while bBgStarted is false, which covers the case where the
        // window must first be started. Hiding the cursor is left to other code.
        if (!global::TeltaTro.MelsaNex.Controllers.DialogControllers.bBgStarted)
        {
            global::TeltaTro.MelsaNex.Interop.InteropUtility.ShowWaitCursor();
        }
        ShowWindowManaged(GetBgWindow(bReparent), bReparent);
    }

    /// <summary>
    /// Builds the WPF layout view inside the HwndSource taken from window value 602 of win. It then
    /// creates a LayoutController for it and registers the controller under win, so the other
    /// functions here can find it with GetController(win).
    /// </summary>
    internal static unsafe global::System.Int16 LayoutControlCreate(long win, ulong hDoc)
    {
        global::System.Windows.Interop.HwndSource hwndSource = Module1.crn(Module1.get_value(win, 602));
        global::System.Boolean enableThumbnails;
        // In the mapping-server mode the thumbnail setting comes from
        // GetEnableLayoutThumbnailsInMapServer. Otherwise thumbnails are always enabled.
        if (bMappingServer != 0)
        {
            enableThumbnails = GetEnableLayoutThumbnailsInMapServer();
        }
        else
        {
            enableThumbnails = true;
        }
        // RootVisual has to be set first, because the controller below receives it cast to
        // ILayoutView. A LayoutControl that does not implement ILayoutView would throw at that
        // cast.
        hwndSource.RootVisual = new global::TeltaTro.MelsaNex.Controls.Layout.LayoutControl(enableThumbnails);
        global::TeltaTro.MelsaNex.Controllers.LayoutController layoutController = new global::TeltaTro.MelsaNex.Controllers.LayoutController(hwndSource, (global::TeltaTro.MelsaNex.Controls.Layout.ILayoutView)hwndSource.RootVisual, win);
        if (layoutController != null)
        {
            // Registration is keyed on win. Creating a second control for the same win depends on
            // how RegisterWindow treats a key that is already present.
            global::TeltaTro.MelsaNex.Controllers.LayoutController.RegisterWindow(win, layoutController);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Removes the controller for win from the registry, disposes it when it is IDisposable, and
    /// then forces a full garbage collection. Unknown windows still go through the collection.
    /// </summary>
    internal static void LayoutControlClose(long win)
    {
        global::System.IDisposable disposable;
        global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            // The controller is unregistered before it is disposed, so GetController(win) cannot
            // return a disposed controller.
            global::TeltaTro.MelsaNex.Controllers.LayoutController.UnregisterWindow(win);
            disposable = controller as global::System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Collect, then wait for finalizers, then collect again. The second pass reclaims objects
        // whose finalizers ran only after the first pass, at the cost of blocking the calling
        // thread.
        global::System.GC.Collect();
        global::System.GC.WaitForPendingFinalizers();
        global::System.GC.Collect();
    }

    /// <summary>
    /// Clears every registered controller through LayoutController.UnregisterAll. Controllers are
    /// not disposed by this function.
    /// </summary>
    internal static void UnregisterAllLayoutControllers()
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController.UnregisterAll();
    }

    /// <summary>
    /// Maps a menu ID to a standard WPF command and runs it on the layout controller for win. It
    /// returns 1 when OnCommand reports success and 0 otherwise, including when there is no
    /// controller.
    /// </summary>
    internal static global::System.Int16 LayoutCommand(long win, global::System.Int32 menuID)
    {
        global::System.Windows.Input.RoutedCommand routedCommand = null;
        global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        global::System.Int16 result = 0;
        if (null != controller)
        {
            // Only 201 to 205 are mapped: 201 Undo, 202 Cut, 203 Copy, 204 Paste, 205 Delete. Any
            // other ID leaves routedCommand null, and null is still passed to OnCommand.
            switch (menuID)
            {
                case 201:
                    routedCommand = global::System.Windows.Input.ApplicationCommands.Undo;
                    break;
                case 202:
                    routedCommand = global::System.Windows.Input.ApplicationCommands.Cut;
                    break;
                case 203:
                    routedCommand = global::System.Windows.Input.ApplicationCommands.Copy;
                    break;
                case 204:
                    routedCommand = global::System.Windows.Input.ApplicationCommands.Paste;
                    break;
                case 205:
                    routedCommand = global::System.Windows.Input.ApplicationCommands.Delete;
                    break;
            }
            result = (global::System.Int16)((true == controller.OnCommand(routedCommand)) ? 1 : 0);
        }
        return result;
    }

    /// <summary>
    /// Adds a shape frame to the layout. Nothing happens, and 0 is returned, when there is no
    /// controller or the frame spec handle is 0.
    /// </summary>
    internal static unsafe global::System.Int16 LayoutControlAddShape(long winLayout, ulong hLayoutShapeFrameSpec, void* pData)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(winLayout);
        if (controller != null && hLayoutShapeFrameSpec != 0uL)
        {
            global::System.UIntPtr frameSpec;
            // cro builds the shape's point list from the frame spec and pData before the
            // controller is called.
            global::System.Collections.Generic.List<global::System.Windows.Point> shapePoints = Module1.cro(hLayoutShapeFrameSpec, pData);
            frameSpec = (global::System.UIntPtr)hLayoutShapeFrameSpec;
            return (global::System.Int16)(controller.AddShape(frameSpec, shapePoints) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Any non-zero bActivate activates the frame, and 0 deactivates it. The frame is identified by
    /// its window handle wrapped in IntPtr.
    /// </summary>
    internal static void ActivateLayoutFrame(long win, long frameWin, global::System.Int16 bActivate)
    {
        global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            controller.ActivateFrame(new global::System.IntPtr(frameWin), bActivate != 0);
        }
    }

    /// <summary>
    /// Reads the layout window handle from the first 8 bytes of pSWinLayCmd. It returns 0 whenever
    /// that pointer is non-null, even if no controller is registered, and 1 only for a null
    /// pointer.
    /// </summary>
    internal static unsafe global::System.Int32 MakeAllLayoutFramesInactive(void* pSWinLayCmd)
    {
        if (pSWinLayCmd != null)
        {
            global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(*(long*)pSWinLayCmd);
            if (controller != null)
            {
                // null is passed to MakeAllInactive. Its meaning is decided by the controller.
                controller.MakeAllInactive(null);
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Same pointer and return convention as MakeAllLayoutFramesInactive: 0 for a non-null command
    /// pointer, 1 for null.
    /// </summary>
    internal static unsafe global::System.Int32 DeselectAllLayoutItems(void* pSWinLayCmd)
    {
        if (pSWinLayCmd != null)
        {
            global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(*(long*)pSWinLayCmd);
            if (controller != null)
            {
                controller.DeselectAll();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Selects every item of the layout named by the first 8 bytes of pSWinLayCmd. It returns 0 for
    /// a non-null pointer and 1 for null.
    /// </summary>
    internal static unsafe global::System.Int32 SelectAllLayoutItems(void* pSWinLayCmd)
    {
        if (pSWinLayCmd != null)
        {
            global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(*(long*)pSWinLayCmd);
            if (controller != null)
            {
                controller.SelectAll();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Moves keyboard focus into the layout content when the layout window gains focus. Without a
    /// controller or view it does nothing.
    /// </summary>
    internal static void OnLayoutGotFocus(long win)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            global::TeltaTro.MelsaNex.Controls.Layout.ILayoutView layoutView = controller.GetLayoutView();
            if (layoutView != null)
            {
                layoutView.SetFocusToContent();
            }
        }
    }

    /// <summary>
    /// Selects only the last layout item. It returns 0 for a non-null command pointer, whether or
    /// not a controller exists, and 1 for null.
    /// </summary>
    internal static unsafe global::System.Int32 SelectOnlyLastLayoutItem(void* pSWinLayCmd)
    {
        if (pSWinLayCmd != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(*(long*)pSWinLayCmd);
            if (controller != null)
            {
                controller.SelectOnlyLastItem();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Refreshes the inactive frame content for the layout named in the command. The return
    /// convention matches the other command-pointer functions.
    /// </summary>
    internal static unsafe global::System.Int32 UpdateLayoutInactiveContent(void* pSWinLayCmd)
    {
        if (pSWinLayCmd != null)
        {
            global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(*(long*)pSWinLayCmd);
            if (controller != null)
            {
                controller.UpdateInactiveContent();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Any non-zero bDirty marks the frame's inactive content dirty, and 0 clears the mark.
    /// </summary>
    internal static void SetLayoutFrameContentDirty(long win, long frameWin, global::System.Int16 bDirty)
    {
        global::TeltaTro.MelsaNex.Controllers.ILayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            controller.SetInactiveContentDirty(new global::System.IntPtr(frameWin), bDirty != 0);
        }
    }

    /// <summary>
    /// Writes the zero-based page index of the frame into layoutPageIndex. A null pointer skips
    /// everything.
    /// </summary>
    internal static unsafe void GetLayoutPageIndexForFrame(long win, long winFrame, global::System.Int32* layoutPageIndex)
    {
        if (layoutPageIndex != null)
        {
            *layoutPageIndex = 0;
            // The index is preset to 0, so a missing controller, an unknown frame or a page number
            // of 0 all report the first page.
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null)
            {
                global::System.Nullable<global::System.Int32> pageNumberForWindow = controller.GetPageNumberForWindow(new global::System.IntPtr(winFrame));
                // The controller's page numbers are treated as 1-based. Example: page 3 becomes
                // index 2, and page 1 becomes index 0.
                if (pageNumberForWindow != null && pageNumberForWindow.Value != 0)
                {
                    *layoutPageIndex = pageNumberForWindow.Value - 1;
                }
            }
        }
    }

    /// <summary>
    /// Reports an item's aspect ratio through aspectRatio, and through result whether one was
    /// found. With a null result pointer nothing is written at all.
    /// </summary>
    internal static unsafe void DoGetLayoutItemAspectRatio(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex, global::System.Double* aspectRatio, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null)
            {
                global::System.Nullable<global::System.Double> itemAspectRatio = controller.GetItemAspectRatio(itemIndex, layoutPageIndex);
                // A missing ratio still writes 1.0 into aspectRatio, but result becomes 0. The
                // aspectRatio pointer is written without a null test once a controller exists.
                if (itemAspectRatio != null)
                {
                    *aspectRatio = itemAspectRatio.Value;
                }
                else
                {
                    *aspectRatio = 1.0;
                }
                *result = (global::System.Int16)((itemAspectRatio != null) ? 1 : 0);
                return;
            }
            *result = 0;
        }
    }

    /// <summary>
    /// Reports the undo stack's Count. result is 1 only when a controller, its UndoRedoStack and
    /// the count pointer all exist, and 0 in every other case as long as result is non-null.
    /// </summary>
    internal static unsafe void DoGetLayoutUndoStackCount(long win, global::System.Int32* count, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (count != null)
                {
                    *count = controller.UndoRedoStack.Count;
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Same pattern as DoGetLayoutUndoStackCount, but reads the stack's Position into pCurrentPos.
    /// </summary>
    internal static unsafe void DoGetLayoutUndoStackCurrentPos(long win, global::System.Int32* pCurrentPos, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (pCurrentPos != null)
                {
                    *pCurrentPos = controller.UndoRedoStack.Position;
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Writes CanUndo as 1 or 0. result follows the same success rules as the other undo-stack
    /// getters.
    /// </summary>
    internal static unsafe void DoGetLayoutUndoStackCanUndo(long win, global::System.Int16* canUndo, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (canUndo != null)
                {
                    *canUndo = (global::System.Int16)(controller.UndoRedoStack.CanUndo ? 1 : 0);
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Writes CanRedo as 1 or 0, with the same success rules.
    /// </summary>
    internal static unsafe void DoGetLayoutUndoStackCanRedo(long win, global::System.Int16* canRedo, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (canRedo != null)
                {
                    *canRedo = (global::System.Int16)(controller.UndoRedoStack.CanRedo ? 1 : 0);
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Writes the stack's IsEnabled flag as 1 or 0, with the same success rules.
    /// </summary>
    internal static unsafe void DoGetLayoutUndoStackIsEnabled(long win, global::System.Int16* isEnabled, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (isEnabled != null)
                {
                    *isEnabled = (global::System.Int16)(controller.UndoRedoStack.IsEnabled ? 1 : 0);
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Changes whether the undo stack is enabled. Unlike the getters it also requires the
    /// controller's IsUndoActive to be true; otherwise result is 0 and the stack is left unchanged.
    /// </summary>
    internal static unsafe void DoSetLayoutUndoStackIsEnabled(long win, global::System.Int16* isEnabled, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (isEnabled != null && controller.IsUndoActive)
                {
                    // Any non-zero value enables the stack. The controller's own enabled state is
                    // refreshed right after, so it matches the new flag.
                    controller.UndoRedoStack.IsEnabled = *isEnabled != 0;
                    controller.UpdateUndoRedoEnabledState();
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Empties the undo stack only while IsUndoActive is true. result is 1 when the stack was
    /// cleared and 0 otherwise.
    /// </summary>
    internal static unsafe void DoSetLayoutUndoStackClear(long win, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null)
            {
                if (controller.IsUndoActive)
                {
                    controller.UndoRedoStack.Clear();
                    *result = 1;
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Copies the name of the current undo action into the caller's buffer. result is 1 only when
    /// the action and its name exist, the buffer is non-null and StringToChar succeeds within
    /// buflen.
    /// </summary>
    internal static unsafe void GetLayoutUndoActionName(long win, global::System.Char* pUndoActionName, global::System.Int32 buflen, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            // A null action or a null name both report 0. An empty name still counts and is
            // copied.
            if (controller != null && controller.UndoRedoStack != null && controller.UndoRedoStack.CurrentUndoAction != null && !(controller.UndoRedoStack.CurrentUndoAction.Name == null))
            {
                if (pUndoActionName != null)
                {
                    *result = (global::System.Int16)(global::TeltaTro.MelsaNex.Interop.InteropUtility.StringToChar(controller.UndoRedoStack.CurrentUndoAction.Name, pUndoActionName, (global::System.UInt64)buflen, true) ? 1 : 0);
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Mirrors GetLayoutUndoActionName for the current redo action. The same conditions decide
    /// result.
    /// </summary>
    internal static unsafe void GetLayoutRedoActionName(long win, global::System.Char* pRedoActionName, global::System.Int32 buflen, global::System.Int16* result)
    {
        if (result != null)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
            if (controller != null && controller.UndoRedoStack != null && controller.UndoRedoStack.CurrentRedoAction != null && !(controller.UndoRedoStack.CurrentRedoAction.Name == null))
            {
                if (pRedoActionName != null)
                {
                    *result = (global::System.Int16)(global::TeltaTro.MelsaNex.Interop.InteropUtility.StringToChar(controller.UndoRedoStack.CurrentRedoAction.Name, pRedoActionName, (global::System.UInt64)buflen, true) ? 1 : 0);
                    return;
                }
                *result = 0;
                return;
            }
            else
            {
                *result = 0;
            }
        }
    }

    /// <summary>
    /// Without a controller it returns true. Otherwise it returns what EnableThumbnails reports.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static global::System.Boolean LayoutControlEnableThumbnails(long win, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean bEnable)
    {
        global::System.Boolean result = true;
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            result = controller.EnableThumbnails(bEnable);
        }
        return result;
    }

    /// <summary>
    /// Returns 0 when no controller is registered for win. Otherwise it returns the controller's
    /// legend designer window handle converted to long.
    /// </summary>
    internal static unsafe long GetLayoutItemLegendDesignerWin(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0L;
        }
        return (long)controller.GetItemLegendDesignerWin(itemIndex, layoutPageIndex);
    }

    /// <summary>
    /// Returns -1 when no controller exists. Otherwise the controller decides the legend frame ID.
    /// </summary>
    internal static global::System.Int32 GetLayoutItemLegendFrameId(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return -1;
        }
        return controller.GetItemLegendFrameId(itemIndex, layoutPageIndex);
    }

    /// <summary>
    /// Returns -1 without a controller. The controller's int result is narrowed to Int16, so values
    /// outside the short range would wrap.
    /// </summary>
    internal static global::System.Int16 GetLayoutItemType(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        global::System.Int32 itemType;
        if (null != controller)
        {
            itemType = controller.GetItemType(itemIndex, layoutPageIndex);
        }
        else
        {
            itemType = -1;
        }
        return (global::System.Int16)itemType;
    }

    /// <summary>
    /// Sets doWe to 1 as soon as any open layout reports custom frames for the given add-in file
    /// name. It is 0 when none do, or when the name or the window list is null.
    /// </summary>
    internal static unsafe void DoLayoutsHaveCustomFrames(global::System.Char* pAddinMbxFileName, global::System.Int16* doWe)
    {
        *doWe = 0;
        if (pAddinMbxFileName == null)
        {
            return;
        }

        // 36 selects which windows GetWindowList returns. Entries with no registered controller
        // are skipped.
        global::System.Collections.Generic.List<long> windowList = global::TeltaTro.MelsaNex.Interop.InteropUtility.GetWindowList(36);
        if (windowList == null)
        {
            return;
        }
        // The loop condition stops at the first layout that reports custom frames, so later
        // layouts are not queried.
        for (global::System.Int32 i = 0; i < windowList.Count && *doWe == 0; i++)
        {
            global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(windowList[i]);
            if (controller == null)
            {
                continue;
            }
            // The add-in file name is rebuilt as a new string for each layout. It must be
            // null-terminated.
            global::System.String addinMbxFileName = new global::System.String(pAddinMbxFileName);
            *doWe = (global::System.Int16)(controller.DoWeHaveCustomFrames(addinMbxFileName) ? 1 : 0);
        }
    }

    /// <summary>
    /// Writes the layout to the open file pENV through the controller. It returns 1 on success and
    /// 0 on failure or when no controller is registered.
    /// </summary>
    internal static unsafe global::System.Int16 SaveLayoutToWor(long win, global::_iobuf* pENV, global::System.Int32 windowStyle, global::System.Int32 wFlags)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SaveLayoutToWor(pENV, windowStyle, wFlags) ? 1 : 0);
    }

    /// <summary>
    /// Tells the layout that one of its embedded frame windows is closing. It returns 1 only when
    /// FrameWindowClosing reports true.
    /// </summary>
    internal static global::System.Int16 LayoutEmbeddedWindowClosing(long win, long frameWin)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            return (global::System.Int16)(controller.FrameWindowClosing(frameWin) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 when the controller could fill pbIsSelected for the item on the given page, and 0
    /// otherwise. The flag itself is written by the controller.
    /// </summary>
    internal static unsafe global::System.Int16 GetLayoutItemIsSelected(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex, global::System.Int16* pbIsSelected)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            return (global::System.Int16)(controller.GetItemIsSelected(itemIndex, layoutPageIndex, pbIsSelected) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Same pattern as GetLayoutItemIsSelected, but the controller writes the activation state into
    /// pbIsActive.
    /// </summary>
    internal static unsafe global::System.Int16 GetLayoutItemIsActivated(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex, global::System.Int16* pbIsActive)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            return (global::System.Int16)(controller.GetItemIsActivated(itemIndex, layoutPageIndex, pbIsActive) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Same pattern, with the controller writing whether the item is empty into pbEmpty.
    /// </summary>
    internal static unsafe global::System.Int16 GetLayoutItemIsEmpty(long win, global::System.Int32 itemIndex, global::System.Int32 layoutPageIndex, global::System.Int16* pbEmpty)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            return (global::System.Int16)(controller.GetItemIsEmpty(itemIndex, layoutPageIndex, pbEmpty) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 without a controller, otherwise SetCenter's success as 1 or 0. The setters below
    /// follow this same rule.
    /// </summary>
    internal static global::System.Int16 SetLayoutCenter(long win, global::System.Double x, global::System.Double y)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetCenter(x, y) ? 1 : 0);
    }

    /// <summary>
    /// Zoom is passed through unchanged. Range checks, if any, belong to SetZoom.
    /// </summary>
    internal static global::System.Int16 SetLayoutZoom(long win, global::System.Double zoom)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetZoom(zoom) ? 1 : 0);
    }

    internal static global::System.Int16 SetLayoutGridVisibility(long win, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean bVisibility)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetGridVisibility(bVisibility) ? 1 : 0);
    }

    internal static global::System.Int16 SetLayoutGridSnapMode(long win, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean bSnapMode)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetGridSnapMode(bSnapMode) ? 1 : 0);
    }

    /// <summary>
    /// unit is forwarded as is. How the size is read depends on SetGridSize.
    /// </summary>
    internal static global::System.Int16 SetLayoutGridSize(long win, global::System.Double Size, global::System.Int16 unit)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetGridSize(Size, unit) ? 1 : 0);
    }

    /// <summary>
    /// pageNum is passed straight to SetCurrentPage. No 1-based to 0-based conversion is made here,
    /// unlike GetLayoutPageIndexForFrame.
    /// </summary>
    internal static global::System.Int16 SetLayoutCurrentPage(long win, global::System.Int32 pageNum)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller == null)
        {
            return 0;
        }
        return (global::System.Int16)(controller.SetCurrentPage(pageNum) ? 1 : 0);
    }

    /// <summary>
    /// Returns 1 whenever a controller exists, because SetPageSize's outcome is not checked. It
    /// returns 0 only when no controller is registered.
    /// </summary>
    internal static global::System.Int16 SetLayoutPageSize(long win, global::System.Double width, global::System.Double height, global::System.Double leftMargin, global::System.Double topMargin, global::System.Double rightMargin, global::System.Double bottomMargin)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            controller.SetPageSize(width, height, leftMargin, topMargin, rightMargin, bottomMargin);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Refreshes the context menu item states for the layout. Without a controller it does nothing.
    /// </summary>
    internal static void UpdateContextMenuItemState(long win)
    {
        global::TeltaTro.MelsaNex.Controllers.LayoutController controller = global::TeltaTro.MelsaNex.Controllers.LayoutController.GetController(win);
        if (controller != null)
        {
            controller.UpdateContextMenuItemState();
        }
    }
}
