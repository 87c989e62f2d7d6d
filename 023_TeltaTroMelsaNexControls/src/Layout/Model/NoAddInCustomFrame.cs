using System.Linq;

namespace TeltaTro.MelsaNex.Controls.Layout.Model
{
    /// <summary>
    /// FOR INTERNAL USE ONLY
    /// If the client does not use AddInCustomFrames i.e. use external imagery this 
    /// class will be instantiated instead of the default AddInCustomFrame class.
    /// </summary>
    public class NoAddInCustomFrame : INoAddInCustomFrame, IInternalAddInCustomFrame, System.IDisposable
    {
        #region Implementation of ICustomFrame
        /// <summary>
        /// The saved XPS has a fixed size, so resizing is refused and the aspect ratio is kept.
        /// </summary>
        public bool CanResize => false;
        public bool CanRemoveContent => false;
        public bool CanActivate => false;
        /// <summary>
        /// The setter ignores its value, so this frame always reports inactive, matching
        /// CanActivate being false.
        /// </summary>
        public bool Active { get => false; set {} }
        public bool PreserveAspect => true;
        public string FrameName { get; set; }
        public double XCoord { get; set; }
        public double YCoord { get; set; }
        public double FrameWidth { get; set; }
        public double FrameHeight { get; set; }
        public string AddinMBXFileName { get; set; }
        public string SeriliazedFileName { get; set; }
        public string PenBorderClause { get; set; }
        public string BrushClause { get; set; }
        public int ZIndex { get; set; }
        public string Name { get; set; }
        #endregion

        public void Serialize(string fileName)
        {
        }

        public System.IO.MemoryStream PrintContent(double printScale)
        {
            // return the saved XPS created on the client side
            // (e.g. in handling of LayoutCustomFrameActionEvent)
            System.IO.MemoryStream outputStream = null;
            try
            {
                // Any failure to read the file (missing path, null path, access denied) is
                // swallowed, so callers get null rather than an exception and must handle a null
                // stream.
                outputStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(XpsDocumentPath));
            }
            catch (System.Exception)
            {
            }
            return outputStream;
        }

        public System.Windows.Documents.IDocumentPaginatorSource GetInactiveContent()
        {
            // a custom frame doesn't have to have an inactive view, it can also use the 
            // FrameImageContent of a frame, but this one sets a default image in case someone does.
            var doc = new System.Windows.Xps.Packaging.XpsDocument(XpsDocumentPath, System.IO.FileAccess.Read);
            var fixedDoc = doc.GetFixedDocumentSequence();
            if (fixedDoc != null)
            {
                // Only the first document of the sequence is used; First() throws if the sequence
                // holds no document references.
                var fDoc = fixedDoc.References.First().GetDocument(false);
                if (fDoc != null)
                {
                    // Only the first page is altered, and fDoc.Pages[0] throws if the document has
                    // no pages.
                    var fixedPage = fDoc.Pages[0].GetPageRoot(true);
                    if (fixedPage != null)
                        // make background transparent
                        fixedPage.Background = System.Windows.Media.Brushes.Transparent;
                }
            }
            // The returned sequence still depends on the XpsDocument opened above, which is never
            // closed here, so the file stays open for reading.
            return fixedDoc;
        }

        public string XpsDocumentPath { get; set; }
        
        public double LayoutPageScale { get; set; }

        public void Dispose()
        {
        }
    }
}
