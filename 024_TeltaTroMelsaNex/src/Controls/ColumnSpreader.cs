using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Given a number of items to put into columns, and the number of desired columns, this class
    /// generates a layout bins for each column that is an even as possible. The decision to group
    /// items into groupings, where each column has a even number of items, or to leave a ragged edge
    /// on the last column is somewhat arbitrary.
    /// </summary>
    public class ColumnSpreader
    {
        public List<int> ColumnBins
        {
            get { return _columnCounts; }
        }

        public void Clear()
        {
            _columnCounts.Clear();
        }

        public List<int> SpreadItems(int numItems, int numColumns)
        {
            // Non-positive counts return null and leave the previous bins untouched.
            if (numItems <= 0)
                return null;

            if (numColumns <= 0)
                return null;

            // Columns are capped at the item count so no column is empty. For example, 3 items
            // over 5 columns gives [1,1,1].
            if (numColumns > numItems)
            {
                numColumns = numItems;
            }
            _columnCounts.Clear();

            for (var i = 0; i < numColumns; i++)
            {
                _columnCounts.Add(0);
            }

            // Example: 10 items over 4 columns gives an average of 2 and a remainder of 2.
            int avgBinSize = numItems / numColumns;
            int remainderSize = numItems % numColumns;

            if (remainderSize > 0)
            {
                // Increase the bin size by 1 and put all equal sized bins in the front portion of the columns.
                // There is weirdness where the last bin size is larger than all of the previous bins.
                avgBinSize++;
                // Uses full bins of the rounded-up size with a smaller last bin when exactly
                // numColumns-1 full bins fit. For example, 10 over 4 becomes a bin size of 3, 10/3
                // = 3, giving [3,3,3,1]. Otherwise the larger bins go first: 6 over 4 gives
                // [2,2,1,1]. Either way the bins sum to numItems.
                if ((numItems / avgBinSize == numColumns - 1) && ((numItems % avgBinSize) != 0))
                {
                    // Fill all of the bins
                    for (var i = 0; i < numColumns - 1; i++)
                    {
                        _columnCounts[i] = avgBinSize;
                    }

                    // Extra remainder in last bin
                    _columnCounts[numColumns - 1] = numItems % avgBinSize;
                }
                else
                {
                    // Put larger bins in front
                    // First - fill all bins one by one
                    for (var i = 0; i < numColumns; i++)
                    {
                        // avgBinSize - 1 is the original rounded-down size.
                        _columnCounts[i] = avgBinSize - 1;
                    }

                    // Second - put remainder in bins from start to end
                    remainderSize = numItems % numColumns;
                    if (remainderSize > 0)
                    {
                        for (var i = 0; i < remainderSize; i++)
                        {
                            _columnCounts[i]++;
                        }
                    }
                }
            }
            else
            {
                for (var i = 0; i < numColumns; i++)
                {
                    _columnCounts[i] = avgBinSize;
                }
            }
            // Returns the internal list itself, the same one as ColumnBins, so a later SpreadItems
            // or Clear changes what the caller holds.
            return _columnCounts;
        }

        private readonly List<int> _columnCounts = new List<int>();
    }
}
