/*
 * Declares the contracts between the layer control and its four dialogs. ILcController is what the
 * layer control offers its view, with one Invoke member per dialog: display, hotlink, add layer
 * and options. Each dialog controller shows its dialog through InvokeView over a parent window
 * handle, hands the dialog the data it shows, and offers ShowHelp.
 */
using System;
using System.Collections.Generic;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>What the layer control's view and dialogs ask of the layer control.</summary>
    public interface ILcController
    {
        LayerDefinition GetLayerDefinition(ItemId selItemId);
        void OnDoubleClick();
        void InvokeDisplayPropsView(int nActiveTab);
        void InvokeHotlinkPropsView();
        void InvokeAddLayerView();
        void InvokeOptionsView();
    }

    /// <summary>The layer control options dialog's controller.</summary>
    public interface ILcOptionsController
    {
        bool InvokeView(IntPtr hWndParent);
        LcOptionsInfo GetOptionsInfo();
        void ShowHelp();
    }

    /// <summary>The Add Layer dialog's controller.</summary>
    public interface ILcAddLayerController
    {
        bool InvokeView(IntPtr hWndParent);
        List<TableDefinition> GetMappableTables();
        void AddToSelectedTables(TableDefinition tableDef);
        List<TableDefinition> GetSelectedTables();
        void ShowHelp();
    }

    /// <summary>The hotlink options dialog's controller.</summary>
    public interface ILcHotlinkPropsController
    {
        bool InvokeView(IntPtr hWndParent);
        LcHotlinkPropsInfo GetHotlinkInfo();
        String GetActiveTableName();
        /// <summary>
        /// Fills the list the caller passes in instead of returning a new one.
        /// </summary>
        void GetTableColumns(List<String> columnNames);
        bool ShowExpressionDialog(ref string expName, string tableAlias);
        void ShowHelp();
        bool CanWriteMetaData();
        bool AlwaysWriteMetaData { get; set; }
    }

    /// <summary>The layer properties dialog's controller (display and label placement).</summary>
    public interface ILcDisplayPropsController
    {
        bool InvokeView(IntPtr hWndParent, int nActiveTab);
        LayerDefinitionList GetLayerDefinitionList();
        void PreviewChanges();
        short GetRasterTranslucency();
        void SetRasterTranslucency(short sAlpha);
        void ShowHelp();
        bool DlgOverHideDisplay { get; set; }
        bool DlgOverHideLabel { get; set; }
    }
}
