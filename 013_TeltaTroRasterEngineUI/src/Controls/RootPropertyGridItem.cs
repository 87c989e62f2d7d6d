namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;


    /// <summary>
    /// Root item contain the top level new PropertyGridItem that contains the parent object/properties, actually exposed to
    /// the user. Unlike standard PropertyItem objects this object has no parent, and contains the collection of
    /// properties as well as will return the SelectedObject when the GetValueOwner member is called
    /// </summary>
    public class RootPropertyGridItem : PropertyGridItem
    {
        #region Constructors

        /// <summary>
        /// Root item constructor, intended only for PropertyGrid
        /// </summary>        
        internal RootPropertyGridItem()
            : base(null, null)
        {
        }

        /// <summary>
        /// Helper function for creating and setting up the root item
        /// </summary>
        public static RootPropertyGridItem Create(PropertyGrid owner, object selectedObject, PropertyGrid.PropertySort sortType)
        {
            // The root has no owner or parent when it is constructed; Owner is assigned below.
            RootPropertyGridItem item = new RootPropertyGridItem();
            
            item.PropertyValue = selectedObject;
            item.SortType = sortType;
            item.Owner = owner;
            // A null parent marks the root: it owns its own value and compares sort modes against
            // its first child.
            item.Parent = null;
            item.IsExpandable = true;    // only time this is purposefully set
                        
            // if the object has any attributes that we would like to know about, we need to collect
            // the information now.
            Attribute[] attrs = Attribute.GetCustomAttributes(selectedObject.GetType());
            for (int i = 0; i < attrs.Length; i++)
            {                
                if (attrs[i] is HiddenPropertiesAttribute)
                {
                    // This replaces the list created in the base constructor with the attribute's
                    // Properties.
                    item.HiddenProperties = (attrs[i] as HiddenPropertiesAttribute).Properties;
                }
                else if (attrs[i] is DisplayNameAttribute)
                {
                    owner.Header = (attrs[i] as DisplayNameAttribute).DisplayName;
                }
            }

            return item;
        }
        #endregion

        /// <summary>
        /// re/sort the display
        /// </summary>
        /// <param name="sortType"></param>
        public void SortProperties(PropertyGrid.PropertySort sortType)
        {
            // SortType is set first because the SortChildren overrides read SortType rather than
            // the argument.
            SortType = sortType;
            SortChildren(sortType);
        }

        /// <summary>
        /// Categorizes the child items in the display
        /// </summary>
        internal void CategorizePropEntries()
        {
            // childCollection must already exist, which means Children has been read at least
            // once.
            if (childCollection.Count > 0)
            {
                PropertyGridItem[] propArray = new PropertyGridItem[childCollection.Count];
                childCollection.CopyTo(propArray, 0);

                // now process all these properties into categories
                if (SortType == PropertyGrid.PropertySort.Categorized)
                {
                    // Within each category, properties keep their current order; the Hashtable
                    // gives no order between categories, so they are sorted below.
                    Hashtable propertyCategories = new Hashtable();
                    for (int i = 0; i < propArray.Length; i++)
                    {
                        PropertyGridItem p = propArray[i];
                        String category = p.PropertyCategory;
                        ArrayList propList = (ArrayList)propertyCategories[category];
                        if (propList == null)
                        {
                            propList = new ArrayList();
                            propertyCategories[category] = propList;
                        }
                        propList.Add(p);
                    }

                    ArrayList parentProps = new ArrayList();
                    IDictionaryEnumerator de = propertyCategories.GetEnumerator();

                    while (de.MoveNext())
                    {
                        ArrayList curCategory = (ArrayList)de.Value;
                        if (curCategory != null)
                        {
                            string categoryName = (string)de.Key;
                            if (curCategory.Count > 0)
                            {
                                PropertyGridItem[] catPropArray = new PropertyGridItem[curCategory.Count];
                                curCategory.CopyTo(catPropArray, 0);
                                // A category item that fails to build is dropped, together with
                                // all its properties.
                                try
                                {
                                    parentProps.Add(new PropertyCategoryGridItem(Owner, this, categoryName, catPropArray));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }

                    propArray = new PropertyGridItem[parentProps.Count];
                    parentProps.CopyTo(propArray, 0);

                    string[] categories = new string[propArray.Length];
                    for (int i = 0; i < propArray.Length; i++)
                    {
                        PropertyGridItem item = propArray[i];
                        if (item != null)
                        {
                            categories[i] = item.PropertyName;
                        }
                    }

                    // Sort the categories

                    if (Owner.SuggestedCategoryOrder.Count <= 0)
                    {
                        StringSorter.Sort(categories, propArray);
                    }
                    else    // we have specified a category order, use it
                    {
                        // Each suggested entry, taking the text before the first '|', is swapped
                        // into the next front slot; for example [Misc, Layout, Color] with the
                        // order [Color, Layout] becomes [Color, Layout, Misc]. Categories not
                        // listed follow after.
                        int previousLocation = 0;
                        foreach (string item in Owner.SuggestedCategoryOrder)
                        {
                            for(int i = previousLocation; i<propArray.Length;i++)
                            {
                                if(propArray[i].PropertyName == item.Split('|')[0])
                                {
                                    PropertyGridItem old = propArray[i];
                                    propArray[i] = propArray[previousLocation];
                                    propArray[previousLocation] = old;
                                    previousLocation++;
                                }
                            }
                        }
                    }

                    // Re-add the categories to the collection in order
                    this.childCollection.Clear();
                    foreach (PropertyGridItem item in propArray)
                    {
                        // Hidden category items are left out.
                        if (!item.IsHidden)
                        {
                            this.childCollection.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the child items in the category
        /// </summary>
        /// <param name="sortType">PropertySort mode</param>
        protected override void SortChildren(PropertyGrid.PropertySort sortType)
        {
            if (SortType == PropertyGrid.PropertySort.Categorized)
            {
                // Grouping happens only once: if the first child is already a category item,
                // nothing is done.
                if (HasChildren && !(childCollection[0] is PropertyCategoryGridItem))
                {
                    CategorizePropEntries();
                }
            }
            // check current categorized state
            else
            {
                // Leaving categorized mode drops the category items; reading Children rediscovers
                // the flat properties before they are sorted.
                if (HasChildren && childCollection[0] is PropertyCategoryGridItem)
                {
                    childCollection.Clear();
                    childCollection = null;
                    int count = Children.Count;
                }

                base.SortChildren(sortType);                
            }

            
        }     
    }
}
