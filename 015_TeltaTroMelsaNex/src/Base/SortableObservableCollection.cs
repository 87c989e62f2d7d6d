using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.ComponentModel;
using System.Linq;

namespace TeltaTro.MelsaNex.Base
{
	/// <summary>
	/// Extension of ObservableCollection<T> to provide the ability to sort elements of the collection.
	/// </summary>
	/// <typeparam name="T">Type of the observablecollection</typeparam>
	public class SortableObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Initializes a new instance of SortableObservableCollection
		/// </summary>
		public SortableObservableCollection()
		{
		}
		/// <summary>
		/// Initializes a new instance of SortableObservableCollection
		/// </summary>
		/// <param name="list">List from which to initialize the collection</param>
		public SortableObservableCollection(List<T> list)
			: base(list)
		{
		}

		///<summary>
		/// Initializes a new instance of SortableObservableCollection
		///</summary>
		///<param name="collection">Collection from which to initialize</param>
		public SortableObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		/// <summary>
		/// Sort the observable collection based on the delegate 
		/// </summary>
		/// <typeparam name="TKey">element on which to sort</typeparam>
		/// <param name="keySelector">Callback delegate</param>
		/// <param name="direction">sorting direction</param>
		public void Sort<TKey>(System.Func<T, TKey> keySelector, ListSortDirection direction)
		{
			// Only the two ListSortDirection values sort; any other value leaves the collection
			// unchanged.
			switch (direction)
			{
				case ListSortDirection.Ascending:
					// OrderBy and OrderByDescending are stable, so items with equal keys keep
					// their current relative order.
					ApplySort(Items.OrderBy(keySelector));
					break;

				case ListSortDirection.Descending:
					ApplySort(Items.OrderByDescending(keySelector));
					break;
			}
		}

		/// <summary>
		/// Sort the observable collection base on the delegate specified and compare method specified
		/// </summary>
		/// <typeparam name="TKey">Element of the type on which to sort</typeparam>
		/// <param name="keySelector">Delegate to the callback method which could be used to extract the element to compare </param>
		/// <param name="comparer">Compare method which should be used to compare between the elements of item</param>
		public void Sort<TKey>(System.Func<T, TKey> keySelector, IComparer<TKey> comparer)
		{
			ApplySort(Items.OrderBy(keySelector, comparer));
		}

		/// <summary>
		/// Applies the specified sorting 
		/// </summary>
		private void ApplySort(System.Collections.Generic.IEnumerable<T> sortedItems)
		{
			// Materialized first, because the moves below change Items and the sort query reads
			// Items lazily.
			var sortedItemsList = sortedItems.ToList();

			var target = 0;
			foreach (var item in sortedItemsList)
			{
				// Items are placed in sorted order, one position per step, so the front of the
				// collection is already sorted before each move. Each Move raises its own
				// CollectionChanged event. The search starts at the current position and
				// compares with Equals.
				var source = target;
				while (!EqualityComparer<T>.Default.Equals(Items[source], item)) source++;
				Move(source, target++);
			}
		}
	}
}
