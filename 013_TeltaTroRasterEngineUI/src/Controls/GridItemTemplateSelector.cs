/*
 * Picks the DataTemplate for each item shown in the property grid. SelectTemplate admits only
 * PropertyGridItem instances, returning null for a null item and throwing for any other type. It
 * hands the work to FindDataTemplate when the container is a FrameworkElement, since resource
 * lookup needs one. FindDataTemplate first settles on a panel type: the editor the owning grid
 * finds for the property type sets it, and a CustomTypeEditorAttribute on the property can replace
 * it. It then maps that type to a template in the theme's resource dictionaries. An array with no
 * panel template falls back to the array template, and anything still unmatched goes to the base
 * selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// This class does the look up for the appropriate DataTemplate to use for a given property or array element
    /// </summary>
    public class GridItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// If the given item is a PropertyGridItem, we route requests to FindDataTemplate.
        /// Any other item is rejected.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item is checked before the type test, so it yields no template instead of
            // throwing.
            if (item == null)
            {
                return null;
            }
            PropertyGridItem propertyGridItem = item as PropertyGridItem;
            
            if (propertyGridItem == null)
            {
                throw new System.ArgumentException("item must be of type PropertyGridItem");
            }

            FrameworkElement element = container as FrameworkElement;
            // Without a FrameworkElement there is no resource scope to search, so the base
            // selector is asked, and it is given the item's value rather than the item itself.
            if (element == null)
            {
                return base.SelectTemplate(propertyGridItem.PropertyValue, container);
            }

            return FindDataTemplate(propertyGridItem, element);
        }

        /// <summary>
        /// Finds the Appropriate DataTemplate for the given property. The template is chosen by:
        ///     1) The panel type of the custom editor registered for the property type, overridden by a CustomTypeEditorAttribute on the property
        ///     2) For an array, the ArrayGridItem template
        ///     3) Otherwise the default selection
        /// </summary>
        protected virtual DataTemplate FindDataTemplate(PropertyGridItem property, FrameworkElement element)
        {
            DataTemplate template = null;
            ItemDisplayPanelType type = ItemDisplayPanelType.Default;

            if (property != null && property.Owner != null)
            {
                // A failing editor lookup is swallowed and leaves the type at Default, so
                // rendering continues with the later fallbacks.
                try
                {
                    CustomTypeEditor editor = property.Owner.FindEditor(property.PropertyType);
                    if (editor != null)
                    {
                        type = editor.PanelType;
                    }
                }
                catch (Exception)
                {
                }
            }

            // This runs after the editor lookup so the attribute wins: an editor with Popup plus
            // an attribute with DropDown ends as DropDown. An attribute whose CustomEditor is null
            // leaves the earlier choice in place.
            if (property != null )
            {
                try
                {
                    CustomTypeEditorAttribute attribute = property.Attributes[typeof(CustomTypeEditorAttribute)] as CustomTypeEditorAttribute;
                    if (attribute != null && attribute.CustomEditor != null)
                    {
                        type = attribute.CustomEditor.PanelType;
                    }
                }
                catch (Exception)
                {
                }
            }

            switch (type)
            {
                case ItemDisplayPanelType.DropDown:
                    template = PropertyGrid.CurrentThemeResourceLocator("DropdownGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "DropdownGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.Popup:
                    template = PropertyGrid.CurrentThemeResourceLocator("PopupGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "PopupGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.Window:
                    template = PropertyGrid.CurrentThemeResourceLocator("WindowedGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "WindowedGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.Extended:
                    template = PropertyGrid.CurrentThemeResourceLocator("ExtendedGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "ExtendedGridItem")] as DataTemplate;
                    break;
                case ItemDisplayPanelType.AdvancedProperty:
                    template = PropertyGrid.CurrentThemeResourceLocator("AdvancedPropertyGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "AdvancedPropertyGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.OverlayPanel:
                    template = PropertyGrid.CurrentThemeResourceLocator("OverlayGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "OverlayGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.ExtendedTwoRow:
                    template = PropertyGrid.CurrentThemeResourceLocator("ExtendedTwoRowGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "ExtendedGridItem")] as DataTemplate;
                    break;

                case ItemDisplayPanelType.ExtendedTable:
                    template = PropertyGrid.CurrentThemeResourceLocator("ExtendedTableGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "ExtendedTableGridItem")] as DataTemplate;
                    break;

                // Default, and any value not listed above, leaves the template null so the array
                // and base fallbacks below decide.
                default:
                    break;
            }

        //find the correct template
		if(template == null && property != null && property.IsArray)
        {
            // The element's own resource scope is searched before the theme dictionary, so an
            // application can supply its own ArrayGridItem template; the theme lookup is only
            // reached when that search finds nothing.
            template = TryFindDataTemplate(element, "ArrayGridItem");
            if (template == null)
            {
                try
                {
                    template = PropertyGrid.CurrentThemeResourceLocator("ArrayGridItem.xaml")[new ComponentResourceKey(typeof(PropertyGrid), "ArrayGridItem")] as DataTemplate;
                }
                catch (Exception)
                {
                }
            }
        }
            
        if (template == null)
        {
            // Reached for non-array properties with a Default panel type, and for any case where
            // the theme lookup produced no DataTemplate.
            template = base.SelectTemplate(property, element);
        }

        return template; 
    }

        /// <summary>
        /// Tries the key as given, then the same key wrapped in a ComponentResourceKey scoped to
        /// PropertyGrid. A resource found under either key that is not a DataTemplate ends as null.
        /// </summary>
        private static DataTemplate TryFindDataTemplate(FrameworkElement element, object dataTemplateKey)
        {
            if (dataTemplateKey == null)
            {
                return null;
            }

            object res = element.TryFindResource(dataTemplateKey);
            if (res == null)
            {
                res = element.TryFindResource(new ComponentResourceKey(typeof(PropertyGrid), dataTemplateKey));
            }

            return res as DataTemplate;
        }
    }
}
