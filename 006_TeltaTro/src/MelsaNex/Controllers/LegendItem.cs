/*
 * Holds one legend entry: either a single value or a from/to pair, plus a colour, an optional
 * count and a visibility flag, each exposed as a plain read/write property.
 */
namespace TeltaTro.MelsaNex.Controllers
{
    public class LegendItem
    {
        private string m_itemValue;

        private string m_itemValue2;

        private uint m_itemColor;

        private ulong? m_itemCount;

        private bool m_itemVisible;

        public string Value
        {
            get => m_itemValue;
            set => m_itemValue = value;
        }

        public string Value2
        {
            get => m_itemValue2;
            set => m_itemValue2 = value;
        }

        public uint Color
        {
            get => m_itemColor;
            set => m_itemColor = value;
        }

        /// <summary>
        /// Count is nullable, so an entry can carry no count at all, which is distinct from a count
        /// of zero.
        /// </summary>
        public ulong? Count
        {
            get => m_itemCount;
            set => m_itemCount = value;
        }

        public bool Visible
        {
            get => m_itemVisible;
            set => m_itemVisible = value;
        }

        /// <summary>
        /// from and to fill Value and Value2 for entries that describe a range.
        /// </summary>
        public LegendItem(string from, string to, uint color, ulong? count, bool visible)
        {
            m_itemValue = from;
            m_itemValue2 = to;
            m_itemColor = color;
            m_itemCount = count;
            m_itemVisible = visible;
        }

        public LegendItem(string value, uint color, ulong? count, bool visible)
        {
            m_itemValue = value;
            // Single-value entries store string.Empty in Value2 rather than null, so readers of
            // Value2 get a string either way.
            m_itemValue2 = string.Empty;
            m_itemColor = color;
            m_itemCount = count;
            m_itemVisible = visible;
        }
    }
}
