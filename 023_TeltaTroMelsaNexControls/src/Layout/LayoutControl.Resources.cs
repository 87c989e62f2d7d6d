/*
 * Builds the layout view's keyed resources and puts text, tooltips and commands on the controls it
 * already has. InitializeResources makes the tiled grid brush, the cursor holders for the zoom and
 * pan tools and the two context menus, then hands off to BindCommands. BindCommands labels the
 * tool bar and menu controls through the two Bind overloads, which one is used depending on the
 * control's declared type. It then binds the page buttons by command name to their DataContext,
 * templates the thumbnails and ties the zoom control to Scale through PercentConverter.
 * ContextMenuItem binds each frame menu item to view properties by name, so those names must exist
 * on the view for the bindings to resolve.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls.Layout.Properties;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl
    {
        /// <summary>
        /// The resources the view looks up by key: the page grid's tile brush (GridBrush), the
        /// cursors of the zoom and pan tools (the Cursor of the ZoomInCursor, ZoomOutCursor and
        /// PanCursor text blocks) and the context menus of a frame (FrameContextMenuKey) and of
        /// the page (CanvasContextMenuKey), whose items run this view's commands on
        /// ContextMenuTarget. Then the texts and commands of the controls InitializeComponent
        /// built: tool bars, menus, the page thumbnails, the page and zoom controls of the status
        /// bar.
        /// </summary>
        private void InitializeResources()
        {
            // The drawing has no fill, only a pen stroking two lines of a unit square, its top
            // edge and its left edge. Tiled, these lines form a grid, and the 0.05 pen is a
            // twentieth of a cell's side once the tile is scaled.
            var gridLines = new GeometryDrawing(null, new Pen(new SolidColorBrush(Color.FromRgb(0xC8, 0xC8, 0xC8)), 0.05),
                new GeometryGroup { Children = { new LineGeometry(new Point(0, 0), new Point(1, 0)), new LineGeometry(new Point(0, 0), new Point(0, 1)) } });
            // With absolute units, Viewbox maps the 0..1 square onto one tile. The tile's size,
            // and so the grid spacing, comes from the brush's Viewport, which is not set here.
            Resources["GridBrush"] = new DrawingBrush(gridLines)
            {
                TileMode = TileMode.Tile,
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, 1, 1),
                ViewportUnits = BrushMappingMode.Absolute
            };
            // These text blocks exist only to carry a Cursor the view can fetch by key. Both zoom
            // tools use the cross cursor and pan uses the hand.
            Resources["ZoomInCursor"] = new TextBlock { Cursor = Cursors.Cross };
            Resources["ZoomOutCursor"] = new TextBlock { Cursor = Cursors.Cross };
            Resources["PanCursor"] = new TextBlock { Cursor = Cursors.Hand };

            // Every frame item binds its command to this view and passes ContextMenuTarget as the
            // parameter, so one menu instance serves whichever frame was right-clicked.
            var frameMenu = new ContextMenu();
            // The header here is a property name, not text, so ContextMenuItem binds it and the
            // item's text follows ActivateMenuItemHeader's value.
            frameMenu.Items.Add(ContextMenuItem(nameof(ActivateMenuItemHeader), nameof(ToggleActiveStateCommand), nameof(ContextMenuTargetIsMap)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_BringToFront, nameof(BringToFrontCommand), nameof(ContextMenuTargetIsSupportBringToFront)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_SendToBack, nameof(SendToBackCommand), nameof(ContextMenuTargetIsSupportSendToBack)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_TextStyle, nameof(TextStyleCommand), nameof(ContextMenuTargetIsText)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_AddLegends, nameof(AddLegendsCommand), nameof(ContextMenuTargetIsMap)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_RefreshLegends, nameof(RefreshLegendsCommand), nameof(ContextMenuTargetIsMap)));
            // No visibility property is given, so this item stays visible for every kind of
            // target.
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_ModifyThematic, nameof(ModifyThematicCommand), null));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_FrameProperties, nameof(FramePropertiesCommand), nameof(ContextMenuShowFramePropertiesItem)));
            Resources["FrameContextMenuKey"] = frameMenu;

            // Page items take their commands directly with no visibility binding, so all three
            // always show.
            var canvasMenu = new ContextMenu();
            canvasMenu.Items.Add(new MenuItem { Header = Resource.Layout_Menus_Frame_NewFrame, Command = NewEmptyFrameCommand });
            // The header reuses WPF's own localized Paste text, and the shared clipboard command
            // tells operations apart by its ClipboardOperation parameter.
            canvasMenu.Items.Add(new MenuItem { Header = ApplicationCommands.Paste.Text, Command = LayoutClipboardCommand, CommandParameter = ClipboardOperation.PASTE });
            canvasMenu.Items.Add(new MenuItem { Header = Resource.Layout_Menus_PageSetup, Command = PageSetupCommand });
            Resources["CanvasContextMenuKey"] = canvasMenu;

            // Runs last and writes to named controls, so those controls must already exist when
            // InitializeResources is called.
            BindCommands();
        }

        private void BindCommands()
        {
            // Bind writes the same text to Content and ToolTip, and sets the command only on
            // buttons.
            Bind(PageSetupButton, Resource.Layout_PageSetup, PageSetupCommand);
            Bind(PrintLayoutButton, Resource.Layout_Print_ToolTip, PrintCommand);
            Bind(PrintLayoutToPdfButton, Resource.Layout_PrintToPDF_ToolTip, PrintToPdfCommand);
            Bind(SaveWindowAsButton, Resource.Layout_SaveWindowAs_ToolTip, SaveWindowAsCommand);
            Bind(CutButton, ApplicationCommands.Cut.Text, LayoutClipboardCommand, ClipboardOperation.CUT);
            Bind(CopyButton, ApplicationCommands.Copy.Text, LayoutClipboardCommand, ClipboardOperation.COPY);
            Bind(PasteButton, ApplicationCommands.Paste.Text, LayoutClipboardCommand, ClipboardOperation.PASTE);
            // With a null command only the text is set, and whatever command the control already
            // had is left as it is.
            Bind(FrameMenuButton, Resource.Layout_Menus_Frame_ToolTip, null);
            Bind(MenuItemNewMapFrame, Resource.Layout_Menus_Frame_NewMapFrame, AddMapFrameCommand);
            Bind(BrowserFrameMenuButton, Resource.Layout_Menus_Browser_Frame_ToolTip, null);
            Bind(MenuItemNewBrowserFrame, Resource.Layout_Menus_Frame_NewBrowserFrame, AddBrowserFrameCommand);
            Bind(AddShapesButton, Resource.Layout_Menus_Shapes_Tooltip, null);
            Bind(AddEllipse, Resource.Layout_Menus_Shape_Ellipse, null);
            Bind(AddRectangle, Resource.Layout_Menus_Shape_Rect, null);
            Bind(AddRoundedRectangle, Resource.Layout_Menus_Shape_RoundedRect, null);
            Bind(AddLine, Resource.Layout_Menus_Shape_Line, null);
            Bind(ImageFrameButton, Resource.Layout_Image_Frame_ToolTip, InsertImageCommand);
            Bind(TextButton, Resource.Layout_Text_ToolTip, InsertTextCommand);
            Bind(SelectButton, Resource.Layout_Select_ToolTip, SelectCommand);
            Bind(ZoomInButton, Resource.Layout_Zoom_In_ToolTip, ZoomInCommand);
            Bind(ZoomOutButton, Resource.Layout_Zoom_Out_ToolTip, ZoomOutCommand);
            Bind(PanButton, Resource.Layout_Pan_ToolTip, PanCommand);
            Bind(FrameChangeStyleButton, Resource.Layout_Frame_Style_ToolTip, ChangeFrameStyleCommand);
            Bind(LineChangeStyleButton, Resource.Layout_Line_Style_ToolTip, ChangeLineStyleCommand);
            Bind(ShapeChangeStyleButton, Resource.Layout_Shape_Style_ToolTip, ChangeShapeStyleCommand);
            Bind(TextChangeStyleButton, Resource.Layout_Text_Style_ToolTip, TextStyleCommand);
            Bind(TextJustifyMenuButton, Resource.Layout_Menus_Justify_ToolTip, null);
            // All three items share TextJustifyCommand; only the TextAlignment parameter tells
            // left, centre and right apart.
            Bind(MenuItemTextLeft, Resource.Layout_Menus_Justify_Left, TextJustifyCommand, TextAlignment.Left);
            Bind(MenuItemTextCenter, Resource.Layout_Menus_Justify_Center, TextJustifyCommand, TextAlignment.Center);
            Bind(MenuItemTextRight, Resource.Layout_Menus_Justify_Right, TextJustifyCommand, TextAlignment.Right);
            Bind(LineSpacingMenuButton, Resource.Layout_Menus_Spacing_ToolTip, null);
            Bind(MenuItemLineSpacingOne, Resource.Layout_Menus_Spacing_Single, LineSpacingCommand, LineSpacing.Single);
            Bind(MenuItemLineSpacingOnePointFive, Resource.Layout_Menus_Spacing_OnePointFive, LineSpacingCommand, LineSpacing.OnePointFive);
            Bind(MenuItemLineSpacingTwo, Resource.Layout_Menus_Spacing_Double, LineSpacingCommand, LineSpacing.Two);
            Bind(LayoutFrameRotateMenuButton, Resource.Layout_Frame_Orientation_Tooltip, null);
            // The angle reaches RotateFrameCommand as a string such as "90", not as a number.
            Bind(FrameMenuItemHorizontal, Resource.Layout_RotateFrameByZeroDegree_Label, RotateFrameCommand, "0");
            Bind(FrameMenuItemRotateNinety, Resource.Layout_RotateFrameByNinetyDegree_Label, RotateFrameCommand, "90");
            Bind(FrameMenuItemRotateTwoSeventy, Resource.Layout_RotateFrameByTwoSeventyDegree_Label, RotateFrameCommand, "270");
            Bind(GuidelinesMenuButton, Resource.Layout_Menus_GridsAndGuidelines_ToolTip, null);
            // The grid and guideline items from here to MenuItemClearAllGuidelines (except the
            // snap and align ones) get a header only; no command is set on them in this method.
            Bind(MenuItemShowGrid, Resource.Layout_Menus_ShowGrid, null);
            Bind(MenuItemSnapToGrid, Resource.Layout_Menus_SnapToGrid, null);
            Bind(MenuItemAddVerticalGuideline, Resource.Layout_Menus_AddVerticalGuideline, null);
            Bind(MenuItemAddHorizontalGuideline, Resource.Layout_Menus_AddHorizontalGuideline, null);
            Bind(MenuItemSnapLeftGuideline, Resource.Layout_Menus_SnapToLeft, SnapToLeftCommand);
            Bind(MenuItemSnapRightGuideline, Resource.Layout_Menus_SnapToRight, SnapToRightCommand);
            Bind(MenuItemSnapTopGuideline, Resource.Layout_Menus_SnapToTop, SnapToTopCommand);
            Bind(MenuItemSnapBottomGuideline, Resource.Layout_Menus_SnapToBottom, SnapToBottomCommand);
            Bind(MenuItemAlignHorizontalCenter, Resource.Layout_Menus_AlignHorizontalCenter, AlignHorizontalCenterCommand);
            Bind(MenuItemAlignVerticalCenter, Resource.Layout_Menus_AlignVerticalCenter, AlignVerticalCenterCommand);
            Bind(MenuItemEnableGuidelines, Resource.Layout_Menus_DisableGuidelines, null);
            Bind(MenuItemClearAllGuidelines, Resource.Layout_Menus_RemoveAllGuidelines, null);
            Bind(FitInWindowButton, Resource.Layout_FitInWindow, FitLayoutInWindowCommand);

            // The page controls act on the page list (LayoutPagesViewModel, their DataContext).
            Bind(AddPageButton, Resource.Layout_Add_Page, null);
            Bind(DeletePageButton, Resource.Layout_Delete_Page, null);
            // This Binding has no Source, so it resolves AddPageCommand against the button's
            // DataContext. The Bind call just above passed null, so this binding is the button's
            // only command source set here.
            AddPageButton.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(LayoutPagesViewModel.AddPageCommand)));
            DeletePageButton.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(LayoutPagesViewModel.RemovePageCommand)));
            // The glyph string becomes the visible content, while the localized text serves only
            // as the tooltip.
            BindPageButton(PageControl.ButtonFirstPage, Resource.Layout_Goto_First_Page, "|<", nameof(LayoutPagesViewModel.FirstPageCommand));
            BindPageButton(PageControl.ButtonPreviousPage, Resource.Layout_Goto_Previous_Page, "<", nameof(LayoutPagesViewModel.PreviousPageCommand));
            BindPageButton(PageControl.ButtonNextPage, Resource.Layout_Goto_Next_Page, ">", nameof(LayoutPagesViewModel.NextPageCommand));
            BindPageButton(PageControl.ButtonLastPage, Resource.Layout_Goto_Last_Page, ">|", nameof(LayoutPagesViewModel.LastPageCommand));
            // Source = this makes these labels read the view itself rather than their DataContext.
            PageControl.LabelPageNumber.SetBinding(ContentProperty, new Binding(nameof(PageNumber)) { Source = this });
            // The path walks LayoutPages then Count. With three pages the format yields the
            // Layout_Of text, a space, then 3.
            PageControl.LabelNumberOfPages.SetBinding(ContentProperty, new Binding(nameof(LayoutPages) + ".Count") { Source = this, StringFormat = Resource.Layout_Of + " {0}" });

            // A thumbnail per page; choosing one makes its page the current page.
            var thumbnail = new FrameworkElementFactory(typeof(Image));
            // Inside the template these bindings resolve against each LayoutPage item.
            thumbnail.SetBinding(Image.SourceProperty, new Binding(nameof(LayoutPage.ThumbnailBitmap)));
            thumbnail.SetBinding(WidthProperty, new Binding(nameof(LayoutPage.ThumbnailWidth)));
            thumbnail.SetBinding(HeightProperty, new Binding(nameof(LayoutPage.ThumbnailHeight)));
            PageThumbnails.ItemTemplate = new DataTemplate { VisualTree = thumbnail };
            // Ties selection to the current item of the items' collection view. Picking a
            // thumbnail moves the current item, and moving the current item elsewhere moves the
            // selection.
            PageThumbnails.IsSynchronizedWithCurrentItem = true;

            // The zoom control shows Scale in percent; the view refreshes it when the zoom changes.
            ZoomControl.SetBinding(ZoomControl.ZoomLevelProperty, new Binding(nameof(Scale)) { Source = this, Converter = new PercentConverter() });
        }

        /// <summary>
        /// A null parameter default means buttons bound without one get CommandParameter cleared to
        /// null.
        /// </summary>
        private static void Bind(ContentControl control, string text, ICommand command, object parameter = null)
        {
            control.Content = text;
            control.ToolTip = text;
            // A ContentControl that is not a ButtonBase gets only its text, even when a command is
            // passed.
            if (command != null && control is ButtonBase button)
            {
                button.Command = command;
                button.CommandParameter = parameter;
            }
        }

        /// <summary>
        /// Menu items get a Header but no tooltip, unlike the ContentControl overload.
        /// </summary>
        private static void Bind(MenuItem item, string text, ICommand command, object parameter = null)
        {
            item.Header = text;
            if (command != null)
            {
                item.Command = command;
                item.CommandParameter = parameter;
            }
        }

        /// <summary>
        /// The command argument is a property name bound on the button's DataContext, not a command
        /// object.
        /// </summary>
        private static void BindPageButton(Button button, string toolTip, string text, string command)
        {
            button.Content = text;
            button.ToolTip = toolTip;
            button.SetBinding(ButtonBase.CommandProperty, new Binding(command));
        }

        /// <summary>
        /// A scale (1.5) as a percentage (150) and back.
        /// </summary>
        private class PercentConverter : IValueConverter
        {
            /// <summary>
            /// For example, a Scale of 0.25 shows as 25. A value that is not a double, such as
            /// null, passes through unchanged.
            /// </summary>
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is double scale ? scale * 100 : value;
            }

            /// <summary>
            /// For example, 50 entered in the zoom control becomes a Scale of 0.5. Values that are
            /// not doubles are returned as they came.
            /// </summary>
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is double percent ? percent / 100 : value;
            }
        }

        /// <summary>
        /// A frame menu item running command on ContextMenuTarget, shown while the visible
        /// property is true (always, when null). A header that names a property of this view is
        /// bound to it.
        /// </summary>
        private MenuItem ContextMenuItem(string header, string command, string visible)
        {
            var item = new MenuItem();
            // Looks up a public property with the header's name on the runtime type.
            // "ActivateMenuItemHeader" finds one and is bound, while any string with no such
            // property is used as literal text.
            if (GetType().GetProperty(header) != null)
            {
                item.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(header) { Source = this });
            }
            else
            {
                item.Header = header;
            }
            // The command is read from the view by name, so a command property replaced later is
            // picked up by the binding.
            item.SetBinding(MenuItem.CommandProperty, new Binding(command) { Source = this });
            // The parameter tracks ContextMenuTarget, so each run gets whatever target is current
            // at that moment.
            item.SetBinding(MenuItem.CommandParameterProperty, new Binding(nameof(ContextMenuTarget)) { Source = this });
            if (visible != null)
            {
                // True maps to Visible and false to Collapsed, so hidden items leave no gap in the
                // menu.
                item.SetBinding(VisibilityProperty, new Binding(visible) { Source = this, Converter = new BooleanToVisibilityConverter() });
            }
            return item;
        }
    }
}
