using System;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Printing.Interop;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace TeltaTro.MelsaNex.Base
{
    public static class XpsHelper
    {
  
        /// <summary>
        /// Take the given visual that has been placed in the display tree and create a Xps memory stream.
        /// </summary>
        /// <param name="element">The framework element to be placed in the Xps.</param>
        /// <returns>The memory stream based on the visual.</returns>
        public static MemoryStream CreateXpsMemoryStream(FrameworkElement element)
        {
            // Any exception below is caught. The stream is then disposed and null is returned,
            // so the caller can tell that the write failed.
            MemoryStream xpsMemStream = new MemoryStream();
            XpsDocument xpsDoc;
            try
            {
                // The package is disposed before the stream is returned so that the whole zip
                // package is written into the stream. The stream position is not reset here, so
                // readers must seek to the start, as CreateXpsTmpFile does.
                using (Package package = Package.Open(xpsMemStream, FileMode.Create))
                {
                    xpsDoc = new XpsDocument(package);
                    var xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                    xpsDocumentWriter.Write(element);

                    // The XpsDocument is closed first so that its parts are flushed into the
                    // package before the package itself is closed.
                    xpsDoc.Close();
                    // note xpsDocuemnt will be disposed of when container package is disposed of                
                }

            }
            catch (Exception)
            {
                // Failed to load pagePreview element into xps stream.
                xpsMemStream.Dispose();
                return null;
            }

            return xpsMemStream;
        }

        /// <summary>
        /// Take the given visual that has been placed in the display tree and create a Xps memory stream.
        /// </summary>
        /// <param name="element">The framework element to be placed in the Xps.</param>
        /// <param name="pt">A print ticket</param>
        /// <returns>The memory stream based on the visual.</returns>
        public static MemoryStream CreateXpsMemoryStream(FrameworkElement element, PrintTicket pt)
        {
            // Without a ticket the visual is written as it is, with no page sizing or orientation.
            if (pt == null)
            {
                return CreateXpsMemoryStream(element);
            }

            // Unlike the overload without a ticket, this one lets exceptions reach the caller.
            MemoryStream xpsMemStream = new MemoryStream();
            using (Package package = Package.Open(xpsMemStream, FileMode.Create))
            {
                XpsDocument xpsDoc = new XpsDocument(package);
                XpsDocumentWriter xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                // The element is placed on a fixed page sized from the ticket.
                FixedDocument paginatedFixedDocument = CreateFixedDocument(element, pt);
                xpsDocumentWriter.Write(paginatedFixedDocument, pt);
                xpsDoc.Close();
            }

            return xpsMemStream;
        }

        /// <summary>
        /// Caller is responsible for deleting the generated file.
        /// </summary>
        /// <param name="element">The framework element to be placed in the Xps.</param>
        /// <returns>The file name of the xps file.</returns>
        public static string CreateXpsTmpFile(FrameworkElement element)
        {
            return CreateXpsTmpFile(element, null);
        }
        /// <summary>
        /// Caller is responsible for deleting the generated file.
        /// </summary>
        /// <param name="element">The framework element to be placed in the Xps.</param>
        /// <returns>The file name of the xps file.</returns>
        public static string CreateXpsTmpFile(FrameworkElement element, PrintTicket pt)
        {
            // Returns null when the temp folder cannot be read or the file cannot be written. The
            // memory stream is disposed on each of these paths.
            string strXpsFileName = null;

            // get memory stream 
            var xpsMemStream = CreateXpsMemoryStream(element, pt);

            if (xpsMemStream != null)
            {
                string strTempDir = null;
                try
                {
                    strTempDir = Path.GetTempPath();
                }
                catch (System.Security.SecurityException)
                {
                    xpsMemStream.Dispose();
                    return null;
                }

                // GetTempPath ends with a separator, so plain concatenation yields a file in the
                // temp folder, named by a new GUID, with the .xps extension.
                strXpsFileName = Path.ChangeExtension(strTempDir + Guid.NewGuid(), ".xps");

                try
                {
                    if (File.Exists(strXpsFileName))
                    {
                        File.Delete(strXpsFileName);
                    }

                    using (FileStream fs = new FileStream(strXpsFileName, FileMode.Create))
                    {
                        // Rewound so that the copy starts at the first byte, wherever the writer
                        // left the position.
                        xpsMemStream.Seek(0, SeekOrigin.Begin);
                        xpsMemStream.CopyTo(fs);
                    }
                }
                catch (Exception)
                {
                    xpsMemStream.Dispose();
                    return null;
                }

                xpsMemStream.Dispose();
            }

            // We return the file name of the file which represents the xps of the passed in element.
            return strXpsFileName;
        }

        public static PrintTicket CreatePrintTicket( string strPrinterName, IntPtr pDevMode, int nDevModeSize)
        {
           // A missing DEVMODE pointer or a non-positive size yields no ticket rather than an
           // error.
           if (pDevMode == IntPtr.Zero || nDevModeSize <= 0)
           {
               return null;
           }

            PrintTicket ticket;

            try
            {
                PrintQueue printerQueue = GetPrintQueue( strPrinterName);

                byte[] deviceMode = new byte[nDevModeSize];
                // pDevMode must point to at least nDevModeSize readable bytes, because exactly
                // that many are copied.
                Marshal.Copy(pDevMode, deviceMode, 0, nDevModeSize);

                // Only PrintSystemException becomes a null result. Other errors propagate, such as
                // a server name without a queue part in GetPrintQueue.
                PrintTicketConverter converter = new PrintTicketConverter(printerQueue.FullName, PrintTicketConverter.MaxPrintSchemaVersion);
                ticket = converter.ConvertDevModeToPrintTicket(deviceMode);
            }
            catch (PrintSystemException)
            {
                ticket = null;
            }
            return ticket;
        }

        /// <summary>
        /// This method creates the document to be used by XPS to write the xps file.
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static FixedDocument CreateFixedDocument(UIElement uiElement, PrintTicket pt)
        {
            // PageMediaSize is in 1/96 inch, the same unit as WPF layout, so it is used without
            // conversion; A4 is about 793.7 by 1122.5. Returns null when the ticket has no media
            // width or height.
            if (pt == null || pt.PageMediaSize == null ||(!pt.PageMediaSize.Width.HasValue || !pt.PageMediaSize.Height.HasValue))
            {
                return null;
            }
            FixedDocument fixedDoc = new FixedDocument();
            // The paginator keeps the media size as given. Orientation is applied only to the
            // page, in CreateFixedPage.
            fixedDoc.DocumentPaginator.PageSize = new Size(pt.PageMediaSize.Width.Value, pt.PageMediaSize.Height.Value);

            // Create a FixedPage that contains the UIElement being printed
            PageContent pageContent = new PageContent();
            // The page becomes the element's parent. A UIElement can have only one parent, so an
            // element already in another tree throws when it is added.
            FixedPage fp = CreateFixedPage(uiElement, pt);
            ((IAddChild)pageContent).AddChild(fp);
            fixedDoc.Pages.Add(pageContent);

            //Create document
            return fixedDoc;
        }

        /// <summary>
        /// This method creates the page content.
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        private static FixedPage CreateFixedPage(UIElement uiElement, PrintTicket pt)
        {
            if (pt == null || pt.PageMediaSize == null || (!pt.PageMediaSize.Width.HasValue || !pt.PageMediaSize.Height.HasValue))
            {
                return null;
            }
            // FixedPage that contains the UIElement being printed
            FixedPage fixedPage = new FixedPage();
            // Provide the FixedPage with the same size as the page to print to

            Size pageSize = GetPageSize(pt, new Size(pt.PageMediaSize.Width.Value, pt.PageMediaSize.Height.Value));

            // For landscape tickets GetPageSize returns the swapped size, so the width and height
            // here follow the orientation.
            fixedPage.Width = pageSize.Width;
            fixedPage.Height = pageSize.Height;
            // Add the UIElement to the FixedPage
            fixedPage.Children.Add(uiElement);

            // Apply layout and update the FixedPage's measure and arrange 
            fixedPage.Measure(pageSize);
            // Measure, then Arrange, then UpdateLayout, so that the element is fully laid out at
            // page size before the writer renders it.
            fixedPage.Arrange(new Rect(new Point(), pageSize));
            fixedPage.UpdateLayout();

            //Return document and all its pagecontent
            return fixedPage;
        }

        /// <summary>
        /// Returns a size based on the PageOrientation found in the given print ticket.
        /// By default the orientation is portrait.
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private static System.Windows.Size GetPageSize(PrintTicket pt, Size size)
        {
            // Only Landscape and ReverseLandscape swap. Portrait, any other orientation and an
            // unset one keep the media size. Example: 816 x 1056 becomes 1056 x 816.
            switch (pt.PageOrientation)
            {
                // default export-orientation is  Portrait
                case PageOrientation.Landscape:
                case PageOrientation.ReverseLandscape:
                    // height and width are switched
                    return new Size(size.Height, size.Width);
                default:
                    return new Size(size.Width, size.Height);
            }
        }

        /// <summary>
        /// Returns the print queue for the given printer name, or the default queue if no name is given.
        /// </summary>
        /// <param name="strPrinterName"></param>
        /// <returns></returns>
        public static PrintQueue GetPrintQueue( string strPrinterName)
        {
            PrintQueue printerQueue;
            
            // If printer name is not specified, use the default printer.
            if (string.IsNullOrEmpty(strPrinterName))
            {
                // A null or empty name selects the local default printer.
                LocalPrintServer server = new LocalPrintServer();
                printerQueue = server.DefaultPrintQueue;
            }
            // Queue is on a  server. Create a PrintServer object to retrieve the printer queue.
            else if (strPrinterName.StartsWith("\\\\"))
            {
                // The server part ends at the first backslash after the leading "\\". Example:
                // "\\srv\Plotter" gives server "\\srv" and queue "Plotter". A name with no further
                // backslash gives -1 here, and Substring then throws.
                int slashIndex = strPrinterName.IndexOf("\\", 2,StringComparison.Ordinal);
                PrintServer printSvr = new PrintServer(strPrinterName.Substring(0,slashIndex));
                string strPrinterFullName = strPrinterName.Substring(slashIndex + 1);
                printerQueue = printSvr.GetPrintQueue(strPrinterFullName);
            }
                // Queue is installed locally. Create a LocalPrintServer object to retrieve the printer queue.
            else
            {
                LocalPrintServer localPs = new LocalPrintServer();
                printerQueue = localPs.GetPrintQueue(strPrinterName);
            }
            return printerQueue;
        }
    }
}
