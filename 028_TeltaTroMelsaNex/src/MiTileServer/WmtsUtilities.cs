/*
 * Static helpers for WMTS requests. They fill and read {parameter} fields in REST URL templates,
 * append key-value query strings, build the ServerInfo for a capabilities request and download a
 * server reply into a cache directory. GetWmtsServerInfo takes its timeouts from the host's saved
 * server list or the host defaults. FetchFromWeb sends that request through WfsCommunicate with
 * the active or desktop window handle, writes the reply to a file and deletes a partly written
 * file when communication fails.
 */
using TeltaTro.MelsaNex.Controllers;
using static TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities;
using TeltaTro.MelsaNex.MiWFS;
using static TeltaTro.MelsaNex.MiWFS.WfsCapabilitiesReader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiTileServer
{
    public class WmtsUtilities
    {
        /// <summary>
        /// Fallback owner window when the calling thread has no active window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = false)]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Replace a parameter in a REST template
        /// </summary>
        /// <param name="urlStr"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string UpdateTemplateParameter(string urlStr, string parameter, string value)
        {
            // A blank URL or parameter returns urlStr unchanged.
            string result = urlStr;
            if (!string.IsNullOrWhiteSpace(urlStr) &&
                !string.IsNullOrWhiteSpace(parameter))
            {
                var key = "{" + parameter + "}";
                // The placeholder is used as a regex pattern and matched ignoring case. For
                // example, "h/{TileRow}/x" with parameter "tilerow" and value "5" gives "h/5/x",
                // and every occurrence is replaced.
                result = Regex.Replace(urlStr, key, value, RegexOptions.IgnoreCase);
            }
            return result;
        }

        /// <summary>
        /// Checks if a candidate URL template is the equivalent of a REST template url
        /// ie, check if "Hello {param}" has the same meaning as a full URL with "{path}" filled in
        /// </summary>
        /// <param name="candidateTemplateUrl"></param>
        /// <param name="fullUrl"></param>
        /// <returns></returns>
        public static bool IsMatchingTemplateUrl(string candidateTemplateUrl, string fullUrl)
        {
            bool bResult = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(candidateTemplateUrl) &&
                    !string.IsNullOrWhiteSpace(fullUrl))
                {
                    // Each pass strips the first {placeholder} from the template and the value at
                    // the same index from fullUrl. The loop ends because each pass removes a brace
                    // pair or breaks when a '}' is missing.
                    while (!string.IsNullOrWhiteSpace(candidateTemplateUrl) &&
                        !string.IsNullOrWhiteSpace(fullUrl) &&
                        candidateTemplateUrl.IndexOf('{') != -1)
                    {
                        int iLeftBrace = candidateTemplateUrl.IndexOf('{');
                        int iRightBrace = candidateTemplateUrl.IndexOf('}', iLeftBrace);
                        if (iRightBrace != -1)
                        {
                            if (iRightBrace < candidateTemplateUrl.Length - 1)
                            {
                                // The placeholder's value in fullUrl is taken to run up to the
                                // template character that follows '}'. Example: "a/{z}/b" against
                                // "a/7/b": '/' follows, the template becomes "a//b", IndexOf('/',
                                // 2) is 3, one character is removed and fullUrl becomes "a//b".
                                iRightBrace++;
                                char charFollowing = candidateTemplateUrl.ElementAt(iRightBrace);
                                candidateTemplateUrl = candidateTemplateUrl.Remove(iLeftBrace, iRightBrace - iLeftBrace);
                                int iIndexOf = fullUrl.IndexOf(charFollowing, iLeftBrace);
                                if (fullUrl.Length > iLeftBrace &&
                                    iIndexOf > iLeftBrace)
                                {
                                    // When the following character is not found after iLeftBrace,
                                    // fullUrl is left as is and the final comparison decides.
                                    fullUrl = fullUrl.Remove(iLeftBrace, iIndexOf - iLeftBrace);
                                }
                            }
                            else if (iRightBrace == candidateTemplateUrl.Length - 1)
                            {
                                // A placeholder at the end matches the rest of fullUrl, so both
                                // strings are cut off at the brace.
                                candidateTemplateUrl = candidateTemplateUrl.Remove(iLeftBrace);
                                if (fullUrl.Length > iLeftBrace)
                                {
                                    fullUrl = fullUrl.Remove(iLeftBrace);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // The comparison of what remains is case-sensitive, and any exception gives
                    // false.
                    bResult = candidateTemplateUrl == fullUrl;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }


        /// <summary>
        /// This method checks for the supplied parameter replacement where templateUrl
        /// is specifying the URL template with {parameter} and fullUrl is a known full URL
        /// By replacing all the {parameter} fields with numeric wildcards, it can be used for 
        /// a Regex check.
        /// </summary>
        /// <param name="templateUrl"></param>
        /// <param name="fullUrl"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string ExtractParameterFromRestTemplate(string templateUrl, string fullUrl, string parameter)
        {
            string sResult = null;

            try
            {
                if (string.IsNullOrWhiteSpace(templateUrl) ||
                    string.IsNullOrWhiteSpace(fullUrl) ||
                    string.IsNullOrWhiteSpace(parameter))
                {
                    return null;
                }

                // Only a whole braced name is looked up, ignoring case. When a name repeats, the
                // first occurrence is used.
                parameter = "{" + parameter + "}";

                string sRegexExp = @"\{([^\}]+)\}";

                var listMatches = Regex.Matches(templateUrl, sRegexExp).Cast<Match>().Select(p => p?.Value).ToList();
                int ixMatch = listMatches.FindIndex(t => t?.Equals(parameter, StringComparison.InvariantCultureIgnoreCase) ?? false);
                if (ixMatch >= 0)
                {
                    var sReplacement = @"(.*?)";
                    // Every placeholder becomes a lazy capture group, and the other template
                    // characters are used as regex syntax as they stand. Example:
                    // "x/{TileMatrix}/{TileRow}/{TileCol}.png" becomes "x/(.*?)/(.*?)/(.*?).png".
                    // Matching "x/3/5/9.png" for TileRow gives ixMatch 1.
                    var sNewUrlTemplate = Regex.Replace(templateUrl, sRegexExp, sReplacement);

                    var matchRes = Regex.Match(fullUrl, sNewUrlTemplate);
                    if (matchRes.Success)
                    {
                        // Group 0 is the whole match, so placeholder n is group n+1. In the
                        // example, Groups[2] is "5".
                        sResult = matchRes.Groups[ixMatch + 1].Value;
                    }
                }
            }
            catch (Exception)
            {
                sResult = null;
            }

            return sResult;
        }

        public static string CreateKvpUrl(string url, string querystring)
        {
            StringBuilder urls = new StringBuilder();
            urls.Append(url);
            // A blank url or querystring returns url as given, or an empty string for null.
            // Otherwise "h/wmts" with "a=1" gives "h/wmts?a=1", "h/wmts?x=2" gives
            // "h/wmts?x=2&a=1", and a url ending in "&" gets no extra separator.
            if (!string.IsNullOrWhiteSpace(url) &&
                !string.IsNullOrWhiteSpace(querystring))
            {
                if (!url.Contains('?'))
                {
                    urls.Append('?');
                }
                else if (!url.EndsWith("&"))
                {
                    urls.Append('&');
                }
                urls.Append(querystring);
            }
            return urls.ToString();
        }
        #region private methods
        /// <summary>
        /// Execute the URL request to store the result file.  Returns error if failed to get it.
        /// </summary>
        /// <param name="serverInfo">Request server details</param>
        /// <param name="outputFilename">store the fetched output into this file</param>
        /// <param name="cacheDirectory">The cache directory to use</param>
        /// <returns></returns>
        public static bool FetchFromWeb(ServerInfo serverInfo, string outputFilename, string cacheDirectory)
        {
            if (serverInfo == null)
            {
                return false;
            }
            try
            {
                if (string.IsNullOrWhiteSpace(serverInfo.ServerUri?.AbsoluteUri))
                {
                    throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
                }

                // The window handle is passed to WfsCommunicate. GetActiveWindow returns zero when
                // the calling thread owns no active window, and the desktop window is used then.
                IntPtr windowHandle = GetActiveWindow();
                if (IntPtr.Zero == windowHandle)
                {
                    windowHandle = GetDesktopWindow();
                }

                WfsCommunicate com = new WfsCommunicate(serverInfo.ServerUri?.ToString(), null, windowHandle, serverInfo.RequestTimeOut, serverInfo.ReadTimeOut);
                try
                {
                    if (!Directory.Exists(cacheDirectory))
                    {
                        Directory.CreateDirectory(cacheDirectory);
                    }
                    // The directory is created on demand and joined with a backslash, so
                    // "C:\cache" and "caps.xml" give "C:\cache\caps.xml". Failures in this step
                    // are rethrown as WmtsException carrying the original message.
                    outputFilename = cacheDirectory + (cacheDirectory.EndsWith("\\") ? "" : "\\") + outputFilename;
                }
                catch (Exception e)
                {
                    throw new WmtsException(Resources.WMTS_CacheDirectoryError + e.Message);
                }
                // True is returned only after Get completes without an exception.
                com.Get(outputFilename);
                return true;
            }
            catch (UriFormatException)
            {
                throw new WmtsException(Resources.WMTS_InvalidUrlError);
            }
            catch (WfsCommunicate.WfsExceptionReportException expRpt)
            {
                // outputFilename holds the joined cache path once that step has run, so the partly
                // written reply is deleted there.
                if (File.Exists(outputFilename))
                {
                    File.Delete(outputFilename);
                }
                // An exception report with no text is wrapped in a WfsCommunicateException with a
                // generic message and the report as the inner exception. Otherwise the original is
                // rethrown unchanged.
                if (string.IsNullOrEmpty(expRpt.Message))
                {
                    throw new WfsCommunicate.WfsCommunicateException(Resources.WMTS_ServerExceptionWithoutContents, expRpt);
                }
                throw;
            }
            catch (WfsCommunicate.WfsCommunicateException)
            {
                // A reply cut off in transfer is removed, so it is not taken as a current cached copy.
                if (File.Exists(outputFilename))
                {
                    File.Delete(outputFilename);
                }
                throw;
            }
            catch (Exception)
            {
                // Any exception not matched by the handlers above gives false instead of a throw.
                return false;
            }
        }



        public static ServerInfo GetWmtsServerInfo(ITsUtilityController utilityController, string capabilitiesUrl, string requestUri = null)
        {
            try
            {
                // This WmtsException reaches the handler below and is rethrown as a new
                // WmtsException with the same message.
                if (utilityController == null ||
                    capabilitiesUrl == null)
                {
                    throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
                }
                ServerInfo serverInfo = null;
                // utilityController must also be an IWmtsUtilityController. If it is not, the cast
                // throws, the general handler swallows it and the method returns null.
                List<ServerInfo> servers = ((IWmtsUtilityController)utilityController).GetWmtsServerList();
                if (servers != null)
                {
                    var wmtsServers = ((IWmtsUtilityController)utilityController).GetWmtsServerList();
                    if (wmtsServers != null)
                    {
                        serverInfo = wmtsServers
                            .FirstOrDefault((p) => capabilitiesUrl.IndexOf(p.ServerUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase) >= 0);
                    }
                }

                // Without an explicit requestUri, the capabilities URL itself is requested.
                if (string.IsNullOrWhiteSpace(requestUri))
                {
                    requestUri = capabilitiesUrl;
                }

                if (!string.IsNullOrWhiteSpace(requestUri))
                {
                    if (serverInfo != null)
                    {
                        // The new ServerInfo carries the request URI and the matched server's
                        // timeouts, with empty strings and false for the remaining arguments.
                        return new ServerInfo(requestUri, string.Empty, string.Empty, string.Empty, serverInfo.RequestTimeOut, serverInfo.ReadTimeOut, false);
                    }
                    // With no matching saved server, the host's default tile-server timeouts are
                    // used.
                    return new ServerInfo(requestUri, string.Empty, string.Empty, string.Empty, ((IWmtsUtilityController)utilityController).DefaultTileServerRequestTimeout, ((IWmtsUtilityController)utilityController).DefaultTileServerReadTimeout, false);
                }
                // Reached only when both URLs are blank. It returns the matched server, if any.
                return serverInfo;
            }
            catch (WmtsException expWmts)
            {
                throw new WmtsException(expWmts.Message);
            }
            catch (WfsRequest.WfsRequestException)
            {
                // WFS request and capabilities-read failures propagate unchanged. Any other
                // exception is swallowed and null is returned.
                throw;
            }
            catch (WfsCapabilitiesReader.WfsCapabilitiesReadException)
            {

                throw;
            }
            catch (Exception)
            {
            }
            return null;
        }
        #endregion private methods
    }
}
