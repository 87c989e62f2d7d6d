/*
 * Picks the WPF DataTemplate that displays a property grid item's value. SelectTemplate checks the
 * item and its container, then FindDataTemplate tries several sources in turn: a
 * CustomTypeEditorAttribute among the property's attributes, the owning grid's editor for the
 * value type, resources keyed by the value type and its name, the same keys for each base type,
 * and finally a "default" key. Every resource lookup goes through TryFindDataTemplate, which
 * searches the element's resource tree first with the plain key and then with a key scoped to
 * PropertyGrid. CreateTemplate builds a template from a XAML string at run time.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// PropertyValueTemplateSelector is the DataTemplateSelector that controls how a given copy of the 
    /// Property Grid display properties
    /// </summary>
    public class PropertyValueTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Given a PropertyGridItem, make sure it has the proper type, and look up the template for
        /// the proper property
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item gets no template rather than an error, while any other object that is
            // not a PropertyGridItem throws.
            if (item == null)
                return null;

            PropertyGridItem prop = item as PropertyGridItem;
            if (prop == null)
                throw new ArgumentException("item must be of type PropertyGridItem");

            // Resource lookups need a FrameworkElement; for other containers the base selector is
            // given the raw property value, not the grid item.
            FrameworkElement element = container as FrameworkElement;
            if (element == null)
                return base.SelectTemplate(prop.PropertyValue, container);

            return FindDataTemplate(prop, element);
        }


        /// <summary>
        /// With useInPlaceVersion true, both editor sources are skipped and only the resource
        /// lookups run.
        /// </summary>
        protected virtual DataTemplate FindDataTemplate(PropertyGridItem property, FrameworkElement element, bool useInPlaceVersion = false)
        {
            DataTemplate template = null;

            // only inplace editor here as Normal will be handled by bound object
            if (!useInPlaceVersion)
            {
                // Exceptions while reading the attribute are swallowed, so a failing lookup just
                // falls through to the next source.
                try
                {
                    // see if we need a custom editor from the type 
                    var attr = (CustomTypeEditorAttribute)property.Attributes[typeof(CustomTypeEditorAttribute)];
                    if (attr != null && attr.CustomEditor != null)
                    {
                        template = attr.CustomEditor.EditorTemplate;
                    }
                }
                catch (Exception) { }
            }

            // The grid's own editor table is consulted only when no attribute editor was found and
            // the item has an owner grid.
            if (template == null && !useInPlaceVersion && property.Owner != null)
            {
                try
                {
                    var editor = property.Owner.FindEditor(property.PropertyType);
                    if (editor != null)
                        template = editor.EditorTemplate;
                }
                catch (Exception) { }
            }


            Type valueType = property.PropertyType;

            // For an Int32 value the keys tried are typeof(Int32) and "Int32", then ValueType and
            // "ValueType", then Object and "Object"; the loop stops there because Object has no
            // base type.
            if (template == null)
                template = TryFindDataTemplate(element, valueType);
            if (template == null && valueType != null)
                template = TryFindDataTemplate(element, valueType.Name);
            

            while (template == null && valueType != null && valueType.BaseType != null)
            {
                valueType = valueType.BaseType;

                template = TryFindDataTemplate(element, valueType);

                if (template == null && valueType != null)
                    template = TryFindDataTemplate(element, valueType.Name);                
            }

            // This is the last resort, used when no type-specific template exists, including when
            // the value type is null.
            if (template== null)
                template = TryFindDataTemplate(element, "default");
            


            return template;
        }

        /// <summary>
        /// Find our keyed (style) templates
        /// </summary>
        private static DataTemplate TryFindDataTemplate(FrameworkElement element, object dataTemplateKey)
        {
            // A null key comes from a null value type and cannot be looked up.
            if (dataTemplateKey == null)
                return null;

            // Step 1) Try to find a named DataTemplate
            object dt = element.TryFindResource(dataTemplateKey);

            // Step 2) If not found, then Try to find a typed DataTemplate
            if (dt == null)
            {
                // The second step wraps the same key in a ComponentResourceKey owned by
                // PropertyGrid, which reaches templates declared under that scoped key.
                dataTemplateKey = new ComponentResourceKey(typeof(PropertyGrid), dataTemplateKey);
                dt = element.TryFindResource(dataTemplateKey);
            }

            // A resource found under the key that is not a DataTemplate counts as not found.
            return dt as DataTemplate;
        }


        private DataTemplate CreateTemplate(Type viewModelType, Type viewType)
        {
            try
            {
                // Doubled braces become literal braces after formatting, so the binding markup
                // survives; {0} becomes the view type's name under the "v" prefix.
                var xaml = string.Format("<DataTemplate>" +
                                "<Border MinHeight=\"24\" Padding=\"0\" BorderBrush=\"{{Binding ElementName=propertiesHeader, Path=Background}}\" BorderThickness=\"0 0 0 1\">" +
                                "<v:{0} DataContext=\"{{Binding Path=., Mode=TwoWay}}\" />" +
                                "</Border>"+
                            "</DataTemplate>",
                            viewType.Name, viewModelType.Namespace, viewType.Namespace);


                // These entries map the "vm", "v" and "generics" prefixes to CLR namespaces and
                // assemblies so the parser can resolve elements such as v:TypeName.
                var context = new ParserContext();
                context.XamlTypeMapper = new XamlTypeMapper(new string[0]);
                context.XamlTypeMapper.AddMappingProcessingInstruction("vm", viewModelType.Namespace, viewModelType.Assembly.FullName);
                context.XamlTypeMapper.AddMappingProcessingInstruction("v", viewType.Namespace, viewType.Assembly.FullName);
                context.XamlTypeMapper.AddMappingProcessingInstruction("generics", "System.Collections.Generic", "mscorlib");

                context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                context.XmlnsDictionary.Add("generics", "generics");
                context.XmlnsDictionary.Add("vm", "vm");
                context.XmlnsDictionary.Add("v", "v");

                var template = (DataTemplate)XamlReader.Parse(xaml, context);
                // The template is tagged with the view model's full type name as its DataType.
                template.DataType = viewModelType.FullName;

                return template;
            }
            catch (Exception)
            {
            }
            // Any failure to build or parse the XAML results in null rather than an exception.
            return null;
        }

    }
}
