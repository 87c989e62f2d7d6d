using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTroPro;

/// <summary>
/// The half of CoreControllerImpl that talks to the core directly: MapBasic text run and
/// evaluated, the core's active window, its menus as the shell's menu items and the tools
/// registered with it.
/// </summary>
public partial class CoreControllerImpl
{
    /// <summary>Runs a MapBasic statement in the core; true when it ran with no error.</summary>
    public bool RunMapBasicCommand(string command, bool reportErrors, bool noPost)
    {
        return InteropUtility.RunMapBasicCommand(command, reportErrors, noPost);
    }

    /// <summary>
    /// Evaluates a MapBasic expression in the core, in the given window (a MapBasic window id) or,
    /// when null, in none.
    /// </summary>
    public string EvalMapBasicCommand(string expression, bool clearErrors, bool noPost, int? windowId)
    {
        long window = windowId.HasValue ? Module1.WindowIDFromMapBasicWindowID(windowId.Value) : 0L;
        return InteropUtility.EvalMapBasicCommand(expression, clearErrors, noPost, window);
    }

    /// <summary>
    /// The window the shell made active (a MapBasic window id), as the core keeps it; -1 is none.
    /// The one active before it becomes the previous active window.
    /// </summary>
    public void SetCoreActiveWindow(int windowId)
    {
        Module1._idPreviousActiveWindow = Module1._idCurrentActiveWindow;
        Module1._idCurrentActiveWindow = windowId == -1 ? -1L : Module1.WindowIDFromMapBasicWindowID(windowId);
    }

    /// <summary>A menu of the core (its items in a native array) as the shell's list; null for no menu.</summary>
    public static unsafe List<ContextMenuStruct> GetManagedContextMenuArrayfromUnmaged(ContextMenuStruct* menu)
    {
        if (menu == null)
            return null;
        var items = new List<ContextMenuStruct>();
        int count = Module1.GetMenuStructCount(menu);
        for (int i = 0; i < count; i++)
            items.Add(menu[i]);
        return items;
    }

    /// <summary>
    /// The font of a layer's labels (a MapBasic window id and layer), from the core's label text
    /// style; null when the layer control has no such layer or the core cannot read its font.
    /// </summary>
    private unsafe LabelFontDefinition LabelFontDefinitionFromLayer(int mapWindowId, int layerId)
    {
        LayerDefinition layerDef = GetLayerDefinition(mapWindowId, layerId);
        if (layerDef == null || layerDef.LabelProps.ToolSettings == null)
            return null;
        string face;
        double points;
        bool bold;
        bool italic;
        Color color;
        XFONT* font = Module1.ToolSettingsFont((TOOL_SETTINGS*)layerDef.LabelProps.ToolSettings.FHandle);
        if (!InteropUtility.GetFontInfo(font, out face, out points, out bold, out italic, out color))
            return null;
        return new LabelFontDefinition { FontFamily = new FontFamily(face), FontSize = (int)points, FontColor = color, IsBold = bold, IsItalics = italic };
    }

    /// <summary>The tools that MapBasic programs registered with the core.</summary>
    public IEnumerable<RegisteredToolInfo> GetRegisteredTools()
    {
        return Module1.RegisteredTools;
    }

    // ICoreController's view factories (their views typed object there): CoreControllerImpl.cs's.
    object ICoreController.CreateBrowserControl(int windowId, DockingWindowState state) { return CreateBrowserControl(windowId, state); }
    object ICoreController.CreateLegendDesignerControl(int windowId) { return CreateLegendDesignerControl(windowId); }
    object ICoreController.CreateActveLayoutControl(int windowId) { return CreateActveLayoutControl(windowId); }
    object ICoreController.CreateTableListControl(int windowId) { return CreateTableListControl(windowId); }
    object ICoreController.CreateLayerControl(int windowId) { return CreateLayerControl(windowId); }
    object ICoreController.CreateBingGeocodeControl(int windowId) { return CreateBingGeocodeControl(windowId); }
}
