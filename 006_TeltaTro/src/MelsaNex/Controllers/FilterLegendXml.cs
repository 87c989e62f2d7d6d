/*
 * Marks which legend items should be displayed when a legend has more entries than fit, choosing
 * them by the legend type given at construction, and for range legends derives a rounding step
 * from the span of the values. FilterData first hides every item and then turns some back on: a
 * limit of one shows the first item, a continuous legend with too many items is sampled evenly
 * across the list including both ends, and other cases keep the leading items up to the limit.
 * FilterData also resets the rounding step, so RoundBy reflects only the latest call and should be
 * read after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;

namespace TeltaTro.MelsaNex.Controllers
{
    public class FilterLegendXml : IDisposable
    {
        /// <summary>
        /// Set at construction and never changed afterwards; the parameterless constructor sets
        /// RG_UNKNOWN, which makes every FilterData call return false.
        /// </summary>
        private RASTERLEGEND_TYPE m_rasterLegendType;
        /// <summary>
        /// Rounding step produced by the last FilterData call; it stays 0 unless a range legend
        /// went through the prefix path.
        /// </summary>
        private double m_roundBy;

        public FilterLegendXml(RASTERLEGEND_TYPE rasterLegendType)
        {
            m_rasterLegendType = rasterLegendType;
        }
        public FilterLegendXml()
        {
            m_rasterLegendType = RASTERLEGEND_TYPE.RG_UNKNOWN;
            m_roundBy = 0;
        }

        private void destructor()
        {

        }

        /// <summary>
        /// Perform filter by reducing the list to the appropriate size.
        /// </summary>
        /// <param name="inputItems">A reference to the input of items to be filter</param>
        /// <param name="ulMaxNumItems">The total of items to return after the filter of items</param>
        /// <returns>FALSE if the items could not be filtered, otherwise TRUE.</returns>
        public bool FilterData(List<LegendItem> inputItems, uint ulMaxNumItems)
        {
            if (inputItems == null)
            {
                return false;
            }
            if (inputItems.Count <= 0)
            {
                return false;
            }
            if (m_rasterLegendType == RASTERLEGEND_TYPE.RG_UNKNOWN)
            {
                return false;
            }

            // Cleared before any branch runs, so a call that ends on a non-range path does not
            // leave an earlier range's step behind.
            m_roundBy = 0;

            // Every item starts hidden and the branches below decide which to show, so an item no
            // branch selects stays hidden.
            foreach (LegendItem item in inputItems)
            {
                item.Visible = false;
            }
            // With a limit of one, only the first item is shown, whatever the legend type.
            if (ulMaxNumItems == 1)
            {
                inputItems[0].Visible = true;
                return true;
            }
            // Sampling applies only to continuous legends that exceed a nonzero limit; a
            // continuous legend that fits falls through to the prefix path below.
            if (m_rasterLegendType == RASTERLEGEND_TYPE.RG_FLOATING_POINT &&
                ulMaxNumItems > 0 && inputItems.Count > ulMaxNumItems && inputItems.Count > 1)
            {
                Double dCurrentValue, delta_value, max_delta, min_delta, max_value, min_value, first_value;
                // Every Value is converted with the invariant culture; if any conversion fails,
                // the method returns false with all items still hidden.
                try
                {
                    dCurrentValue = Convert.ToDouble(inputItems[1].Value, CultureInfo.InvariantCulture.NumberFormat);
                    first_value = Convert.ToDouble(inputItems[0].Value, CultureInfo.InvariantCulture.NumberFormat);
                    min_value = first_value;
                    max_value = first_value;
                    delta_value = dCurrentValue - first_value;
                    max_delta = delta_value;
                    min_delta = delta_value;

                    for (int i = 1; i < inputItems.Count; i++)
                    {
                        dCurrentValue = Convert.ToDouble(inputItems[i].Value, CultureInfo.InvariantCulture.NumberFormat);
                        if (dCurrentValue > max_value)
                            max_value = dCurrentValue;
                        if (dCurrentValue < min_value)
                            min_value = dCurrentValue;

                        delta_value = dCurrentValue - first_value;
                        if (delta_value > max_delta)
                            max_delta = delta_value;
                        if (delta_value < min_delta)
                            min_delta = delta_value;

                    }
                }
                catch (Exception)
                {
                    return false;
                }
                // Spacing between shown items. Example: 11 items and a limit of 3 give 10 / 2 = 5,
                // so indices 0 and 5 are shown by the loop and index 10 by the last-item step,
                // three items in total.
                double interval = (double)(inputItems.Count - 1) / (double)(int)(ulMaxNumItems - 1);

                for (int i = 0; i < (int)(ulMaxNumItems - 1); i++)
                {
                    // Truncating i * interval keeps the index inside the list, because the largest
                    // i used makes i * interval smaller than Count - 1.
                    inputItems[(int)(i * interval)].Visible = true;
                }

                // The loop stops one short of the limit, so this step adds the final item and the
                // shown items span the whole list.
                inputItems[inputItems.Count - 1].Visible = true;

                return true;
            }


            
            // Prefix path: the first ulMaxNumItems items are shown and the rest hidden, so a limit
            // of 0 shows nothing. Classified legends reach here with no value checks.
            UInt32 ulNumItems = 0;
            double min = double.MaxValue, max = double.MinValue;
            double value, value2;
            foreach (LegendItem item in inputItems)
            {
                switch (m_rasterLegendType)
                {
                    case RASTERLEGEND_TYPE.RG_FLOATING_POINT:

                        break;
                    // Both Value and Value2 must convert; all bounds feed the span used for the
                    // rounding step. A failed conversion returns false, and the failing item and
                    // every later one stay hidden.
                    case RASTERLEGEND_TYPE.RG_RANGE:
                        {
                            try
                            {
                                value = Convert.ToDouble(item.Value, CultureInfo.InvariantCulture.NumberFormat);
                                value2 = Convert.ToDouble(item.Value2, CultureInfo.InvariantCulture.NumberFormat);
                                if (value > max)
                                    max = value;
                                if (value < min)
                                    min = value;
                                if (value2 > max)
                                    max = value2;
                                if (value2 < min)
                                    min = value2;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                        break;
                }
                ulNumItems++;
                if (ulNumItems <= ulMaxNumItems)
                {
                    item.Visible = true;
                }
                else
                {
                    item.Visible = false;
                }
            }
            // Example: bounds running from 0 to 250 give a span of 250 and a rounding step of 1.
            if (m_rasterLegendType == RASTERLEGEND_TYPE.RG_RANGE &&
                min > double.MinValue && max < double.MaxValue)
            {
                m_roundBy = CalculateDefaultRoundBy(min, max);
            }
            return true;
        }

        public Double RoundBy()
        {
            return m_roundBy;
        }

        /// <summary>
        /// Returns a power of ten two orders below the span's magnitude, 10^(floor(log10 |max -
        /// min|) - 2). A span of 5 gives floor(0.70) - 2 = -2, so 0.01; a zero span returns 1.
        /// </summary>
        private double CalculateDefaultRoundBy(double dMin, double dMax)
        {
            double roundBy = 0.0;
            double diff = dMax - dMin;
            if (Math.Abs(diff) > 0)
            {
                roundBy = Math.Log10(Math.Abs(diff));
                roundBy = Math.Floor(roundBy) - 2;
                return Math.Pow(10, roundBy);
            }
            return 1;

        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                destructor();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
