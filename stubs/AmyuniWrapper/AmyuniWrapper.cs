// Stand-in for the wrapper around the commercial native Amyuni PDF/XPS printing library, which cannot be had here.
// It reports the library as unavailable: it never initialises and prints nothing.
using System;
using System.IO;

namespace TeltaTro.MelsaNex.Base
{
    public static class AmyuniWrapper
    {
        /// <summary>Starts the PDF library; false: the library is not available.</summary>
        public static bool InitPdfLibrary()
        {
            return false;
        }

        /// <summary>Shuts the PDF library down; nothing was started.</summary>
        public static void TermPdfLibrary()
        {
        }

        /// <summary>Prints an XPS stream to a device context; false: the library is not available.</summary>
        public static bool PrintXpsToHdc(IntPtr hdc, Stream xpsStream, bool smoothImages, bool printTransparenciesAsPng)
        {
            return false;
        }
    }
}
