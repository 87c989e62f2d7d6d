using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using static TeltaTro.MelsaNex.MiWFS.WfsCommunicate;
using Point = System.Drawing.Point;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// This class provide feature info response data.
    /// </summary>
    public class WmtsFeatureInfo
    {
        #region private value

        /// <summary>
        /// Composite format template; {0} receives the error message written for HTML requests.
        /// </summary>
        private const string _htmlTag = "<HTML><BODY><font size=\"2\" >{0}</font></BODY></HTML>";
       
        /// <summary>
        /// Requested formats are matched by prefix, ignoring case, so values with parameters such
        /// as a charset suffix still count as text or HTML.
        /// </summary>
        private const string _infoFormatText = "text/plain";
        private const string _infoFormatHtml = "text/html";

        #endregion

        #region public property

        /// <summary>
        /// Specifies the result types for GetFeatureInfo request.
        /// </summary>
        public static EResultType ResultType { get; private set; }

        #endregion

        #region private methods

        /// <summary>
        /// Function to Build a GetFeatureInfo URL for tile based on wmts information, Current level, 
        /// TileMatrix (row x, column y), pixel value on the tile (column i, row j), query layer, output format and info format
        /// Get Built Feature Info Request URL
        /// </summary>
        /// <param name="wmtsInfo">Wmts Layer Information</param>
        /// <param name="curLevel">Current Level</param>
        /// <param name="reqInfoFormat">Feature Info Format</param>
        /// <param name="matrixDim">represents matrix dimension(X - row, Y - Column) of tile</param>
        /// <param name="pixelPt">represents the value of the position of the pixel in the tile</param>
        /// <returns> Tile Feature Info Url</returns>
        private string BuildGetFeatureInfoUrl(WmtsInfo wmtsInfo, int curLevel, ref string reqInfoFormat, 
            System.Windows.Point matrixDim, System.Drawing.Point pixelPt)
        {
            string getfeatureInfoRequestUrl = null;
            try
            {
                if (wmtsInfo == null)
                {
                    throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
                }
                else if (string.IsNullOrEmpty(wmtsInfo.FeatureInfoUrl))
                {
                    throw new WmtsException(Resources.WMTS_ServerDoesNotSupportGetFeatureInfoReq);
                }
                else if (wmtsInfo.TileMatrixSetInfo.Matrices == null)
                {
                    throw new WmtsException(Resources.WMTS_InfoFormatError_TileMatrixNotFound);
                }
                else if (string.IsNullOrEmpty(reqInfoFormat))
                {
                    throw new WmtsException(string.Format(Resources.WMTS_RequestedInfoFormatNotSupported, ""));
                }

                int colOffset = 0;
                int rowOffset = 0;

                string version = wmtsInfo.WmtsVersion.ToString();
                string layer = wmtsInfo.Layer;
                string tileMatrixSet = wmtsInfo.TileMatrixSetInfo.Identifier;
                // ElementAt throws when curLevel is outside Matrices; that exception is not a
                // WmtsException, so the general catch below swallows it and the method returns
                // null.
                string tileMatrix = wmtsInfo.TileMatrixSetInfo.Matrices.ElementAt(curLevel).Identifier;
                string imageFormat = wmtsInfo.ImageFormat;
                string style = wmtsInfo.Style;

                if (wmtsInfo.TileMatrixSetLinkInfo?.TileMatrixLimits != null && wmtsInfo.TileMatrixSetLinkInfo.TileMatrixLimits.Any() && 
                    curLevel >= wmtsInfo.MinLevel && curLevel <= wmtsInfo.MaxLevel)
                {
                    // The limits of the level's tile matrix are found by its identifier, as for
                    // GetTile. Offsets apply from MinLevel to MaxLevel, both bounds included.
                    var tileMatrixLimits = wmtsInfo.TileMatrixSetLinkInfo.TileMatrixLimits.FirstOrDefault(p => p.TileMatrix == tileMatrix);
                    if (tileMatrixLimits != null)
                    {
                        colOffset = tileMatrixLimits.MinTileCol;
                        rowOffset = tileMatrixLimits.MinTileRow;
                    }
                }

                //This matrixDim(X - row, Y - Column) represents Matrix dimension of a tile
                matrixDim.Y = matrixDim.Y + colOffset;
                // Worked example: matrixDim (X 3.7, Y 5.2) with rowOffset 10 and colOffset 20
                // gives TileRow 13 and TileCol 25 after flooring.
                matrixDim.X = matrixDim.X + rowOffset;

                // Math.Floor drops the fraction before conversion; Convert.ToInt32 alone would
                // round, e.g. 13.7 becomes 14 instead of 13. Invariant culture keeps the number
                // free of locale separators in the URL.
                string rowVal = (Convert.ToInt32(Math.Floor(matrixDim.X))).ToString(CultureInfo.InvariantCulture);
                string colVal = (Convert.ToInt32(Math.Floor(matrixDim.Y))).ToString(CultureInfo.InvariantCulture);

                //This pixelPt(X - Column, Y - row) represents pixel position in the tile
                string colPixel = (pixelPt.X).ToString(CultureInfo.InvariantCulture);
                string rowPixel = (pixelPt.Y).ToString(CultureInfo.InvariantCulture);

                if (wmtsInfo.SupportedInfoFormats == null)
                {
                    throw new WmtsException(string.Format(Resources.WMTS_InfoFormatsNotFound, layer));
                }
                else if (wmtsInfo.SupportedInfoFormats.Any() && !wmtsInfo.SupportedInfoFormats.Contains(reqInfoFormat))
                {
                    throw new WmtsException(string.Format(Resources.WMTS_UnsupportedInfoFormats, layer));
                }

                if (wmtsInfo.ServiceMode == WmtsCapabilities.WmtsServiceMode.Kvp)
                {
                    // Build GetFeatureInfo request Kvp url
                    string requestParam = "service=WMTS&request=getfeatureinfo" +
                                            "&version=" + version + "&layer=" + layer + "&style=" + style +
                                            "&format=" + imageFormat + "&tileMatrixSet=" + tileMatrixSet +
                                            "&tileMatrix=" + tileMatrix + "&TileRow=" + rowVal + "&TileCol=" + colVal +
                                            "&j=" + rowPixel + "&i=" + colPixel +
                                            "&infoFormat=" + reqInfoFormat;

                    //Add Pass Through parameters to request param, for Get Feature Info
                    if (wmtsInfo.PassThroughParams != null && wmtsInfo.PassThroughParams.Any())
                    {
                        // Keys that are null, empty or whitespace are skipped; values are appended
                        // as they stand, after the standard parameters, so a pass-through key
                        // repeating a standard name appears twice in the query.
                        requestParam = wmtsInfo.PassThroughParams.Keys.Where(key => !(string.IsNullOrWhiteSpace(key))).Aggregate(requestParam,
                            (current, key) => current + ("&" + key + "=" + wmtsInfo.PassThroughParams[key]));
                    }

                    if (wmtsInfo.FeatureInfoUrl != null)
                    {
                        getfeatureInfoRequestUrl = WmtsUtilities.CreateKvpUrl(wmtsInfo.FeatureInfoUrl,requestParam);
                    }
                }
                else
                {
                    //Restful service url will have all the tokens enclosed withing {} - This will be replced by values.
                    var getFeatureInfoUrlTemplate = wmtsInfo.FeatureInfoUrl;
                    if (getFeatureInfoUrlTemplate != null)
                    {
                        // Each call fills one named token of the template. Pass-through tokens are
                        // applied last, so they only fill tokens still left after the standard
                        // ones.
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                        "infoFormat", reqInfoFormat);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "format", imageFormat);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "style", style);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "TileMatrixSet", tileMatrixSet);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "TileMatrix",
                            tileMatrix);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "TileRow",
                            rowVal);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "TileCol", colVal);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "i",
                            colPixel);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "j", rowPixel);
                        getFeatureInfoUrlTemplate = WmtsUtilities.UpdateTemplateParameter(getFeatureInfoUrlTemplate,
                            "version", version);

                        //Add Other Tokens to request param
                        if (wmtsInfo.PassThroughParams != null && wmtsInfo.PassThroughParams.Any())
                        {
                            getFeatureInfoUrlTemplate = wmtsInfo.PassThroughParams.Keys.Where(key => !(string.IsNullOrWhiteSpace(key))).Aggregate(getFeatureInfoUrlTemplate,
                                (current, key) =>
                                    WmtsUtilities.UpdateTemplateParameter(current, key, wmtsInfo.PassThroughParams[key]));
                        }

                        getfeatureInfoRequestUrl = getFeatureInfoUrlTemplate;
                    }
                }
            }
            catch (WmtsException)
            {
                // WmtsException is rethrown so the caller can record the error and write it to the
                // HTML file; every other exception leaves the result null.
                throw;
            }
            // exception is not required to catch actually, because this function means it is possible to have no available wmsInfo.
            catch (Exception)
            {
            }
            // Null here means the request could not be built; the caller treats it as a failed
            // request without contacting the server.
            return getfeatureInfoRequestUrl;
        }
        
        #endregion

        #region public methods

        /// <summary>
        /// Function to get wmts feature information and write response into the file.
        /// </summary>
        /// <param name="outputFilename">output filename</param>
        /// <param name="wmtsInfo">wmts information</param>
        /// <param name="curLevel">Current Level</param>
        /// <param name="reqInfoFormat">Feature Info Format</param>
        /// <param name="matrixDim">represents matrix dimension(X - row, Y - Column) of tile</param>
        /// <param name="pixelPt">represents the value of the position of the pixel in the tile</param>
        /// <returns>status of the request</returns>
        public static bool GetFeatureInfo(string outputFilename, WmtsInfo wmtsInfo, int curLevel, ref string reqInfoFormat,
            System.Windows.Point matrixDim, System.Drawing.Point pixelPt)
        {
            bool isSuccess = false;

            // The path is split into file name and directory because both the download and the
            // error writer take them separately. A bare file name gives an empty directory, in
            // which case WriteExceptioninFile writes nothing.
            string outputFileName = Path.GetFileName(outputFilename);
            string outputDirectory = Path.GetDirectoryName(outputFilename);

            try
            {
                if (wmtsInfo == null)
                {
                    throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
                }
                WmtsFeatureInfo wmtsFeatureInfo = new WmtsFeatureInfo();
                string getWmtsFeatureInfoRequestURL = wmtsFeatureInfo.BuildGetFeatureInfoUrl(wmtsInfo,
                   curLevel, ref reqInfoFormat, matrixDim, pixelPt);

                if (getWmtsFeatureInfoRequestURL == null)
                {
                    return false;
                }

                // The success flag comes only from the fetch; ResultType is set from the requested
                // format regardless of that flag.
                isSuccess = WmtsUtilities.FetchFromWeb(
                    WmtsUtilities.GetWmtsServerInfo(wmtsInfo.UtilityController, wmtsInfo.CapabilitiesUrl,
                        getWmtsFeatureInfoRequestURL), outputFileName, outputDirectory);

                // ResultType is static and shared by all callers. When the format is neither text
                // nor HTML, and also when URL building returns null, it keeps the value from the
                // previous request.
                if (reqInfoFormat.StartsWith(_infoFormatText, StringComparison.OrdinalIgnoreCase))
                {
                    ResultType = EResultType.ResultTextFile;
                }
                else if (reqInfoFormat.StartsWith(_infoFormatHtml, StringComparison.OrdinalIgnoreCase))
                {
                    ResultType = EResultType.ResultHtmlFile;
                }
            }
            catch (WfsExceptionReportException ex)
            {
                // For HTML requests the error message overwrites the output file so a viewer can
                // show it in place of the reply; text requests only get the ResultError flag. The
                // exception is then rethrown.
                ResultType = EResultType.ResultError;
                if (reqInfoFormat.StartsWith(_infoFormatHtml, StringComparison.OrdinalIgnoreCase))
                {
                    WriteExceptioninFile(outputFileName, outputDirectory, ex.Message);
                }
                throw;
            }
            catch (WfsCommunicateException ex)
            {
                ResultType = EResultType.ResultError;
                if (reqInfoFormat.StartsWith(_infoFormatHtml, StringComparison.OrdinalIgnoreCase))
                {
                    WriteExceptioninFile(outputFileName, outputDirectory, ex.Message);
                }

                throw;
            }
            catch (WmtsException ex)
            {
                ResultType = EResultType.ResultError;
                if (reqInfoFormat.StartsWith(_infoFormatHtml, StringComparison.OrdinalIgnoreCase))
                {
                    WriteExceptioninFile(outputFileName, outputDirectory, ex.Message);
                }

                throw;
            }
            // exception is not required to catch actually, because this function means it is possible to have no available wmsInfo.
            catch (Exception)
            {
            }

            return isSuccess;
        }
        /// <summary>
        /// This function will create Error file when the response is html file format
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="cacheDirectory"></param>
        /// <param name="error"></param>
        private static void WriteExceptioninFile(string outputFilename, string cacheDirectory, string error)
        {
            // With no file name or no directory there is nowhere to write, so the error is dropped
            // silently.
            if (string.IsNullOrEmpty(outputFilename) ||string.IsNullOrEmpty(cacheDirectory))
            {
                return;
            }
            try
            {
                if (!Directory.Exists(cacheDirectory))
                {
                    Directory.CreateDirectory(cacheDirectory);
                }
                // A backslash separator is added only when the directory lacks one, so the path
                // never contains a doubled separator.
                outputFilename = cacheDirectory + (cacheDirectory.EndsWith(@"\")?"":@"\")+ outputFilename;
            }
            catch (Exception e)
            {
                // Only directory creation and path building are wrapped; failures from the delete
                // or write below propagate as their own exception types.
                throw new WmtsException(Resources.WMTS_CacheDirectoryError + e.Message);
            }

            if (File.Exists(outputFilename))
            {
                // An existing reply file is removed first so the error page fully replaces it.
                File.Delete(outputFilename);
            }

            // The message is placed inside the HTML template as given, without escaping, so
            // characters such as < in it are read as markup.
            File.WriteAllText(outputFilename, string.Format(_htmlTag, error));
        }
        #endregion

        #region public enum

        /// <summary>
        /// Enum "EResultType" class represents a list of types to describe response type of the GetFeatureInfo  request to be returned.
        /// </summary>
        public enum EResultType
        {
            /// <summary>
            /// Error while processing the request
            /// </summary>
            ResultError = 0,

            /// <summary>
            /// Text file is returned as a response of the request
            /// </summary>
            ResultTextFile = 1,

            /// <summary>
            /// Html file is returned as a response of the request
            /// </summary>
            ResultHtmlFile = 2,
        }

        #endregion

    }
}
