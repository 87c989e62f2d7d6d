using System;
using System.Windows;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// This attribute is used on a property with type of <see cref="Object"/> or <see cref="System.Collections.ObjectModel.Collection{T}"/>.
    /// Use this attribute to specify a custom editor control and how it should be displayed.
    /// </summary>
    /// <remarks>
    /// A blank or null editorControlType will negate a parent custom editor type settings.
    /// </remarks>
    public class CustomTypeEditorAttribute : Attribute
    {
        private CustomTypeEditor customEditor;

        /// <summary>
        /// Gets or sets the custom editor.
        /// </summary>
        public CustomTypeEditor CustomEditor
        {
            get { return customEditor; }
            set { customEditor = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTypeEditorAttribute"/> class.
        /// </summary>
        /// <param name="editorControlType">Type of the editor control.</param>
        /// <param name="panelType">Type of the panel.</param>
        public CustomTypeEditorAttribute(Type editorControlType, ItemDisplayPanelType panelType)
        {
            // The template is built once, when the attribute is constructed. A null or unparsable
            // editor type leaves EditorTemplate null, but PanelType is still set.
            customEditor = new CustomTypeEditor();
            customEditor.EditorTemplate = CreateTemplate(editorControlType);
            customEditor.PanelType = panelType;
        }

        private DataTemplate CreateTemplate(Type viewType)
        {
            try
            {
                // The {0} placeholder receives the view type's short name. The doubled braces
                // survive String.Format as a literal {Binding ...}. Path=. hands the whole item to
                // the view as its DataContext.
                string template = "<DataTemplate>";
                template += "<Border MinHeight=\"26\" Padding=\"0\" >";
                template += "<v:{0} DataContext=\"{{Binding Path=., Mode=TwoWay}}\" />";
                template += "</Border></DataTemplate>";

                if (viewType != null)
                {
                    string xamlTemplate = String.Format(template, viewType.Name);
                    ParserContext context = new ParserContext();
                    context.XamlTypeMapper = new XamlTypeMapper(new string[0]);
                    // Prefix "v" maps to the view's CLR namespace and assembly, so the parser can
                    // resolve the type by its short name.
                    context.XamlTypeMapper.AddMappingProcessingInstruction("v", viewType.Namespace, viewType.Assembly.FullName);
                    context.XamlTypeMapper.AddMappingProcessingInstruction("generics", "System.Collections.Generic", "mscorlib");
                    context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                    context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                    // These entries tie the prefixes used in the markup to the mapping names
                    // registered above.
                    context.XmlnsDictionary.Add("generics", "generics");
                    context.XmlnsDictionary.Add("v", "v");
                    return (DataTemplate)XamlReader.Parse(xamlTemplate, context);
                }
            }
            catch (Exception)
            {
            }
            // Reached for a null type or any parse failure, so building the template never throws
            // out of the attribute constructor.
            return null;
        }

    }
}
