// Stand-in for the third-party SevenZipSharp library (a wrapper over the native 7-Zip library),
// not served here: the members 006's LibraryViewController calls. Zip archives are written with
// System.IO.Compression; the native library path is kept, as no native library is loaded.
using System;
using System.IO;
using System.IO.Compression;

namespace SevenZip
{
    /// <summary>The archive formats a compressor writes; zip is the one the tree asks for.</summary>
    public enum OutArchiveFormat
    {
        SevenZip,
        Zip,
    }

    public class SevenZipBase
    {
        /// <summary>The native 7-Zip library the real wrapper would load.</summary>
        public static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath)
        {
            LibraryPath = libraryPath;
        }
    }

    public class SevenZipCompressor : SevenZipBase
    {
        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;

        /// <summary>Writes the folder's files, with their paths below it, into a new archive.</summary>
        public void CompressDirectory(string directory, string archiveName)
        {
            if (ArchiveFormat != OutArchiveFormat.Zip)
                throw new NotSupportedException("Only zip archives are written: " + ArchiveFormat);
            if (File.Exists(archiveName))
                File.Delete(archiveName);
            ZipFile.CreateFromDirectory(directory, archiveName, CompressionLevel.Optimal, false);
        }
    }
}
