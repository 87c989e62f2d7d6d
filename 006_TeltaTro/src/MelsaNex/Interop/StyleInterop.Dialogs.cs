using System;
using System.Linq;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Called while a style dialog previews its settings, so the caller can redraw.
    /// </summary>
    public delegate void OnPreviewHandler();

    /// <summary>
    /// The kinds of the core's style dialogs.
    /// </summary>
    public enum StyleDialogType
    {
        StyleRegion,
        StyleLine,
        StyleSymbol,
        StyleFont,
        StyleBrush,
        StyleBrushAndFore
    }

    public partial class StyleInterop
    {
        /// <summary>
        /// Shows the core's style dialog for the tools (their common settings); previews reach
        /// the list through OnPreview. On OK the dialog's settings go to every tool; on cancel a
        /// previewed list gets its settings back.
        /// </summary>
        static private unsafe bool ShowPickerDialog(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler, StyleDialogType styleType, bool bPenInterleaved, bool bShowFontSize)
        {
            if (toolList == null || toolList.Count == 0)
            {
                return false;
            }
            var original = (ToolSettingsWrapperList)toolList.Clone();
            _toolList = toolList;
            _toolListCopy = (ToolSettingsWrapperList)toolList.Clone();
            _previewHandler = previewHandler;
            _previewed = false;
            uint changedTools = 0;
            TOOL_SETTINGS* pTools = (TOOL_SETTINGS*)(void*)toolList[0].FHandle;
            bool accepted = Module1.ShowStyleDialog(Module1.obtain_dialog_owner(e_win_type.WIN_TOOLBAR), pTools, (int)styleType,
                (short)(bPenInterleaved ? 1 : 0), (short)(bShowFontSize ? 1 : 0), DefaultStyleSwatchWidth, DefaultStyleSwatchHeight, &changedTools) != 0;
            if (accepted)
            {
                ApplyTools(toolList, pTools, changedTools);
            }
            else if (_previewed)
            {
                toolList.Merge(original);
                previewHandler?.Invoke();
            }
            _userCanceled = !accepted;
            _toolList = null;
            _toolListCopy.Dispose();
            _toolListCopy = null;
            _previewHandler = null;
            original.Dispose();
            return accepted;
        }

        /// <summary>
        /// Copies the settings checkTools names from pTools into pElementTools; true when that
        /// changed them.
        /// </summary>
        static private unsafe bool SetTools(TOOL_SETTINGS* pElementTools, TOOL_SETTINGS* pTools, uint checkTools)
        {
            return pElementTools != pTools && Module1.CopyToolSettings(pElementTools, pTools, checkTools) != 0;
        }

        /// <summary>
        /// Smoothed (antialiased) edges unless the layer's enhanced rendering is off.
        /// </summary>
        static public unsafe EdgeMode EnhancedRenderingToEdgeMode(ENHANCED_RENDERING_INFO* pRenderingInfo)
        {
            return pRenderingInfo == null || Module1.EnhancedRenderingIsOn(pRenderingInfo) != 0 ? EdgeMode.Unspecified : EdgeMode.Aliased;
        }
    }
}

namespace TeltaTro.MelsaNex.Controllers
{
    using TeltaTro.MelsaNex.Interop;

    /// <summary>
    /// The controller of the core's multi-pass style dialog: the tools hold passCount passes per
    /// layer, in blocks; the dialog may change them and remove passes.
    /// </summary>
    public class MultiPassStyleController : IDisposable
    {
        public MultiPassStyleController(ToolSettingsWrapperList toolList, int passCount, StyleDialogType styleType)
        {
            _toolList = toolList;
            _passCount = passCount;
            _styleType = styleType;
        }

        /// <summary>
        /// Shows the dialog over owner; true on OK.
        /// </summary>
        public unsafe bool InvokeView(HWND__* owner)
        {
            if (_toolList == null || _toolList.Count == 0 || _passCount <= 0)
            {
                return false;
            }
            ulong[] handles = _toolList.Select(tool => (ulong)tool.FHandle).ToArray();
            int count = handles.Length;
            fixed (ulong* pHandles = handles)
            {
                if (Module1.ShowMultiPassStyleDialog(owner, pHandles, &count, _passCount, (int)_styleType) == 0)
                {
                    return false;
                }
            }
            // Passes the dialog removed leave the list shorter.
            while (_toolList.Count > count)
            {
                _toolList.RemoveAt(_toolList.Count - 1);
            }
            return true;
        }

        public void Dispose()
        {
            _toolList = null;
        }

        private ToolSettingsWrapperList _toolList;
        private readonly int _passCount;
        private readonly StyleDialogType _styleType;
    }
}
