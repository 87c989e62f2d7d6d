using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.Controls
{
	/// <summary>
	/// A GridItem which represents a category of properties. For example the built in categories such as Design and Behavior
	/// </summary>
    public class PropertyCategoryGridItem : PropertyGridItem
    {
		/// <summary>
		/// Constructor
		/// </summary>
        public PropertyCategoryGridItem(PropertyGrid owner, PropertyGridItem parent, string categoryName, PropertyGridItem[] children)
            : base(owner, parent)
        {
			// A category name may carry a '|' suffix. Only the part before it is the name.
			PropertyName = categoryName.Split('|')[0];

			// Takes the first SuggestedCategoryOrder entry whose part before '|' equals
			// categoryName. For example, "Layout|Page layout" gives the label "Page layout".
			string categoryOrderName = owner.SuggestedCategoryOrder.Cast<string>().FirstOrDefault(x => x.Split('|')[0].Equals(categoryName));
			if (!string.IsNullOrEmpty(categoryOrderName) && categoryOrderName.Split('|').Length > 1)
			{
				PropertyLabel = categoryOrderName.Split('|')[1];
			}
			else
			{
				// When no entry supplies a label, the whole categoryName, including any '|' part,
				// becomes the label.
				PropertyLabel = categoryName;
			}


			// With null or empty children, childCollection is left as the base class set it.
			if ((children != null) && (children.Length > 0))
			{
				for (int i = 0; i < children.Length; i++)
				{
					// Every child is reparented, hidden ones included, before the hidden ones are
					// filtered out below.
					children[i].Parent = this;
				}

				if (childCollection == null)
				{
					childCollection = new ObservableCollection<PropertyGridItem>();
				}
				childCollection.Clear();
				foreach (PropertyGridItem item in children)
				{
                    if (item.IsHidden)
                    {
                        continue;
                    }
					childCollection.Add(item);
				}
			}
		}

        /// <summary>
        /// Whether the propertycategory grid item has any custom editors.
        /// </summary>
        /// <value><c>true</c> if custom editor has been found; otherwise, <c>false</c>.</value>
        public bool HasCustomEditor
        {
            get
            {
                return Owner != null && Owner.FindCategoryEditor(PropertyName) != null;
            }
        }

        /// <summary>
        /// The CategoryTemplate for the category. This template can be specified from the application using the
        /// <see cref="PropertyGrid.CategoryEditors">CategoryEditors</see> property.
        /// </summary>
        public System.Windows.DataTemplate CategoryTemplate
        {
            get
            {
                if (Owner != null)
                {
                    var editor = Owner.FindCategoryEditor(PropertyName);
                    return editor != null ? editor.EditorTemplate : null;
                }
                
                return null;
            }
        }

        /// <summary>
        /// The PropertyType.
        /// </summary>
        public override System.Type PropertyType
        {
            get
            {
                return typeof(void);
            }
        }

        /// <summary>
        /// The GetChildValueOwner.
        /// </summary>
        /// <returns>The owner.</returns>
        public override object GetChildValueOwner()
        {
            // A category has no value of its own, so children read from the object the parent
            // holds.
            return Parent.PropertyValue;
        }
    }
}
