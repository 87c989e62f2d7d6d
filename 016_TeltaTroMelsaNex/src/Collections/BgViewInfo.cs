/*
 * Holds one observable list of geocoded locations that a list control can bind to; Clear and Add
 * change that same list in place.
 */
using TeltaTro.MelsaNex.MiBingGeocode;
using System.Collections.ObjectModel;

namespace TeltaTro.MelsaNex.Collections
{
    public class BgViewInfo
    {
        private readonly ObservableCollection<MiLocation> _bgLocationCollection;

        public BgViewInfo()
        {
            _bgLocationCollection = new ObservableCollection<MiLocation>();
        }

        /// <summary>
        /// Returns the live collection, not a copy, so bindings see later Add and Clear calls.
        /// </summary>
        public ObservableCollection<MiLocation> LocationCollection
        {
            get { return _bgLocationCollection; }
        }

        public void Clear()
        {
            _bgLocationCollection.Clear();
        }

        public void Add(MiLocation loc)
        {
            _bgLocationCollection.Add(loc);
        }
    }
}
