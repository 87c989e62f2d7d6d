namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Reflection;
    using System.Linq;


    /// <summary>
    /// Base class for all Property Grid items
    /// </summary>
    public abstract class PropertyGridItem : IDataErrorInfo, ITypeDescriptorContext, INotifyPropertyChanged, IPropertyItem
    {
        /// <summary>
        /// Owner of property grid item
        /// </summary>
        public PropertyGrid Owner;

        /// <summary>
        /// Parent of the Property Grid item
        /// </summary>
        private PropertyGridItem parent;

        /// <summary>
        /// The child collection
        /// </summary>
        protected ObservableCollection<PropertyGridItem> childCollection;

        /// <summary>
        /// Type converter used by the parent to convert the objects value to a string or conversely
        /// </summary>
        protected TypeConverter converter;

        /// <summary>
        /// User wants this set to read only
        /// </summary>
        private bool forceReadOnly;

        /// <summary>
        /// User wants this field to appear as if it has children, though the children objects have not been discovered
        /// </summary>
        private bool isExpandable;

        /// <summary>
        /// User wants to indicate this field should be hidden
        /// </summary>
        private bool isHidden;


        /// <summary>
        /// Name of the property
        /// </summary>
        private string propertyName = "";

        /// <summary>
        /// Sort type of the property grid
        /// </summary>
        private PropertyGrid.PropertySort sortType = PropertyGrid.PropertySort.NoSort;
        #region Constructors

        /// <summary>
        /// Base Property Grid items constructor, typically subclassed
        /// </summary>
        /// <param name="owner">PropertyGridView that the item will be displayed in</param>
        /// <param name="Parent">Parent of the item</param>
        protected PropertyGridItem(PropertyGrid owner, PropertyGridItem Parent)
        {            
            this.IsExpandedByDefault = false;
            // Created here so a custom filter can record hidden names without a null check; the
            // root item may later replace it with the list from HiddenPropertiesAttribute.
            this.HiddenProperties = new List<string>();
            // No children exist yet at construction, so the setter's re-parenting loop does
            // nothing here.
            this.Parent = Parent;         
            this.Owner = owner;
            // Every item starts in "Misc" until something assigns a category, so categorized
            // sorting always has a group to put it in.
            this.PropertyCategory = "Misc";
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Property label (may or may not be display name)
        /// </summary>
        public string PropertyLabel { get; set; }

        /// <summary>
        /// Property identifier
        /// </summary>
        public string PropertyId { get; set; }


        /// <summary>
        /// ErrorMessage 
        /// </summary>
        public string ErrorMessage { get; set; }


        /// <summary>
        /// The name of the Property, for example, the name of the 
        /// Field or Property.
        /// </summary>
        public virtual string PropertyName
        {
            get
            {
                return propertyName;
            }

            protected set
            {
                propertyName = value;
            }
        }

        /// <summary>
        /// Description of the property
        /// </summary>
        public virtual string PropertyDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Category of the property for Categorized sorting
        /// </summary>
        public virtual string PropertyCategory { get; set; }


        /// <summary>
        /// Parent PropertyGridItem
        /// </summary>
        public virtual PropertyGridItem Parent
        {
            get
            {
                return parent;
            }

            internal set
            {
                // An item that is its own parent would make IsReadOnly, IsHidden and GetService
                // recurse without end, so that assignment is ignored.
                if (value == this)
                    return;

                this.parent = value;
                // Already discovered children are pointed back at this item when it gets a new
                // parent; setting a null parent leaves them as they are.
                if (value != null && childCollection != null)
                {
                    for (int i = 0; i < childCollection.Count; i++)
                    {
                        childCollection[i].Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// TreeView item parent
        /// </summary>
        public IPropertyItem ParentItem
        {
            get { return Parent; }
        }

        /// <summary>
        /// The value of the property -- for example, the Value of a Property
        /// in a .NET class that exposes Properties.
        /// </summary>
        public virtual object PropertyValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value of the property as a string
        /// </summary>
        public virtual string TextValue
        {
            get
            {
                // A null value gives null text, not an empty string, and no converter is asked.
                if (PropertyValue == null)
                    return null;

                string val = null;
                TypeConverter converter = this.TypeConverter;
                // A converter that is missing or throws is ignored; the text then falls back to
                // ToString().
                try
                {
                    val = converter.ConvertToString(this, PropertyValue);
                }
                catch (Exception)
                {
                    // No Op
                }

                if (val == null)
                    val = PropertyValue.ToString();

                return val;
            }
            set
            {
                // String properties take the text as it is, with no conversion.
                if (this.PropertyType == typeof(string) || this.PropertyType == typeof(string))
                {
                    PropertyValue = value;
                    return;
                }
                // Without a converter that reads strings, the value stays unchanged; an exception
                // from ConvertFrom is not caught here.
                if (TypeConverter.CanConvertFrom(typeof(string)))
                    PropertyValue = TypeConverter.ConvertFrom(value);

                // if this doesn't work, it's the same as before, no harm done
            }
        }


        /// <summary>
        /// Type of the property itself
        /// </summary>
        public virtual Type PropertyType
        {
            get
            {
                // The type comes from the current value, not from the declared member: a null
                // value gives null, and a derived instance gives its own runtime type.
                var val = PropertyValue;
                if (val != null)
                    return val.GetType();
                return null;
            }
        }
        /// <summary>
        /// The TypeConverter instance that's used to convert back and forth from string values or
        /// to display a foldout or dropdown list for editing the value.
        /// This converter is cached in the converter property instance.
        /// </summary>
        protected virtual TypeConverter TypeConverter
        {
            get
            {
                // The converter is resolved once and kept; giving the property a value of another
                // type later does not replace it.
                if (converter == null)
                {
                    object val = PropertyValue;
                    if (val == null)
                    {
                        // With a null value the base PropertyType is also null, so the converter
                        // stays null unless a subclass reports a type.
                        if (PropertyType != null)
                            converter = TypeDescriptor.GetConverter(PropertyType);
                    }
                    else
                        converter = TypeDescriptor.GetConverter(val);
                }
                return converter;
            }
        }

        /// <summary>
        /// Retrieves the owner of the value (not the property), for example the object that implements
        /// IPerPropertyBrowsing and has this value displayed in the Property Grid.
        /// </summary>
        /// <returns></returns>
        public virtual object GetValueOwner()
        {
            // An item without a parent owns its own value; every other item asks its parent for
            // the owner of its children.
            if (Parent == null)
                return PropertyValue;
            else
                return Parent.GetChildValueOwner();
        }

        /// <summary>
        /// Retrieves the owner of this value's child objects, this method is overiden by the RootPropertyGridItem
        /// to return the SelectedObject, without this override the Children of the SelectedObject will not
        /// display properly.
        /// </summary>
        /// <returns></returns>
        public virtual object GetChildValueOwner()
        {
            return this.PropertyValue;
        }

       
        /// <summary>
        /// Attributes asociated with the property (via Attributes interface)
        /// </summary>
        internal virtual AttributeCollection Attributes
        {


            get
            {
                // These are the attributes of the value's runtime type, not of the member that
                // holds the value.
                return TypeDescriptor.GetAttributes(PropertyType);
            }
        }
        #endregion

        #region Property Flags
        /// <summary>
        /// Specifies whether this item, its parent or any of its children can be edited (this is an 
        /// additional method of making the element Read Only)
        /// </summary>
        protected virtual bool ForceReadOnly
        {
            set
            {
                forceReadOnly = value;
            }
        }

        /// <summary>
        /// Specifies whether this item, its parent or any of its children can be edited
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Read-only state is inherited: any read-only ancestor locks this item, and
                // forceReadOnly can only add a lock, never lift a parent's lock.
                bool parentReadOnly = false;
                if (Parent != null && Parent != null)
                    parentReadOnly = Parent.IsReadOnly;

                return forceReadOnly | parentReadOnly;
            }
        }
        /// <summary>
        /// Specifies whether the Property Grid Item should expand by default if it has
        /// children objects to display
        /// </summary>
        public bool IsExpandedByDefault { get; set; }

        /// <summary>
        /// Specifies whether this property, and all its children can be expanded
        /// </summary>
        public bool IsExpandable
        {
            // An item counts as expandable when it is flagged so or when children have already
            // been discovered.
            get { return isExpandable || this.HasChildren; }
            set { isExpandable = value; }
        }

        /// <summary>
        /// Determines whether an array is displayed in the property grid
        /// </summary>
        public bool IsArray
        {
            get
            {
                return this.PropertyType != null && this.PropertyType.IsArray;
            }
        }

        /// <summary>
        /// Specifies whether this property, or its parents are hidden, this property
        /// should not be displayed
        /// </summary>
        public bool IsHidden
        {
            get
            {
                // Hidden state is inherited in the same way: any hidden ancestor hides this item.
                bool parentHidden = false;
                if (Parent != null && Parent != null)
                    parentHidden = Parent.IsHidden;

                return isHidden | parentHidden;
            }
        }

        /// <summary>
        /// Toggle the hidden state of the Property Grid Item
        /// </summary>
        public bool HideProperty
        {
            set { isHidden = value; }
        }
        #endregion

        #region Children handling

        /// <summary>
        /// Determines if the item has any children
        /// </summary>
        public virtual bool HasChildren
        {
            get
            {
                if (this.childCollection != null && this.childCollection.Count > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Make sure the children collection exists is proper, and is sorted correctly
        /// </summary>
        public virtual ObservableCollection<PropertyGridItem> Children
        {
            get
            {
                // sort or unsort
                if (HasChildren)
                {
                    // Reading Children brings the order into line lazily: when the parent's sort
                    // mode differs, this item takes that mode and re-sorts, or for NoSort drops
                    // the collection so discovery below rebuilds it in descriptor order.
                    if (Parent != null)
                    {
                        if (Parent.SortType != SortType)
                        {
                            SortType = Parent.SortType;

                            if (SortType != PropertyGrid.PropertySort.NoSort)
                                SortChildren(SortType);
                            else
                            {
                                childCollection.Clear();
                                childCollection = null;
                            }
                        }
                    }
                    else  // Parent null
                    {
                        // With no parent, the first child's SortType records the mode the children
                        // were last sorted with; a mismatch means this item's SortType has changed
                        // since then.
                        if (this.SortType != this.childCollection[0].SortType)
                        {
                            if (this.SortType != PropertyGrid.PropertySort.NoSort)
                                this.SortChildren(this.SortType);
                            else
                            {
                                this.childCollection.Clear();
                                this.childCollection = null;
                            }
                        }
                    }
                }

                // Null means never discovered or reset, so reading Children can run type
                // descriptors and property getters.
                if (childCollection == null)
                {

                    childCollection = new ObservableCollection<PropertyGridItem>();
                    DiscoverProperties(SortType);
                }

                return childCollection;
            }
        }

        /// <summary>
        /// Sort type of the child properties
        /// </summary>
        public virtual PropertyGrid.PropertySort SortType
        {
            get
            {
                return sortType;
            }
            protected set
            {
                sortType = value;
            }
        }

        /// <summary>
        /// List of strings that contain the property names that must be hidden
        /// </summary>
        public List<string> HiddenProperties { get; protected set; }

        /// <summary>
        /// Specifies whether the value of the property failed validation
        /// </summary>
        public bool HasError { get; set; }

        #endregion

        #region Property value handling

        /// <summary>
        /// Invalidate the cache of the property Ref, in the case that the property
        /// value has changed
        /// </summary>
        public void InvalidatePropertyValue(string propertyName)
        {
            // A null or empty name, or a name equal to this item's PropertyLabel, refreshes this
            // item; any other name is passed down unchanged to look for a matching item.
            if (propertyName == null||
                propertyName.Length == 0  || this.PropertyLabel == propertyName)
            {
                this.NotifyPropertyChanged("PropertyValue");
                this.NotifyPropertyChanged("TextValue");

                // Clearing the name makes every descendant refresh as well.
                propertyName = null;  // do not invalidate anymore properties
            }

            // Only children that have already been discovered are visited; HasChildren does not
            // start discovery.
            if (this.HasChildren)
            {
                foreach (PropertyGridItem item in childCollection)
                {
                    item.InvalidatePropertyValue(propertyName);
                }
            }
        }

        /// <summary>
        /// Loads properties for a parent item and creates new PropertyItem elements to hold
        /// those properties. 
        /// </summary>
        protected virtual void DiscoverProperties(PropertyGrid.PropertySort sortType = PropertyGrid.PropertySort.NoSort)
        {
            // The collection is cleared first, so a null value leaves the item with no children.
            this.childCollection.Clear();

            var val = this.PropertyValue;
            Type valueType = this.PropertyType;

            if (val == null)
                return;

            PropertyDescriptorCollection props = null;
            Attribute[] attrs = null;
            // Properties are taken from the first source that gives them: the converter, then
            // ICustomTypeDescriptor, then TypeDescriptor.
            if (TypeConverter.GetPropertiesSupported())
            {
                props = TypeConverter.GetProperties(this, val, attrs);
            }
            else if (val is ICustomTypeDescriptor)
            {
                props = ((ICustomTypeDescriptor)val).GetProperties();
            }
            else
            {
                props = TypeDescriptor.GetProperties(val);
            }

            if (props == null)
                return;
            // if there are no children (or too few sub properties) and this is an array 
            // add children for every array element
            PropertyGridItem[] propItems = null;
            if (props == null || props.Count == 0)
            {
                // An array that exposes no properties gets one child per element; for example, a
                // 3-element array yields children for indices 0, 1 and 2.
                if (valueType != null && valueType.IsArray && val != null)
                {
                    propItems = new PropertyGridItem[((Array)val).Length];
                    for (int i = 0; i < propItems.Length; i++)
                    {
                        propItems[i] = new ArrayElementPropertyGridItem(Owner, this, i);
                    }
                    goto orderProperties;
                }
            }

            var isCreated = TypeConverter.GetCreateInstanceSupported(this);
            propItems = new PropertyGridItem[props.Count];
            int count = 0;
            foreach (PropertyDescriptor basepropDescriptor in props)
            {
                PropertyGridItem childItem = null;

                // avoid indexed properties, which are likely to fail with invalidoperationexception if we retrieve them
                bool isIndexed = false;
                // Each property is read once as a probe; any exception drops it, so properties
                // whose getters throw never appear.
                try
                {
                    object owner = val;
                    // An ICustomTypeDescriptor can route a property to another owner object, so
                    // both the probe and the filter read through that owner.
                    if (val is ICustomTypeDescriptor)
                        owner = ((ICustomTypeDescriptor)val).GetPropertyOwner(basepropDescriptor);
                    basepropDescriptor.GetValue(owner);
                }
                catch (Exception)
                {
                    isIndexed = true;
                }

                if (!isIndexed)
                {
                    childItem = new PropertyDescriptorGridItem(Owner, this, basepropDescriptor);



                    // The custom filter sees each child together with its real owner and can hide
                    // it, which also records its name in the parent's HiddenProperties, or lock it
                    // read-only.
                    if (Owner.CustomFilter != null)
                    {
                        object owner = val;
                        if (val is ICustomTypeDescriptor)
                            owner = ((ICustomTypeDescriptor)val).GetPropertyOwner(basepropDescriptor);

                        DataFilterEventArgs e = new DataFilterEventArgs();
                        Owner.CustomFilter.Filter(owner, childItem, e);

                        if (e.IsHidden)
                        {
                            if (childItem.Parent != null)
                                childItem.Parent.HiddenProperties.Add(childItem.PropertyName);
                            childItem = null;  // do not add to the list of properties                            
                            continue;
                        }

                        if (e.IsReadOnly)
                        {
                            childItem.ForceReadOnly = true;
                        }
                    }

                    // Skipped and filtered properties leave trailing nulls in propItems; the add
                    // loop below drops them.
                    propItems[count++] = childItem;
                }
            }

            orderProperties:
            if (this.IsExpandable)
            {
                foreach (PropertyGridItem prop in propItems)
                {
                    if (prop != null && !prop.IsHidden)
                        this.childCollection.Add(prop);
                }
            }
            else
                this.childCollection.Clear();

            // Note: The Alphabetized ordering takes place after we discover all properties, because we
            // have to suck in all the properties to get the parenthesized items in front.
            
            if (HasChildren && sortType != PropertyGrid.PropertySort.NoSort)
            {
                SortChildren(sortType);
            }
        }

        /// <summary>
        /// Child collection PropertySort comparer object
        /// </summary>
        protected static IComparer<PropertyGridItem> DisplayNameComparer = new DisplayNameSortComparer();

        /// <summary>
        /// Class that compares PropertyGridItems by property name
        /// </summary>
        public class DisplayNameSortComparer : IComparer<PropertyGridItem>
        {
            public int Compare(PropertyGridItem x, PropertyGridItem y)
            {
                // The comparison ignores case under the current culture, so names that differ only
                // in case sort as equal.
                return string.Compare(x.PropertyName, y.PropertyName, true, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Sorts the child items in the category
        /// </summary>
        /// <param name="sortType">PropertySort mode</param>
        protected virtual void SortChildren(PropertyGrid.PropertySort sortType)
        {
            PropertyGridItem[] props = childCollection.ToArray();
            Type type = this.PropertyType;

            // Only the Alphabetical flag reorders children here; in any other mode the collection
            // is left as it is.
            if ((sortType & PropertyGrid.PropertySort.Alphabetical) != 0)
            {
                // we can't sort indexed properties
                if (type == null || !type.IsArray)
                {
                    Array.Sort(props, DisplayNameComparer);
                }

                props = SortParenProperties(props);

                this.childCollection.Clear();
                foreach (PropertyGridItem item in props)
                {
                    // Stamping the mode on each child lets a later read of Children see matching
                    // modes and skip re-sorting.
                    item.SortType = SortType;

                    // need to check here to see if this property is marked as hidden
                    // if it is, make it hidden and do not add it to the collection
                    if (!item.IsHidden)
                        this.childCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// Sorts the child properties by undoing the "Parenthesized" name
        /// </summary>
        /// <param name="props"></param>
        /// <returns></returns>
        private PropertyGridItem[] SortParenProperties(PropertyGridItem[] props)
        {
            // move the parenthesized props to the top of the list.
            // they are just going to be the first n elements, so check the first and just move on
            // if there are none
            PropertyGridItem[] pSearch = null;
            int pSearchCount = 0;
            // This is a stable partition: [A, (B), C, (D)] becomes [(B), (D), A, C]. Every item
            // needs a non-null PropertyDescriptor for the attribute lookup.
            for (int i = 0; i < props.Length; i++)
            {
                if (((ParenthesizePropertyNameAttribute)props[i].PropertyDescriptor.Attributes[typeof(ParenthesizePropertyNameAttribute)]).NeedParenthesis)
                {
                    if (pSearch == null)
                        pSearch = new PropertyGridItem[props.Length];

                    // pSearch has the full length, so the remaining items fit behind the
                    // parenthesized ones.
                    pSearch[pSearchCount++] = props[i];
                    props[i] = null;
                }
            }

            // copy the rest of the values in
            if (pSearchCount > 0)
            {
                for (int i = 0; i < props.Length; i++)
                {
                    if (props[i] != null)
                        pSearch[pSearchCount++] = props[i];
                }

                props = pSearch;
            }
            return props;
        }

        #endregion

        #region ITypeDescriptorContext Interface

        /// <summary>
        /// Associated Component object
        /// </summary>
        public virtual IComponent Component
        {
            get
            {
                // The lookup walks up the ancestors until an owner turns out to be an IComponent.
                object obj = GetValueOwner();
                if (obj is IComponent)
                    return (IComponent)obj;

                if (Parent != null)
                    return Parent.Component;
                else
                    return null;
            }
        }

        /// <summary>
        /// Associated component object (via ITypeDescriptorContext)
        /// </summary>
        public IContainer Container
        {
            get
            {
                IComponent c = Component;
                if (c != null)
                {
                    // the container is reached through the component's Site
                    ISite site = c.Site;
                    // A component without a Site has no container, so null is returned.
                    if (site != null)
                        return site.Container;
                }
                return null;
            }
        }

        /// <summary>
        /// Associated instance object that's being edited
        /// </summary>
        public object Instance
        {
            get
            {
                object owner = GetValueOwner();
                // When this item's owner is null, the nearest ancestor's instance is used instead.
                if (Parent != null && owner == null)
                    return Parent.Instance;

                return owner;
            }
        }

        /// <summary>
        /// Specifies that the value owner has changed
        /// </summary>
        public void OnComponentChanged()
        {
            IComponentChangeService CompSrv = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (CompSrv != null)
                CompSrv.OnComponentChanged(this.PropertyValue, this.PropertyDescriptor, null, null);
        }

        /// <summary>
        /// Specifies that the value owner is about to change
        /// </summary>
        /// <returns></returns>
        public bool OnComponentChanging()
        {
            IComponentChangeService change = (IComponentChangeService)GetService(typeof(IComponentChangeService));

            if (change != null)
            {
                try
                {
                    change.OnComponentChanging(this.PropertyValue, this.PropertyDescriptor);
                }
                catch (CheckoutException E)
                {
                    // A canceled checkout refuses the change, and the caller gets false; any other
                    // checkout exception is thrown again.
                    if (E == CheckoutException.Canceled)
                        return false;
                    throw E;
                }
            }
            return true;
        }

        /// <summary>
        /// Retrieves another service (via the GetService interface)
        /// This method retrieves the specified service by delegating the request to the parent
        /// container until the top level container is hit.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // Only a request for PropertyGridItem is answered, by the first item asked; every
            // other type is passed up to the root, which returns null.
            if (serviceType == typeof(PropertyGridItem))
                return this;

            if (Parent != null)
                return Parent.GetService(serviceType);

            return null;
        }
        #endregion

        #region PropertyDescriptor public properties. These are usefull when we cannot convert IPropertyItem to PropertyItemBase

        /// <summary>
        /// Associated property descriptor
        /// </summary>
        public virtual PropertyDescriptor PropertyDescriptor
        {
            get
            {
                // The base item has no descriptor; items backed by a PropertyDescriptor override
                // this.
                return null;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Forwards the Property Changed event
        /// </summary>
        /// <param name="property">Property that changed</param>
        protected void NotifyPropertyChanged(string property)
        {
            // The handler is copied to a local first, so an unsubscribe between the check and the
            // call cannot cause a null call.
            var h = this.PropertyChanged;
            if (h != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(property);
                h(this, e);
            }
        }

        public string Error
        {
            // The object-level error is always empty; per-property messages come from the indexer.
            get { return string.Empty; }
        }


        public string this[string columnName]
        {
            get
            {
                // columnName is not used: the instance is asked about PropertyId, so every column
                // of this item shows the same message.
                if (Instance is IDataErrorInfo)
                    return (Instance as IDataErrorInfo)[PropertyId];

                return string.Empty;
            }
        }
    }
}
