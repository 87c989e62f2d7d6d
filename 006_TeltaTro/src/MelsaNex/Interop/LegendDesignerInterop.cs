/*
 * Converts legend-designer values to and from their native counterparts: order enums in both
 * directions, small theme-type rules, and a guarded native symbol substitution. The order
 * conversions write through pointers and return false, leaving the target unwritten, for a null
 * target or an unmapped value.
 */
using TeltaTro.MelsaNex.Controls;
using System.Runtime.CompilerServices;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class LegendDesignerInterop
    {
         public static unsafe void GetSubtituteSymbol(SYMBOL* symSource, SYMBOL* symDest)
        {
            // Both pointers must be non-null; otherwise nothing is written to symDest.
            if (symSource != null && symDest != null)
            {
                Module1.FontSymbolGetSubtituteSymbol(symSource, symDest);
            }
        }

        public static int InRangeFromInRow(byte themtype, int inRow)
        {
            // Theme types 1, 2 and 3 add one: themtype 2 with inRow 4 gives 5, while themtype 0
            // with inRow 4 gives 4.
            return inRow + ((themtype != 1 && themtype != 2 && themtype != 3) ? 0 : 1);
        }

        public static bool ThemeHasAllOthers(byte themtype)
        {
            // Only theme types 0 and 5 return true.
            return themtype == 0 || themtype == 5;
        }

        public static unsafe bool ConvertLegendOrderToLDOrder(LegendOrder inOrder, Order* outOrder, bool bSortAlphabeticOrder)
        {
            if (outOrder == null)
            {
                return false;
            }
            // bSortAlphabeticOrder affects only ascending and descending; ascending with the flag
            // set gives AlphabeticalAscending.
            if (inOrder == LegendOrder.ORDER_ASCENDING)
            {
                *outOrder = (!bSortAlphabeticOrder) ? Order.Ascending : Order.AlphabeticalAscending;
            }
            else if (inOrder == LegendOrder.ORDER_DESCENDING)
            {
                *outOrder = (!bSortAlphabeticOrder) ? Order.Descending : Order.AlphabeticalDescending;
            }
            else if (inOrder == LegendOrder.ORDER_NATURAL)
            {
                *outOrder = Order.Natural;
            }
            else
            {
                // Any value other than the four handled orders returns false without writing
                // outOrder.
                if (inOrder != LegendOrder.ORDER_SHOW_UNASSIGNED_FIRST)
                {
                    return false;
                }
                *outOrder = Order.UnassignedFirst;
            }

            return true;
        }

        public static unsafe bool ConvertLDOrderToLegendOrder(Order inOrder, LegendOrder* outOrder)
        {
            if (outOrder == null)
            {
                return false;
            }

            switch (inOrder)
            {
                // Alphabetical and plain variants collapse to the same legend order, so
                // AlphabeticalAscending converted here and back gives Ascending unless the caller
                // passes bSortAlphabeticOrder again.
                case Order.AlphabeticalAscending:
                case Order.Ascending:
                    *outOrder = LegendOrder.ORDER_ASCENDING;
                    break;

                case Order.AlphabeticalDescending:
                case Order.Descending:
                    *outOrder = LegendOrder.ORDER_DESCENDING;
                    break;

                case Order.Natural:
                    *outOrder = LegendOrder.ORDER_NATURAL;
                    break;

                case Order.UnassignedFirst:
                    *outOrder = LegendOrder.ORDER_SHOW_UNASSIGNED_FIRST;
                    break;

                default:
                    return false;
            }
            return true;
        }
    }
}
