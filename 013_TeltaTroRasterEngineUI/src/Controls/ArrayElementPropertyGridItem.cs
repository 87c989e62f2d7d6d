using System;
using System.Globalization;

namespace TeltaTro.RasterEngine.UI.Controls
{
	/// <summary>
	/// A GridItem which represents the element of an Array
	/// </summary>
	public class ArrayElementPropertyGridItem : PropertyDescriptorGridItem
	{
		/// <summary>
		/// The index within the array held by this element
		/// </summary>
		protected int index;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ownerGrid">PropertyGrid</param>
		/// <param name="peParent">PropertyGridItem as parent</param>
		/// <param name="index">The index within the array held by this element.</param>
		public ArrayElementPropertyGridItem(PropertyGrid ownerGrid, PropertyGridItem peParent, int index)
            : base(ownerGrid, peParent)
		{
			this.index = index;
		}

        /// <summary>
        /// PropertyName
        /// </summary>
        public override string PropertyName
		{
			get
			{
                // The label is the bracketed index, formatted with the current culture, for
                // example "[3]".
                return "[" + index.ToString(CultureInfo.CurrentCulture) + "]";
			}
		}

        /// <summary>
        /// PropertyType
        /// </summary>
        public override System.Type PropertyType
		{
			get
			{
				// The parent's PropertyType must be the array type. For example, int[] gives int.
				return this.Parent.PropertyType.GetElementType();
			}
		}
        /// <summary>
        /// Value of the element from the array
        /// </summary>
        public override object PropertyValue
		{
			get
			{
				// Reads and writes go straight into the owning array at this index. An index
				// outside its bounds throws IndexOutOfRangeException.
				return ((Array)GetValueOwner()).GetValue(index);
			}
			set
			{
                ((Array)GetValueOwner()).SetValue(value, index);
			}
		}

	}
}
