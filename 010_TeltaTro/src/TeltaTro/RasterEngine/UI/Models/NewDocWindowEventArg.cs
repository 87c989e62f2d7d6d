namespace TeltaTro.RasterEngine.UI.Models
{
    using System;

    /// <summary>
    /// A panel asks for a map window showing a document (a raster it has written).
    /// </summary>
    public class NewDocWindowEventArg : EventArgs
    {
        public NewDocWindowEventArg(string documentName)
        {
            DocumentName = documentName;
        }

        public string DocumentName { get; private set; }
    }
}
