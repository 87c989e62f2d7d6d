/*
 * Gathers shared string constants: file extensions with their leading dot, relative registry key
 * paths and one .MBX file name.
 */
namespace TeltaTro.RasterEngine.UI.Helpers
{
    /// <summary>
    /// Class to hold all the string values
    /// </summary>
    public class StringConstants
    {
        /// <summary>
        /// The leading dot matches what Path.GetExtension returns, which is how IsExtensionValid
        /// compares a file's extension against this value.
        /// </summary>
        public const string FILEEXTENTION_TAB = ".tab";
        public const string FILEEXTENTION_ZIP = ".zip";
        public const string FILEEXTENTION_CSV = ".csv";
        public const string FILEEXTENTION_BMP = ".bmp";
        public const string FILEEXTENTION_GIF = ".gif";
        public const string FILEEXTENTION_PNG = ".png";
        public const string FILEEXTENTION_TIF = ".tif";
        public const string FILEEXTENTION_JPG = ".jpg";
        /// <summary>
        /// These key paths carry no hive prefix; the hive is named only in each constant's name.
        /// </summary>
        public const string HKLMRegistryEntry = @"Software\TeltaTro\TeltaTro\Raster\200";
        public const string HKCURegistryEntry = @"Software\TeltaTro\TeltaTro\Professional\1520\Tools64\40000";
        public const string MBXName = "TeltaTroProRaster.MBX";
        public const string HKCURegEntryWithoutVersion = @"Software\TeltaTro\TeltaTro\Raster\";
    }
}
