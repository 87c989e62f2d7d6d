namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A GridItem for one property of the parent's value, read and written through its PropertyDescriptor.
    /// </summary>
    public class PropertyDescriptorGridItem : PropertyGridItem
    {
        private readonly PropertyDescriptor descriptor;

        /// <summary>
        /// Constructor for items that hold their own value (array elements)
        /// </summary>
        public PropertyDescriptorGridItem(PropertyGrid owner, PropertyGridItem parent)
            : base(owner, parent)
        {
        }

        /// <summary>
        /// Constructor for a property described by a PropertyDescriptor
        /// </summary>
        public PropertyDescriptorGridItem(PropertyGrid owner, PropertyGridItem parent, PropertyDescriptor descriptor)
            : base(owner, parent)
        {
            this.descriptor = descriptor;
            PropertyId = descriptor.Name;
            PropertyLabel = descriptor.DisplayName;
            PropertyDescription = descriptor.Description;
            PropertyCategory = descriptor.Category;
            ForceReadOnly = descriptor.IsReadOnly;
            HideProperty = !descriptor.IsBrowsable || (parent != null && parent.HiddenProperties.Contains(descriptor.Name));
            converter = descriptor.Converter;
            if (converter != null && converter.GetPropertiesSupported(this))
                IsExpandable = true;
            var expanded = descriptor.Attributes[typeof(ExpandedAttribute)] as ExpandedAttribute;
            if (expanded != null)
                IsExpandedByDefault = expanded.IsExpanded;
        }

        public override PropertyDescriptor PropertyDescriptor
        {
            get { return descriptor; }
        }

        public override string PropertyName
        {
            get { return descriptor != null ? descriptor.Name : base.PropertyName; }
        }

        public override Type PropertyType
        {
            get { return descriptor != null ? descriptor.PropertyType : base.PropertyType; }
        }

        public override object PropertyValue
        {
            get { return descriptor != null ? descriptor.GetValue(PropertyOwner) : base.PropertyValue; }
            set
            {
                if (descriptor != null)
                    descriptor.SetValue(PropertyOwner, value);
                else
                    base.PropertyValue = value;
                InvalidatePropertyValue(null);
            }
        }

        internal override AttributeCollection Attributes
        {
            get { return descriptor != null ? descriptor.Attributes : base.Attributes; }
        }

        /// <summary>
        /// The object the descriptor reads from: the parent's value, or the owner it names for this property.
        /// </summary>
        private object PropertyOwner
        {
            get
            {
                object owner = GetValueOwner();
                var custom = owner as ICustomTypeDescriptor;
                return custom != null ? custom.GetPropertyOwner(descriptor) : owner;
            }
        }
    }
}
