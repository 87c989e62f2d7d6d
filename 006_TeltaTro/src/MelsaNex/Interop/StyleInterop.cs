/*
 * Opens the style picker dialogs for a list of tool settings. Most of the public entry points only
 * choose a dialog type and two flags and pass them to ShowPickerDialog. ShowMultiPassDialog edits
 * a clone of the list through a MultiPassStyleController and copies the results back only when the
 * dialog is accepted. State kept in static fields is shared by every caller: OnPreview reads
 * _toolList, _toolListCopy and _previewHandler, and UserCanceledStyleDialog reports the
 * _userCanceled flag that the multi-pass dialog last set.
 */
using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class StyleInterop
    {
        static public bool ShowRegionPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler)
        {
            // The region, symbol, brush and brush-with-foreground pickers all pass true for both
            // pen interleaving and font size display.
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleRegion, true, true);
        }

        // ----------------------------------------------------------------------------
        // display the line style picker.
        // ----------------------------------------------------------------------------
        static public bool ShowLinePicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler, bool bPenInterleaved)
        {
            // Only this picker lets the caller set pen interleaving; every other public picker
            // passes true.
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleLine, bPenInterleaved, true);
        }

        static public bool ShowSymbolPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler)
        {
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleSymbol, true, true);
        }

        static public bool ShowFontPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler, bool bShowFontSize)
        {
            // bShowFontSize is passed as the last flag; the shorter overload below passes true for
            // it.
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleFont, true, bShowFontSize);
        }
        static public bool ShowFontPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler)
        {
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleFont, true, true);
        }

        static public bool ShowBrushPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler)
        {
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleBrush, true, true);
        }

        static public bool ShowBrushForeGroundColorPicker(ToolSettingsWrapperList toolList, OnPreviewHandler previewHandler)
        {
            // Uses the StyleBrushAndFore dialog type instead of StyleBrush, with the same flags as
            // the brush picker.
            return ShowPickerDialog(toolList, previewHandler, StyleDialogType.StyleBrushAndFore, true, true);
        }

        static public unsafe bool ShowMultiPassDialog(ToolSettingsWrapperList toolList, int passCount, StyleDialogType styleType)
        {
            bool editSuccessful;

            // The dialog edits a clone, so toolList stays untouched if the user cancels.
            ToolSettingsWrapperList tempToolList = (ToolSettingsWrapperList)toolList.Clone();

            // toolList is taken as toolCount blocks of passCount entries each; for example 6
            // entries with passCount 3 gives toolCount 2 and a last index of 5.
            int toolCount = toolList.Count / passCount;
            int localPassIndex = toolCount * passCount - 1;

            TeltaTro.MelsaNex.Controllers.MultiPassStyleController spc = new TeltaTro.MelsaNex.Controllers.MultiPassStyleController( tempToolList, passCount, styleType );

            // InvokeView returns true when the dialog is accepted; only then are the edits copied
            // back into toolList.
            if (spc.InvokeView(global::Module1.obtain_dialog_owner(global::e_win_type.WIN_TOOLBAR)))
            {
                _userCanceled = false;

                //Delete any extra tools.
                int toolsRemoved = (toolList.Count - tempToolList.Count) / toolCount;

                int i;
                // For example, with passCount 3, 6 entries and a clone that now holds 4,
                // toolsRemoved is (6 - 4) / 2 = 1, so index 5 is removed and then index 2, which
                // drops the last entry of each block.
                if (toolsRemoved > 0)
                {
                    for (int j = toolCount; j > 0; --j)
                    {
                        int removeIndex = localPassIndex;
                        for (i = toolsRemoved; i > 0; --i)
                        {
                            // Removing from the back of each block toward the front keeps the
                            // lower indices still to be visited valid; removeIndex is
                            // post-decremented so each pass steps one entry back.
                            toolList.Remove(toolList[removeIndex--]);
                        }
                        // Blocks are handled from last to first, so removals in a later block
                        // never shift the entries of an earlier one.
                        localPassIndex -= passCount; // Go to the previous pass.
                    }
                }

                // Entries that now exist in both lists are merged in place, and entries the dialog
                // added past the end of toolList are appended as clones, so no entry is shared
                // between the two lists.
                for (i = 0; i < tempToolList.Count; ++i)
                {
                    if (i > toolList.Count - 1)
                    {
                        toolList.Add((ToolSettingsWrapper)tempToolList[i].Clone());
                    }
                    else
                    {
                        toolList[i].Merge(tempToolList[i]);
                    }
                }

                if (tempToolList != null)
                {
                    // The clone is disposed on both paths once its contents have been merged or
                    // dropped.
                    tempToolList.Dispose();
                }

                editSuccessful = true;
            }
            else
            {
                _userCanceled = true;
                if (tempToolList != null)
                {
                    tempToolList.Dispose();
                }

                editSuccessful = false;
            }
            
            if (spc != null)
                spc.Dispose();

            return editSuccessful;
        }

        private static int DefaultStyleSwatchWidth = 30;
        private static int DefaultStyleSwatchHeight = 20;
        /// <summary>
        /// Read by OnPreview, which merges _toolListCopy into _toolList after each preview that
        /// changes something.
        /// </summary>
        private static ToolSettingsWrapperList _toolList = null;
        private static ToolSettingsWrapperList _toolListCopy = null;
        private static OnPreviewHandler _previewHandler = null;
        private static bool _previewed = false;
        /// <summary>
        /// ShowMultiPassDialog sets this to false on accept and true on cancel, and
        /// UserCanceledStyleDialog returns it.
        /// </summary>
        private static bool _userCanceled = false;

        static public unsafe void OnPreview(TOOL_SETTINGS* pTools, uint ChangedTools)
        {
            // With no preview handler set, a preview does nothing: no settings are applied, merged
            // or flagged.
            if (_previewHandler != null)
            {
                // The changed settings go into the copy first; _toolList is merged and the handler
                // called only if at least one element actually changed.
                if (ApplyTools(_toolListCopy, pTools, ChangedTools))
                {
                    _toolList.Merge(_toolListCopy);
                    _previewHandler();
                    _previewed = true;
                }
            }
        }


        static public bool UserCanceledStyleDialog()
        {
            return _userCanceled;
        }

        static public unsafe bool ApplyTools(ToolSettingsWrapperList toolList, TOOL_SETTINGS* pTools, uint CheckTools)
        {
            bool dirty = false;

            for (int i = 0; i < toolList.Count; ++i)
            {
                // Each wrapper's FHandle is read as a pointer to its native TOOL_SETTINGS;
                // wrappers with a null handle are skipped.
                TOOL_SETTINGS* pElementTools = (TOOL_SETTINGS*)(void*)toolList[i].FHandle;
                if (pElementTools != null)
                {
                    if (SetTools(pElementTools, pTools, CheckTools))
                    {
                        // Each element that SetTools reports as changed is marked dirty on its
                        // own, so the untouched elements keep their dirty state.
                        toolList[i].SetDirty(true);
                        dirty = true;
                    }
                }
            }

            // Returns true if any element changed; an empty list, or one where every handle is
            // null, returns false.
            return dirty;
        }

        /// <summary>
        /// Detects if the selected pen pattern is a pattern brush
        /// </summary>
        /// <param name="penPat">The pen pattern number</param>
        /// <returns>true if penPat is greater than 2, false otherwise</returns>
        static public bool IsPatternBrush(int penPat)
        {
            return (penPat > 2);
        }
        
        static private bool ShowPickerDialog(ToolSettingsWrapperList toolList,
            OnPreviewHandler previewHandler, StyleDialogType styleType, bool bPenInterleaved)
        {
            // Forwards with the font size display turned on.
            return ShowPickerDialog(toolList, previewHandler, styleType, bPenInterleaved, true);
        }
    }
}
