using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Sorts grid items by their names, as given in a parallel array of keys.
    /// </summary>
    internal static class StringSorter
    {
        public static void Sort(string[] keys, PropertyGridItem[] items)
        {
            Array.Sort(keys, items, StringComparer.CurrentCulture);
        }
    }
}
