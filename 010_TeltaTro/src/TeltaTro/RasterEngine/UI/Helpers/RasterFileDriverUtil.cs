/*
 * Maps raster file names and driver identifiers to driver identifiers and display labels, and
 * builds file dialog filter strings by walking every driver that RasterDriverUtil reports. Read
 * filters start with one combined entry holding the sorted, de-duplicated union of all extension
 * patterns. That entry is followed by one entry per driver, sorted by driver name, and a fixed
 * entry for *.tab. Write filters list only drivers chosen by create support, field type and band
 * or field mode, and each write overload also stores the chosen drivers in the shared static list,
 * in the same order as the filter entries. IsExtensionValid answers whether a file's extension is
 * accepted, either by a fixed rule or by any driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    /// <summary>
    /// Every member is static, so all callers share the single _driverList.
    /// </summary>
    public class RasterFileDriverUtil
    {
        /// <summary>
        /// Replaced by a new list on every call to a GetAllWriteFormatsDrivers overload and
        /// returned from that call, so a list handed out earlier is not changed by later calls.
        /// </summary>
        private static IList<RasterDriver> _driverList;

        /// <summary>
        /// Chooses a driver identifier from the extension alone, compared in lower case, so
        /// "dem.GRD" and "dem.grd" give the same identifier; the file itself is never opened.
        /// </summary>
        public static string GetDriverName(string fileName)
        {
            // Null or empty names throw, but a name with no extension passes this check and falls
            // to the default case.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new Exception("File Name is mandatory for getting driver name");
            }
            string driverName = "";
            // GetExtension keeps the leading dot, e.g. "dem.TIF" gives ".TIF", which is lowered to
            // ".tif" and matches the case below.
            switch (System.IO.Path.GetExtension(fileName).ToLower())
            {
                case ".mrr":
                    driverName = "MI_MRR";
                    break;
                case ".grd":
                    driverName = "MI_VerticalMapper_GRD";
                    break;
                case ".grc":
                    driverName = "MI_VerticalMapper_GRC";
                    break;
                case ".asc":
                    driverName = "MI_ESRI_ASCII_GRD";
                    break;
                case ".flt":
                    driverName = "MI_ESRI_Float_GRD";
                    break;
                case ".bil":
                    driverName = "MI_BandInterleaved_BIL";
                    break;
                case ".bip":
                    driverName = "MI_BandInterleaved_BIP";
                    break;
                case ".bsq":
                    driverName = "MI_BandInterleaved_BSQ";
                    break;
                case ".ers":
                    driverName = "MI_ERMapper_ERS_GRD";
                    break;
                case ".tif":
                    driverName = "MI_GeoTiff_IMG";
                    break;
                case ".usg":
                    driverName = "MI_USGS_POTENT_GRD";
                    break;
                // Any extension not listed above, including no extension at all, gives the same
                // identifier as .mrr rather than failing.
                default:
                    driverName = "MI_MRR";
                    break;
            }
            return driverName;
        }

        /// <summary>
        /// Returns the primary extension that RasterDriverUtil's capabilities report for the given
        /// driver string.
        /// </summary>
        public static string GetFileTypeFromDriver(string driverString)
        {
            return RasterDriverUtil.GetDriverCapabilities(driverString).Extension;
        }

        /// <summary>
        /// Turns one of the identifiers that GetDriverName produces into a readable label for
        /// display.
        /// </summary>
        public static string GetDriverNameFromDriverId(string driverID)
        {
            // Unlike GetDriverName, null or empty input gives an empty label instead of throwing.
            if (String.IsNullOrEmpty(driverID))
            {
                return "";
            }

            string driverName;
            // Matching is exact and case-sensitive, so "mi_mrr" falls through to the default.
            switch (driverID)
            {
                case "MI_MRR":
                    driverName = "Multi Resolution Raster";
                    break;
                case "MI_VerticalMapper_GRD":
                    driverName = "VerticalMapper Numeric Grid";
                    break;
                case "MI_VerticalMapper_GRC":
                    driverName = "VerticalMapper Classified Grid";
                    break;
                case "MI_ESRI_ASCII_GRD":
                    driverName = "ESRI ASCII Grid";
                    break;
                case "MI_ESRI_Float_GRD":
                    driverName = "ESRI Float Grid";
                    break;
                case "MI_BandInterleaved_BIL":
                    driverName = "BandInterleaved (BIL)"; ;
                    break;
                case "MI_BandInterleaved_BIP":
                    driverName = "BandInterleaved (BIP)";
                    break;
                case "MI_BandInterleaved_BSQ":
                    driverName = "BandInterleaved (BSQ)";
                    break;
                case "MI_ERMapper_ERS_GRD":
                    driverName = "ERMapper ERS Grid";
                    break;
                case "MI_GeoTiff_IMG":
                    driverName = "GeoTiff Image";
                    break;
                case "MI_USGS_POTENT_GRD":
                    driverName = "USGS POTENT Grid";
                    break;
                // An unrecognised identifier is shown as it is, so non-empty input never yields an
                // empty label.
                default:
                    driverName = driverID;
                    break;
            }

            return driverName;
        }

        /// <summary>
        /// Uses the same capabilities lookup as GetFileTypeFromDriver, but returns the driver's
        /// display name.
        /// </summary>
        public static string Getfileformat(string driverString)
        {
            return RasterDriverUtil.GetDriverCapabilities(driverString).Name;
        }

        /// <summary>
        /// Only display the extensions that are actually supported.  In some cases there are multiple extensions for the same driver.
        /// </summary>
        public static void GetAllReadFormatsDrivers(out string fileFilter)
        {
            string fileFormatType1;
            string fileFormatType2 = string.Empty;
            // Get the number of drivers.  
            uint count = RasterDriverUtil.GetDriverCount();

            // Get the unique set of file extensions.
            var allExtensionsUnique = new Dictionary<string, bool>();
            for (uint i = 0; i < count; i++)
            {
                // Replacing each dot with "*." turns the list into patterns, e.g. ".aa;.bb"
                // becomes "*.aa;*.bb" and splits into two; empty pieces from a trailing or doubled
                // semicolon are dropped below.
                string[] extensionPatterns = RasterDriverUtil.GetDriverCapabilities(i).ExtensionList.Replace(".", "*.").Split(';');
                foreach (string extensionPattern in extensionPatterns)
                {
                    // The dictionary serves only as a set, and its bool values are never read; its
                    // keys hold each pattern once even when several drivers share an extension.
                    if ((!string.IsNullOrEmpty(extensionPattern)) && !allExtensionsUnique.ContainsKey(extensionPattern))
                    {
                        allExtensionsUnique[extensionPattern] = true;
                    }
                }
            }
            List<string> allExtensionsUniqueKeys = allExtensionsUnique.Keys.ToList();
            // Sorting makes the combined entry independent of driver order, e.g. patterns found as
            // "*.tif" then "*.asc" come out as "*.asc;*.tif".
            allExtensionsUniqueKeys.Sort();
            fileFormatType1 = string.Empty;
            int index = 0;
            foreach (string fileExtension in allExtensionsUniqueKeys)
            {
                // A separator goes before every pattern except the first, so the joined list has
                // no leading or trailing semicolon.
                if (index > 0)
                {
                    fileFormatType1 += ";";
                }
                fileFormatType1 += fileExtension;
                index++;
            }

            // Construct the default string for all readable files.
            fileFormatType1 = "All Raster Formats (" + fileFormatType1 + ")|" + fileFormatType1;

            // Package all extensions per driver.
            List<KeyValuePair<string, string>> driverNameExtension = new List<KeyValuePair<string, string>>();
            // A second pass over the same driver indexes pairs each driver's name with its raw
            // extension list. Unlike the combined entry, these lists are not de-duplicated across
            // drivers, so a shared extension appears under each driver that has it.
            for (uint i = 0; i < count; i++)
            {
                var rasterCapabilities = RasterDriverUtil.GetDriverCapabilities(i);
                driverNameExtension.Add(new KeyValuePair<string, string>(rasterCapabilities.Name, rasterCapabilities.ExtensionList));
            }

            var fileFormatExtensions = string.Empty;
            // With no drivers, the per-driver text stays empty and the result is just "All Raster
            // Formats ()|" followed by the *.tab entry.
            if (driverNameExtension.Count > 0)
            {
                // Entries are ordered by driver name; OrderBy is stable, so drivers with equal
                // names keep their index order.
                var sortedDriverNameExtenstion = driverNameExtension.OrderBy(key => key.Key);
                string fileFormat = string.Empty;
                foreach (var driverEntry in sortedDriverNameExtenstion)
                {
                    string extensions = driverEntry.Value.Replace(".", "*.");
                    // Each entry is a description|pattern pair, e.g. name "Demo" with ".aa;.bb"
                    // gives "Demo (*.aa;*.bb)|*.aa;*.bb".
                    fileFormat = string.Format("{0} ({1})|{2}", driverEntry.Key, extensions, extensions);
                    // Pairs are joined with "|", so the whole string alternates description and
                    // pattern as a file dialog filter expects.
                    if (fileFormatExtensions != string.Empty)
                    {
                        fileFormatExtensions = fileFormatExtensions + "|" + fileFormat;
                    }
                    else
                    {
                        fileFormatExtensions = fileFormat;
                    }
                }
            }

            // Add all other raster format supported
            fileFormatType2 = fileFormatExtensions != string.Empty ? fileFormatType1 + "|" + fileFormatExtensions : fileFormatType1;

            // Add the teltatro table extension.
            fileFormatType2 = fileFormatType2 + "|" + "TeltaTro Table (*.tab)|*.tab";

            // Finally assign to out.
            fileFilter = fileFormatType2;
        }

        /// <summary>
        /// Builds the same filter layout as the other read overload, but a driver contributes to
        /// the combined entry and gets its own entry only if it supports at least one of the listed
        /// field types. An empty list keeps no driver, which leaves an empty combined pattern list
        /// and only the *.tab entry after it. Duplicate values in the list have no extra effect.
        /// </summary>
        public static void GetAllReadFormatsDrivers(List<RasterFieldType> rasterFieldType, out string fileFilter)
        {
            string fileFormatType1;
            string fileFormatType2 = string.Empty;
            // Get the number of drivers.  
            uint count = RasterDriverUtil.GetDriverCount();

            // Get the unique set of file extensions.
            var allExtensionsUnique = new Dictionary<string, bool>();
            for (uint i = 0; i < count; i++)
            {
                var rasterCapabilities = RasterDriverUtil.GetDriverCapabilities(i);

                // whittle it down to just the appropriate types
                bool addRasterFormat;

                addRasterFormat = false;
                // Each listed type is tested on its own and can only set the flag, never clear it,
                // so the tests form an OR. For example, a list of Continuous and Image keeps a
                // driver that supports only image fields.
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Continuous)))
                {
                    if (rasterCapabilities.SupportsContinuousField)
                    {
                        addRasterFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Classified)))
                {
                    if (rasterCapabilities.SupportsClassifiedField)
                    {
                        addRasterFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Image)))
                {
                    if (rasterCapabilities.SupportsImageField)
                    {
                        addRasterFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.ImagePalette)))
                {
                    if (rasterCapabilities.SupportsImagePaletteField)
                    {
                        addRasterFormat = true;
                    }
                }

                if (addRasterFormat)
                {
                    // Only drivers that passed the field-type test add patterns to the set.
                    string[] extensionPatterns = rasterCapabilities.ExtensionList.Replace(".", "*.").Split(';');
                    foreach (string extensionPattern in extensionPatterns)
                    {
                        if ((!string.IsNullOrEmpty(extensionPattern)) && !allExtensionsUnique.ContainsKey(extensionPattern))
                        {
                            allExtensionsUnique[extensionPattern] = true;
                        }
                    }
                }
            }
            List<string> allExtensionsUniqueKeys = allExtensionsUnique.Keys.ToList();
            allExtensionsUniqueKeys.Sort();
            fileFormatType1 = string.Empty;
            int index = 0;
            foreach (string fileExtension in allExtensionsUniqueKeys)
            {
                if (index > 0)
                {
                    fileFormatType1 += ";";
                }
                fileFormatType1 += fileExtension;
                index++;
            }


            // Construct the default string for all readable files.
            fileFormatType1 = "All Raster Formats (" + fileFormatType1 + ")|" + fileFormatType1;

            // Package all extensions per driver.
            List<KeyValuePair<string, string>> driverNameExtension = new List<KeyValuePair<string, string>>();
            // The field-type test is repeated here with the same rules, so the per-driver entries
            // come from exactly the drivers whose patterns entered the combined entry.
            for (uint i = 0; i < count; i++)
            {
                var rasterCapabilities = RasterDriverUtil.GetDriverCapabilities(i);

                // whittle it down to just the appropriate types
                bool addFormat;
                addFormat = false;
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Continuous)))
                {
                    if (rasterCapabilities.SupportsContinuousField)
                    {
                        addFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Classified)))
                {
                    if (rasterCapabilities.SupportsClassifiedField)
                    {
                        addFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.Image)))
                {
                    if (rasterCapabilities.SupportsImageField)
                    {
                        addFormat = true;
                    }
                }
                if (rasterFieldType.Exists(x => x.Equals(RasterFieldType.ImagePalette)))
                {
                    if (rasterCapabilities.SupportsImagePaletteField)
                    {
                        addFormat = true;
                    }
                }
                if (addFormat)
                {
                    driverNameExtension.Add(new KeyValuePair<string, string>(rasterCapabilities.Name, rasterCapabilities.ExtensionList));
                }
            }

            var fileFormatExtensions = string.Empty;
            if (driverNameExtension.Count > 0)
            {
                var sortedDriverNameExtenstion = driverNameExtension.OrderBy(key => key.Key);
                string fileFormat = string.Empty;
                foreach (var driverEntry in sortedDriverNameExtenstion)
                {
                    string extensions = driverEntry.Value.Replace(".", "*.");
                    fileFormat = string.Format("{0} ({1})|{2}", driverEntry.Key, extensions, extensions);
                    if (fileFormatExtensions != string.Empty)
                    {
                        fileFormatExtensions = fileFormatExtensions + "|" + fileFormat;
                    }
                    else
                    {
                        fileFormatExtensions = fileFormat;
                    }
                }
            }

            // Add all other raster format supported
            fileFormatType2 = fileFormatExtensions != string.Empty ? fileFormatType1 + "|" + fileFormatExtensions : fileFormatType1;

            // Add the teltatro table extension.
            fileFormatType2 = fileFormatType2 + "|" + "TeltaTro Table (*.tab)|*.tab";

            // Finally assign to out.
            fileFilter = fileFormatType2;
        }

        /// <summary>
        /// Lists every driver that reports create support, with no field-type filter, in driver
        /// index order with no sorting. Each added filter pair is matched by one added driver, so
        /// the n-th description|pattern pair belongs to the n-th element of the returned list.
        /// </summary>
        public static IList<RasterDriver> GetAllWriteFormatsDrivers(out string fileFilter)
        {
            string fileSelection = string.Empty;

            // Get the total number drivers.
            uint allDriverCount = RasterDriverUtil.GetDriverCount();

            // initialize the TeltaTro driver list.
            _driverList = new List<RasterDriver>();

            // Construct the driver string and save driver in _driverList because same data will be used at time of file save.
            for (uint i = 0; i < allDriverCount; i++)
            {
                string name = RasterDriverUtil.GetDriverCapabilities(i).Name;
                if (RasterDriverUtil.GetDriverCapabilities(i).SupportsCreate)
                {
                    string[] driverExtensionsArray = RasterDriverUtil.GetDriverCapabilities(i).ExtensionList.Replace(".", "*.").Split(';');
                    string driverExtensionToDisplay = string.Empty;
                    int extIndex = 0;
                    foreach (string driverExtension in driverExtensionsArray)
                    {
                        // The .zip and .tab patterns are left out of the shown patterns, but the
                        // driver itself is still listed.
                        if ((!string.IsNullOrEmpty(driverExtension)) && (driverExtension != "*.zip") && (driverExtension != "*.tab"))
                        {
                            if (extIndex > 0)
                            {
                                driverExtensionToDisplay += ";";
                            }
                            driverExtensionToDisplay += driverExtension;
                        }
                        extIndex++;
                    }
                    // A "|" is added only once an entry exists, so the string never starts with a
                    // separator; if no driver can create files, the filter is empty and the list
                    // has no elements.
                    if (fileSelection.Length > 0)
                    {
                        fileSelection += "|";
                    }
                    fileSelection = fileSelection + name + " (" + driverExtensionToDisplay + ")|" + driverExtensionToDisplay;
                    // The driver is taken from Drivers at the same index i used to read its
                    // capabilities, which keeps the returned list in step with the filter entries.
                    _driverList.Add(RasterDriverUtil.Drivers[(int)i]);
                }
            }

            fileFilter = fileSelection;
            return _driverList;
        }

        /// <summary>
        /// Narrows the write formats by one field type and, optionally, by band or field count.
        /// With the default values for useSelectionCount and filterMode, only the field type and
        /// create support decide which drivers are kept.
        /// </summary>
        public static IList<RasterDriver> GetAllWriteFormatsDrivers(RasterFieldType rasterFieldType, out string fileFilter, bool useSelectionCount = false, FieldBandFilterMode filterMode = FieldBandFilterMode.UserSelection)
        {
            string fileSelection = string.Empty;

            // Get the total number drivers.
            uint allDriverCount = RasterDriverUtil.GetDriverCount();

            // initialize the TeltaTro driver list.
            _driverList = new List<RasterDriver>();
            // Construct the driver string and save driver in _driverList because same data will be used at time of file save.
            for (uint i = 0; i < allDriverCount; i++)
            {
                string name = RasterDriverUtil.GetDriverCapabilities(i).Name;

                bool addFormat = false;

                // filter by band/feild capability
                switch (rasterFieldType)
                {
                    case RasterFieldType.Continuous:
                        if (RasterDriverUtil.GetDriverCapabilities(i).SupportsContinuousField)
                        {
                            if (RasterDriverUtil.GetDriverCapabilities(i).SupportsCreate)
                            {
                                addFormat = true;
                            }
                        }
                        break;
                    case RasterFieldType.Classified:
                        if (RasterDriverUtil.GetDriverCapabilities(i).SupportsClassifiedField)
                        {
                            if (RasterDriverUtil.GetDriverCapabilities(i).SupportsCreate)
                            {
                                addFormat = true;
                            }
                        }
                        break;
                    case RasterFieldType.Image:
                        if (RasterDriverUtil.GetDriverCapabilities(i).SupportsImageField)
                        {
                            if (RasterDriverUtil.GetDriverCapabilities(i).SupportsCreate)
                            {
                                addFormat = true;
                            }
                        }
                        break;
                    case RasterFieldType.ImagePalette:
                        if (RasterDriverUtil.GetDriverCapabilities(i).SupportsImagePaletteField)
                        {
                            if (RasterDriverUtil.GetDriverCapabilities(i).SupportsCreate)
                            {
                                addFormat = true;
                            }
                        }
                        break;
                    // Any other field type value keeps the driver without checking field support
                    // or create support.
                    default:
                        addFormat = true;
                        break;
                }

                // If required to reduce list further
                if ((addFormat) && (useSelectionCount) && (filterMode != FieldBandFilterMode.UserSelection))
                {
                    // This second test runs only for drivers already kept, and only when
                    // useSelectionCount is true and filterMode is not UserSelection.
                    switch (filterMode)
                    {
                        // MultiField keeps only drivers that support multiple fields; continue
                        // moves straight to the next driver, so a dropped driver adds no filter
                        // text and no list element.
                        case FieldBandFilterMode.MultiField:
                            if (!RasterDriverUtil.GetDriverCapabilities(i).SupportsMultipleField)
                            {
                                addFormat = false;
                                continue;
                            }
                            break;
                        case FieldBandFilterMode.MultiBand:
                            // MultiBand accepts a driver that supports either multiple bands or
                            // multiple fields; the driver is dropped only when both are false.
                            if ((!RasterDriverUtil.GetDriverCapabilities(i).SupportsMultipleField) && (!RasterDriverUtil.GetDriverCapabilities(i).SupportsMultipleBand))
                            {
                                addFormat = false;
                                continue;
                            }
                            break;
                        case FieldBandFilterMode.SingleBand:
                            // Every driver can write a single band, so none is dropped.
                            break;
                        default:
                            break;
                    }

                }

                if (addFormat)
                {
                    // From here the display string and the list are built as in the create-only
                    // overload, with the same .zip and .tab exclusion and the same match between
                    // filter entries and returned drivers.
                    string[] driverExtensionsArray = RasterDriverUtil.GetDriverCapabilities(i).ExtensionList.Replace(".", "*.").Split(';');
                    string driverExtensionToDisplay = string.Empty;
                    int extIndex = 0;
                    foreach (string driverExtension in driverExtensionsArray)
                    {
                        if ((!string.IsNullOrEmpty(driverExtension)) && (driverExtension != "*.zip")
                            && (driverExtension != "*.tab"))
                        {
                            if (extIndex > 0)
                            {
                                driverExtensionToDisplay += ";";
                            }
                            driverExtensionToDisplay += driverExtension;
                        }
                        extIndex++;
                    }
                    if (fileSelection.Length > 0)
                    {
                        fileSelection += "|";
                    }
                    fileSelection = fileSelection + name + " (" + driverExtensionToDisplay + ")|" + driverExtensionToDisplay;
                    _driverList.Add(RasterDriverUtil.Drivers[(int)i]);
                }
            }

            fileFilter = fileSelection;

            return _driverList;
        }

        /// <summary>
        /// Offers write formats only when driverId contains "MI_GDAL_GENERIC"; for any other id the
        /// loop adds nothing, so both the filter and the list are empty. In that case it keeps the
        /// driver whose id contains "MI_VerticalMapper_GRD" and whose extension contains "grd" for
        /// non-image field types. It also keeps any driver whose id contains "MI_MRR", whatever the
        /// field type.
        /// </summary>
        public static IList<RasterDriver> GetAllWriteFormatsDrivers(string driverId, RasterFieldType rasterFieldType, out string fileFilter)
        {
            string fileSelection = string.Empty;
            string fileFormat = string.Empty;

            // Get the type
            string driverName = string.Empty;

            // Get the total number drivers.
            uint allDriverCount = RasterDriverUtil.GetDriverCount();

                // initialize the TeltaTro driver list.
            _driverList = new List<RasterDriver>();

            for (uint i = 0; i < allDriverCount; i++)
            {
                IRasterCapabilities driverCapabilities = RasterDriverUtil.GetDriverCapabilities(i);

                // This test depends only on driverId, so it gives the same answer for every
                // driver; a null driverId throws here as soon as there is at least one driver.
                if (driverId.Contains("MI_GDAL_GENERIC"))
                {
                    // Image and ImagePalette never enter this branch, so for them only the MI_MRR
                    // branch can add a driver.
                    if ((rasterFieldType != RasterFieldType.ImagePalette)
                       && (rasterFieldType != RasterFieldType.Image)
                       && (driverCapabilities.UniqueID.Contains("MI_VerticalMapper_GRD"))
                       && driverCapabilities.Extension.Contains(@"grd"))
                    {
                        if (fileSelection.Length > 0)
                        {
                            fileSelection += "|";
                        }
                        driverName = driverCapabilities.Name;
                        fileFormat = driverCapabilities.ExtensionList;
                        // Unlike the other write overloads, the extension list is shown whole,
                        // without dropping .zip, .tab or empty pieces.
                        fileFormat = fileFormat.Replace(".", "*.");
                        fileSelection = fileSelection + driverName + " (" + fileFormat + ")|" + fileFormat;
                                    _driverList.Add(RasterDriverUtil.Drivers[(int)i]);
                    }
                    else if (driverCapabilities.UniqueID.Contains("MI_MRR"))
                    {
                        if (fileSelection.Length > 0)
                        {
                            fileSelection += "|";
                        }
                        driverName = driverCapabilities.Name;
                        fileFormat = driverCapabilities.ExtensionList;
                        fileFormat = fileFormat.Replace(".", "*.");
                        fileSelection = fileSelection + driverName + " (" + fileFormat + ")|" + fileFormat;
                        _driverList.Add(RasterDriverUtil.Drivers[(int)i]);
                    }
                }
            }

            fileFilter = fileSelection;
            return _driverList;
        }

        /// <summary>
        /// Checks to see if the file extension is supported by any raster driver
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>
        /// Returns true if the file extension is supported
        /// Returns false if the file extension is not supported
        /// </returns>
        public static bool IsExtensionValid(string fileName)
        {
            bool rasterFileExtensionFound = false;

            // Null, empty and whitespace-only names are rejected before Path.GetExtension is
            // called.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }
            // GetExtension keeps the dot, e.g. "area.GRD" gives ".GRD", which matches a driver
            // reporting ".grd" because every comparison below ignores case.
            string strFileExt = System.IO.Path.GetExtension(fileName);

            // check for TAB / LAS first
            if (strFileExt.Equals(StringConstants.FILEEXTENTION_TAB, StringComparison.InvariantCultureIgnoreCase)
                || strFileExt.Equals(".las", StringComparison.InvariantCultureIgnoreCase))
            {
                // The table extension from StringConstants and .las are accepted without
                // consulting any driver.
                return true;
            }

            // now iterate over the possible raster driver formats:
            foreach (TeltaTro.RasterEngine.IO.RasterDriver rasterDriver in RasterDriverUtil.Drivers)
            {
                // Compares each driver's primary extension and every entry of its ExtensionList.
                rasterFileExtensionFound = rasterDriver.Capabilities.Extension.Equals(strFileExt,
                                                                    StringComparison.InvariantCultureIgnoreCase)
                    || rasterDriver.Capabilities.ExtensionList.Split(';').Any(ext => !string.IsNullOrEmpty(ext)
                        && ext.Equals(strFileExt, StringComparison.InvariantCultureIgnoreCase));
                // The search stops at the first matching driver; with no drivers, the result stays
                // false.
                if (rasterFileExtensionFound)
                {
                    break;
                }
            }
            return rasterFileExtensionFound;
        }
    }
}
