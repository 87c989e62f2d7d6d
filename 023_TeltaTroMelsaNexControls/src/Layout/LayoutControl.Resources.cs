using System.Windows;
using System.Windows.Controls;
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
        /// ContextMenuTarget.
        /// </summary>
        private void InitializeResources()
        {
            var gridLines = new GeometryDrawing(null, new Pen(new SolidColorBrush(Color.FromRgb(0xC8, 0xC8, 0xC8)), 0.05),
                new GeometryGroup { Children = { new LineGeometry(new Point(0, 0), new Point(1, 0)), new LineGeometry(new Point(0, 0), new Point(0, 1)) } });
            Resources["GridBrush"] = new DrawingBrush(gridLines)
            {
                TileMode = TileMode.Tile,
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, 1, 1),
                ViewportUnits = BrushMappingMode.Absolute
            };
            Resources["ZoomInCursor"] = new TextBlock { Cursor = Cursors.Cross };
            Resources["ZoomOutCursor"] = new TextBlock { Cursor = Cursors.Cross };
            Resources["PanCursor"] = new TextBlock { Cursor = Cursors.Hand };

            var frameMenu = new ContextMenu();
            frameMenu.Items.Add(ContextMenuItem(nameof(ActivateMenuItemHeader), nameof(ToggleActiveStateCommand), nameof(ContextMenuTargetIsMap)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_BringToFront, nameof(BringToFrontCommand), nameof(ContextMenuTargetIsSupportBringToFront)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_SendToBack, nameof(SendToBackCommand), nameof(ContextMenuTargetIsSupportSendToBack)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_TextStyle, nameof(TextStyleCommand), nameof(ContextMenuTargetIsText)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_AddLegends, nameof(AddLegendsCommand), nameof(ContextMenuTargetIsMap)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_RefreshLegends, nameof(RefreshLegendsCommand), nameof(ContextMenuTargetIsMap)));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_ModifyThematic, nameof(ModifyThematicCommand), null));
            frameMenu.Items.Add(ContextMenuItem(Resource.Layout_Menus_Frame_FrameProperties, nameof(FramePropertiesCommand), nameof(ContextMenuShowFramePropertiesItem)));
            Resources["FrameContextMenuKey"] = frameMenu;

            var canvasMenu = new ContextMenu();
            canvasMenu.Items.Add(new MenuItem { Header = Resource.Layout_Menus_Frame_NewFrame, Command = NewEmptyFrameCommand });
            canvasMenu.Items.Add(new MenuItem { Header = ApplicationCommands.Paste.Text, Command = LayoutClipboardCommand, CommandParameter = ClipboardOperation.PASTE });
            canvasMenu.Items.Add(new MenuItem { Header = Resource.Layout_Menus_PageSetup, Command = PageSetupCommand });
            Resources["CanvasContextMenuKey"] = canvasMenu;
        }

        /// <summary>
        /// A frame menu item running command on ContextMenuTarget, shown while the visible
        /// property is true (always, when null). A header that names a property of this view is
        /// bound to it.
        /// </summary>
        private MenuItem ContextMenuItem(string header, string command, string visible)
        {
            var item = new MenuItem();
            if (GetType().GetProperty(header) != null)
            {
                item.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(header) { Source = this });
            }
            else
            {
                item.Header = header;
            }
            item.SetBinding(MenuItem.CommandProperty, new Binding(command) { Source = this });
            item.SetBinding(MenuItem.CommandParameterProperty, new Binding(nameof(ContextMenuTarget)) { Source = this });
            if (visible != null)
            {
                item.SetBinding(VisibilityProperty, new Binding(visible) { Source = this, Converter = new BooleanToVisibilityConverter() });
            }
            return item;
        }
    }
}
