/*
 * Declares the contract between a data grid and the object supplying its rows: fetching and
 * counting rows, column layout and order, converting row positions to record ids, selection, row
 * edits, font and read-only rules. Through its base interfaces it also raises property-change
 * notifications and observes binding state. QueryType names kinds of query, with alias members
 * that share the underlying values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

using TeltaTro.MelsaNex.DataAccess;

namespace TeltaTro.MelsaNex.Interop
{
	public interface IDataGridProvider<T> : System.ComponentModel.INotifyPropertyChanged, IBindingStateObserver<T>
	{        
		T Fetch(int index);
		int Count { get;}
		int ColumnsCount { get; }
        IList<TeltaTroColumn> Columns
        {
            get;
        }
        int IndexOf(T item);
		/// <summary>
		/// Row positions and record ids are separate numbers; IsSelected and UpdateRow take an id,
		/// so callers holding a position convert it here first.
		/// </summary>
		int RecordIdFromIndex(int index);
		int IndexFromRecordId(int rowid);
        void UpdateColumnsOrder(int oldIndex, int newIndex);

		void FireSelectionChanged(int first, int last, bool bSelecting, bool bUnselectPrev);
		bool IsSelected(int rowId);
		bool IsSelectionBased();

	    void InsertRow();
	    void UpdateRow(int id);
	    bool NewRow();
	    bool DeleteSelection();

	    void NotifyFontInfo(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor);

        bool HandleRecordChosen(T row, int columnNumber);
        bool HandleRecordDoubleClick(T row, int columnNumber);
        bool IsHyperlinkColumn(int columnNumber);

        bool IsReadOnlyColumn(int columnNumber);
        bool BeepOnReadOnly { get; }
        bool IsReadOnly { get; set; }

        void NotifyDoneEditing();

        bool UpdateRowAttributes(T rowDest, T rowSrc);

	    int FetchNext(int start, bool bForward, bool bWrap);

		bool IsLiveTable { get; }
        bool DeferUpdates { get; set; }

	    UIntPtr GetDataGridDocHandle();

        void Reset();
        void Deinitialize();
        bool GetFieldMetadata(int columnIndex, ref short type, ref int width, ref int decplaces);     
    }

    public enum QueryType
    {
        /// <summary>
        /// Sort is 0, so these members run from 0 to UnSortUnFilterAll at 7.
        /// </summary>
        Sort,
        UnSort,
        Filter,
        UnFilter,
        SortFilter,
        UnFilterAll,
        ReapplySortFilters,
        UnSortUnFilterAll,
        // the names 006's browser uses: the same queries, and the edits it runs through the browser
        QueryType_Sort = Sort,
        QueryType_Unsort = UnSort,
        QueryType_Filter = Filter,
        QueryType_UnFilter = UnFilterAll,
        QueryType_SortFilter = SortFilter,
        QueryType_ReApply = ReapplySortFilters,
        QueryType_ClearSortFilter = UnSortUnFilterAll,
        /// <summary>
        /// Follows QueryType_ClearSortFilter (7), so it takes 8, and the three SQL members take 9,
        /// 10 and 11.
        /// </summary>
        QueryType_AlteringFilter,
        SQLUpdate,
        SQLUpdateInPlace,
        SQLInsert
    }
}
