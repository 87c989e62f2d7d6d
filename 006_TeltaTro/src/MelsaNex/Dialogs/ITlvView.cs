using System.Collections.Generic;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The table list's view: it shows the model's tables (sorted, grouped by kind) and those chosen.</summary>
    public interface ITlvView
    {
        TlvViewInfo ViewInfo { get; }
        TlvController TlvController { set; }
        enSortingType SortingType { get; set; }
        bool IsGroupByTypeChecked { get; set; }
        bool IsLibraryServiceEnabled { set; }
        /// <summary>The tables chosen, and whether they are tables or kinds of table.</summary>
        List<TlvTableDefinition> SelectionCollection { get; }
        enSelectionType SelectionType { get; }
        void SetSelectedItem(TlvTableDefinition table);
        /// <summary>Whether the table being dragged comes from this list.</summary>
        bool DraggedFromTlvControl();
        // The captions of the kinds of table.
        string TableTypeNATIVE { set; }
        string TableTypeRASTER { set; }
        string TableTypeGRID { set; }
        string TableTypeSEAMLESS { set; }
        string TableTypeQUERIES { set; }
        string TableTypeWFS { set; }
        string TableTypeWMS { set; }
        string TableTypeVIEWS { set; }
        string TableTypeLINKED { set; }
        string TableTypeSHAPE { set; }
        string TableTypeDBMS { set; }
        string TableTypeFME { set; }
        string TableTypeTILE_SERVER { set; }
    }
}
