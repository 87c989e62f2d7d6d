/*
 * Plain settings holder that pairs an element type with the WPF DataTemplate used to edit it; its
 * panel type starts as Default.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows;


    public class CustomTypeEditor
    {
        public CustomTypeEditor()
        {
            PanelType = ItemDisplayPanelType.Default;
        }

        public Type ElementType { get; set; }

        public DataTemplate EditorTemplate {get;set;}

        public ItemDisplayPanelType PanelType {get;set;}
        
    }
}
