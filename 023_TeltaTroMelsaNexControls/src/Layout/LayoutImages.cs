using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Controllers;


namespace TeltaTro.MelsaNex.Controls.Layout
{
    using Microsoft.Win32;
    using System.Windows;
    using TeltaTro.MelsaNex.Controls.Layout.Properties;
    
    /// <summary>
    /// Has functional support to implement image frame controls
    /// </summary>
    public class LayoutImages
    {
        /// <summary>
        /// Displays a file dialog with the image control file filter
        /// </summary>
        /// <param name="multiselect">can select more than one image at a time</param>
        /// <returns>array of files picked (can be null)</returns>
        public static string[] ImageFileDialog(bool multiselect)
        {
            // Stays null when the dialog is cancelled, so callers must check before indexing.
            string[] files = null;

            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.InitialDirectory = ImageFrameControl.ImageDirectory;
            fileDialog.Filter = Resource.Layout_Image_File_Dialog_Filter;
            fileDialog.Multiselect = multiselect;
            fileDialog.RestoreDirectory = true;
            fileDialog.Title = Resource.Layout_Image_File_Dialog_Title;
            bool? dlgReturn = fileDialog.ShowDialog();
            if (dlgReturn == true)
            {
                // FileName is the first selection, and all selections share one folder, so the
                // next dialog opens where this one ended.
                ImageFrameControl.ImageDirectory = System.IO.Path.GetDirectoryName(fileDialog.FileName);
                files = fileDialog.FileNames;
            }
            return files;
        }

        /// <summary>
        /// Resets the frame of the image frame control
        /// </summary>
        /// <param name="designerItem">DesignerItem hosting the image frame control.</param>
        /// <param name="fileName">name of the file being changed</param>
        public static void ResetImageFrame(DesignerItem designerItem, string fileName)
        {
            // Forces a layout pass so ActualWidth and ActualHeight are current before the shorter
            // side is measured.
            designerItem.UpdateLayout();

            // The shorter side of the item is kept, and the other side is derived from the image's
            // aspect ratio.
            bool padWidth = designerItem.ActualWidth < designerItem.ActualHeight;
            double wh = padWidth ? designerItem.ActualWidth : designerItem.ActualHeight;
 
            ImageFrameControl ifc = designerItem.Content as ImageFrameControl;
            if (ifc != null)
            {
                // FileName is set even when the file yields no Source, in which case the item's
                // size and ratio stay unchanged.
                ifc.FileName = fileName;
                if (ifc.Source != null)
                {
                    // The ratio is height over width. A 400x200 image gives 0.5, and in a 300x100
                    // item the height 100 is kept and the width becomes 200.
                    designerItem.AspectRatio = ifc.SourceHeight / ifc.SourceWidth;

                    double w, h;
                    if (padWidth)
                    {
                        w = wh;
                        h = wh * designerItem.AspectRatio.Value;
                    }
                    else
                    {
                        w = wh / designerItem.AspectRatio.Value;
                        h = wh;
                    }
                    designerItem.Width = w;
                    designerItem.Height = h;

                    ifc.Resize(w, h);

                    // FileChanged is raised only when an image actually loaded.
                    DesignerCanvasEventArgs args = new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, designerItem, DesignerCanvasEventType.FileChanged);
                    designerItem.RaiseEvent(args);
                }
            }
        }

        /// <summary>
        /// Re-size an existing image frame
        /// </summary>
        /// <param name="designerItem">item hosting the image frame</param>
        public static void RefreshImageFrame(DesignerItem designerItem)
        {
            if (designerItem != null)
            {
                ImageFrameControl ifc = designerItem.Content as ImageFrameControl;
                if (ifc != null)
                {
                    // Reapplies the current file so the size is recomputed from the item's present
                    // dimensions.
                    LayoutImages.ResetImageFrame(designerItem, ifc.FileName);
                }
            }
        }

        /// <summary>
        /// Used to handle an image double click when an image is not already install in an image frame
        /// </summary>
        /// <param name="designerItem">item hosting the image frame</param>
        public static void HandleImageDoubleClick(DesignerItem designerItem)
        {
            if (designerItem != null)
            {
                ImageFrameControl ifc = designerItem.Content as ImageFrameControl;
                if (ifc != null)
                {
                    // Only an empty frame opens the picker, so double-clicking a frame that has an
                    // image does nothing here.
                    if (ifc.Source == null)
                    {
                        string[] files = LayoutImages.ImageFileDialog(false);
                        if (files != null)
                        {
                            // Multiselect is off, so the array holds exactly one file.
                            LayoutImages.ResetImageFrame(designerItem, files[0]);
                        }
                    }
                }
            }
        }
    }
}
