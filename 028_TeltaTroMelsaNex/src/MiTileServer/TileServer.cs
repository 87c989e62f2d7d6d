namespace TeltaTro.MelsaNex.MiTileServer
{
    using mibase;
    using Controllers;
    using micm;
    using MiWFS;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading;
    using System.Xml.Serialization;
    using System.Web;


    /// <summary>
    /// Internal class that is used to send tile server requests from TeltaTro Pro.
    /// </summary>
    public class TileServerBuilder
    {
        /// <summary>
        /// The tileserver access object.
        /// It contains informations needed to build the tile URL.
        /// </summary>
        protected ITileServerInfo _tsInfo;

        /// <summary>
        /// Tile server controller.
        /// </summary>
        protected ITsController _tsController;

        /// <summary>
        /// The list of tiles.
        /// </summary>
        protected ArrayList _tileDefArray;

        /// <summary>
        /// The size of the array _tileDefArray.
        /// </summary>
        protected int _tileDefArraySize;

        /// <summary>
        /// The base Uri.
        /// </summary>
        protected Uri _baseUri;

        /// <summary>
        /// Boolean to indicate if the TileServerBuilder was initialized.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Constructor of the TileServerBuilder.
        /// </summary>
        /// <param name="tsInfo">Tile server information.</param>
        /// <param name="tsController">Tile server controller.</param>
        public TileServerBuilder(ITileServerInfo tsInfo, ITsController tsController)
        {
            if (tsInfo == null)
                throw new System.ArgumentNullException();
            if (tsController == null)
                throw new System.ArgumentNullException();

            Initialize();

            _tsInfo = tsInfo;
            _tsController = tsController;
            // Everything from the first template placeholder onwards is removed, so the base Uri
            // names only the host and path used for the connection limit.
            _baseUri = new Uri(_tsInfo.TileServerUrl.Split('{')[0]); // Remove parameters to get the base Uri

            Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// The UI culture used in callbacks.
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// Iterate over an array of tiles and call RequestTile for each tile (they are all asynchronous requests); then check if the tiles were downloaded successfully after each one has attempted.
        /// </summary>
        /// <param name="tileDefArray">Array containing tiles to be downloaded.</param>
        /// <param name="size">Size of the array.</param>
        /// <returns>True if the request was sent without exception; else false.</returns>
        public bool RequestTiles(ArrayList tileDefArray, int size)
        {
            _tileDefArray = tileDefArray;
            _tileDefArraySize = size;
            // Raising the per-host connection limit to the tile count lets every tile request open
            // at the same time instead of queuing behind DefaultConnectionLimit.
            ServicePointManager.FindServicePoint(_baseUri).ConnectionLimit = size;
            bool bSuccess = true;

            for (int wTileDef = 0; wTileDef < size; wTileDef++)
            {
                TileDef tileDef = (TileDef)tileDefArray[wTileDef];
                // The non-short-circuit & makes sure every tile is requested even after an earlier
                // one fails.
                bSuccess = RequestTile(tileDef) & bSuccess;
            }

            return bSuccess;
        }

        /// <summary>
        /// Wait until all of the tiles are downloaded.
        /// </summary>
        /// <param name="tileDefArray">Array containing tiles to be downloaded.</param>
        /// <param name="size">Size of the array.</param>
        public void AllRequestsComplete(ArrayList tileDefArray, int size)
        {
            if (tileDefArray == null)
                throw new System.ArgumentNullException();

            int tileStart = 0;
            while (tileStart < size)
            {
                // WaitHandle.WaitAll supports only 64 handles in a single call.
                int batchSize = size - tileStart;
                if (batchSize > 64)
                    batchSize = 64;

                ManualResetEvent[] handles = new ManualResetEvent[batchSize];
                for (int wTile = 0; wTile < batchSize; wTile++)
                {
                    TileDef tileDef = (TileDef)tileDefArray[tileStart + wTile];
                    handles[wTile] = tileDef.Wait;
                }

                // Every handle in the batch must be signalled before the timeout of RequestTimeout
                // plus ReadTimeout seconds, converted to milliseconds; with 10 and 20 seconds the
                // wait is 30000 ms. On timeout, every tile in the batch that still has a request
                // and has not yet been signalled is marked and aborted.
                if (!MtaWaitAllWrapper.WaitAll((_tsInfo.RequestTimeout + _tsInfo.ReadTimeout) * 1000, handles))
                {
                    for (int wTile = 0; wTile < batchSize; wTile++)
                    {
                        TileDef tileDef = (TileDef)tileDefArray[tileStart + wTile];
                        if (tileDef != null && tileDef.Request != null && !tileDef.Wait.WaitOne(0))
                        {
                            // The exception is set before Abort so that the callback raised by the
                            // abort finds it already in place; a RequestCanceled WebException from
                            // the abort is not stored over it.
                            tileDef.Exception = new System.Net.WebException(Resources.TS_Timeout_Error, WebExceptionStatus.Timeout);
                            tileDef.Request.Abort();
                        }
                    }
                }

                tileStart += batchSize;
            }
        }

        /// <summary>
        /// Request a tile from the tile server.
        /// </summary>
        /// <param name="tileDef">The specification of the tile to be requested.</param>
        /// <returns>True if the "asynchronous request" went well; else false.</returns>
        [HostProtection(SecurityAction.LinkDemand, ExternalThreading = true, Synchronization = true)]
        protected bool RequestTile(TileDef tileDef)
        {
            bool bReturn = false;

            // Get the URL.
            string strUrl = _tsInfo.GetUrl(tileDef.Level, tileDef.Column, tileDef.Row);

            // Get the filename.
            tileDef.SFileName = _tsInfo.GetBaseFilename();
            AddTileExtension(ref tileDef);

            string strDirectory = System.IO.Path.GetDirectoryName(tileDef.SFileName);
            if (strDirectory != null && !Directory.Exists(strDirectory))
                Directory.CreateDirectory(strDirectory);

            try
            {
                // Check the file type.
                if (!System.IO.Path.HasExtension(tileDef.SFileName))
                {
                    string sFileName = System.IO.Path.GetFileName(tileDef.SFileName);

                    if (!string.IsNullOrEmpty(sFileName) && !string.IsNullOrEmpty(strDirectory))
                    {
                        // The name has no extension, so a wildcard finds a cached file for this
                        // tile that was saved under any image extension; the first match decides
                        // the extension.
                        sFileName += "*";

                        // Restrict the list of files to those which start with the same name and are in the same directory.
                        string[] sFileArray = Directory.GetFiles(strDirectory, sFileName);
                        if (sFileArray.Length > 0)
                        {
                            // Get the extensions of matching content. The extensions will match the source image.
                            // This is necessary because the TS TileServerType may be WMTS or TMS, resulting in either a null extension or none
                            // depending on the raster source tile format, and can result in tile loading failures if no extension is corrected 
                            // when the cached file is read or Register method is used.
                            string extension = GetFileExtension(System.IO.Path.GetExtension(sFileArray[0]));

                            if (!string.IsNullOrEmpty(extension))
                                tileDef.SFileName = System.IO.Path.ChangeExtension(tileDef.SFileName, extension);
                        }
                    }
                }

                // The tile is downloaded only when no cached file exists at the final name.
                if (!System.IO.File.Exists(tileDef.SFileName))
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
                    request.PreAuthenticate = true;
                    request.Credentials = CredentialManager.DefaultCredentialManager.Credentials;
                    request.Proxy = CredentialManager.DefaultCredentialManager.Proxy;
                    request.ReadWriteTimeout = _tsInfo.ReadTimeout * 1000;

                    tileDef.Request = request;
                    // Wait must be reset before BeginGetResponse, because the callback can run on
                    // another thread and set it at once.
                    tileDef.Wait.Reset();

                    IAsyncResult asyncResult = request.BeginGetResponse(RespCallback, tileDef);
                    // Only the wait for the response headers is covered by RequestTimeout, and the
                    // registration runs once. The body read is limited by ReadWriteTimeout and by
                    // the overall wait in AllRequestsComplete.
                    tileDef.WaitHandle = ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, TimeoutCallback, tileDef, _tsInfo.RequestTimeout * 1000, true);
                }
                else
                {
                    // The tile is already in the cache, so it is signalled as complete right away.
                    tileDef.Wait.Set();
                }

                bReturn = true;
            }
            catch (WebException e)
            {
                // A cancelled request, or a server configured to ignore exceptions, leaves
                // Exception unset. The tile is still cleaned up and signalled.
                if (e.Status != WebExceptionStatus.RequestCanceled && !_tsInfo.IgnoreExceptions)
                    tileDef.Exception = e;

                Cleanup(tileDef, false);
            }
            catch (Exception)
            {
                Cleanup(tileDef, false);
            }

            return bReturn;
        }

        /// <summary>
        /// Callback for the request.
        /// </summary>
        /// <param name="asyncResult">The state return by the ending of the request.</param>
        protected void RespCallback(IAsyncResult asyncResult)
        {
            TileDef tileDef = (TileDef)asyncResult.AsyncState;

            try
            {
                HttpWebRequest request = tileDef.Request;
                tileDef.Response = (HttpWebResponse)request.EndGetResponse(asyncResult);

                // Text, HTML or XML content is treated as an error page from the server and is
                // never written to the tile cache.
                if (ContentNotRaster(ref tileDef))
                {
                    string exceptions = null;
                    if (_tsInfo != null && _tsInfo.TileServerType.Equals("wmts", StringComparison.OrdinalIgnoreCase))
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            Stream s = tileDef.Response.GetResponseStream();

                            if (s != null)
                            {
                                try
                                {
                                    s.CopyTo(stream);
                                    WfsExceptionReport exceptionReport = new WfsExceptionReport(stream, false);
                                    exceptions = Resources.WMTS_ServerException + exceptionReport.ExceptionText;
                                }
                                catch (Exception)
                                {
                                    // Bad OGC WMTS server. Does not send error messages via ExceptionReportType.
                                }
                            }
                        }
                    }
                    if (_tsInfo != null)
                    {
                        // Falls back to the generic bad-content message when the server is not
                        // WMTS or its exception report could not be parsed.
                        if (!_tsInfo.TileServerType.Equals("wmts", StringComparison.OrdinalIgnoreCase) ||
                            String.IsNullOrWhiteSpace(exceptions))
                        {
                            exceptions = String.Format(Resources.TS_Bad_Reponse_Content_Type, tileDef.Response.ContentType, _tsInfo.TileServerUrl);
                        }
                    }

                    tileDef.Response.Close();
                    tileDef.Exception = new TileServerInfo.TileServerLoadException(exceptions);
                    Cleanup(tileDef, false);
                    return;
                }

                SetTileExtension(ref tileDef);
                tileDef.StreamResponse = tileDef.Response.GetResponseStream();
                tileDef.File = System.IO.File.Open(tileDef.SFileName, System.IO.FileMode.Create);

                // The buffer is kept across requests and reallocated only when missing or smaller
                // than the announced length.
                if (tileDef.ReadBuffer == null || tileDef.ReadBuffer.Length < tileDef.Response.ContentLength)
                {
                    long size;

                    if (tileDef.Response.ContentLength > 0)
                    {
                        // Add 50% to the response content length to deal with decompression buffers
                        size = Math.Min(tileDef.Response.ContentLength + (tileDef.Response.ContentLength / 2),
                            _tsInfo.TileSize.Width * _tsInfo.TileSize.Height * 32);
                    }
                    else
                    {
                        // For responses of unknown size, assume the biggest tile size and a colour depth of 32bpp.
                        size = _tsInfo.TileSize.Width * _tsInfo.TileSize.Height * 32;
                    }

                    tileDef.ReadBuffer = new byte[size];
                }
                
                // Reading continues as a chain: ReadCallback writes each chunk through
                // WriteCallback, which starts the next read. Only one read or write is outstanding
                // per tile, so ReadBuffer can be reused without copying.
                tileDef.StreamResponse.BeginRead(tileDef.ReadBuffer, 0, tileDef.ReadBuffer.Length, ReadCallback, tileDef);
            }
            catch (WebException e)
            {
                if (_tsInfo != null)
                {
                    if (_tsInfo.TileServerType.Equals("wmts", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // A WMTS server may report errors in an OGC exception report; when
                            // present, its message replaces the HTTP error text.
                            WfsCommunicate.CheckExceptionReport(e);
                        }
                        catch (WfsCommunicate.WfsExceptionReportException exception)
                        {
                            e = new WebException(exception.Message);
                        }
                    }

                    if (e.Status != WebExceptionStatus.RequestCanceled && !_tsInfo.IgnoreExceptions)
                    {
                        tileDef.Exception = e;
                    }
                }

                Cleanup(tileDef, false);
            }
            catch (Exception)
            {
                Cleanup(tileDef, false);
            }
        }

        /// <summary>
        /// Callback for the sread.
        /// </summary>
        /// <param name="asyncResult">Return by the BeginRead call.</param>
        protected void ReadCallback(IAsyncResult asyncResult)
        {
            TileDef tileDef = (TileDef)asyncResult.AsyncState;

            try
            {
                int read = tileDef.StreamResponse.EndRead(asyncResult);

                if (read > 0)
                {
                    tileDef.File.Seek(0, SeekOrigin.End);
                    // The file is appended to by seeking to the end before every asynchronous
                    // write, so each chunk lands after the previous one.
                    tileDef.File.BeginWrite(tileDef.ReadBuffer, 0, read, WriteCallback, tileDef);
                }
                else
                {
                    // Zero bytes read means the end of the response. Cleanup with success keeps
                    // the file and does not signal, so Wait is set here explicitly.
                    Cleanup(tileDef, true);
                    tileDef.Wait.Set();
                }
            }
            catch (WebException e)
            {
                if (e.Status != WebExceptionStatus.RequestCanceled && !_tsInfo.IgnoreExceptions)
                {
                    tileDef.Exception = e;
                }

                Cleanup(tileDef, false);
            }
            catch (Exception)
            {
                Cleanup(tileDef, false);
            }
        }

        /// <summary>
        /// CallBack for the write.
        /// </summary>
        /// <param name="asyncResult">Return by the BeginWrite call.</param>
        protected void WriteCallback(IAsyncResult asyncResult)
        {
            TileDef tileDef = (TileDef)asyncResult.AsyncState;

            try
            {
                tileDef.File.EndWrite(asyncResult);

                tileDef.StreamResponse.BeginRead(tileDef.ReadBuffer, 0, tileDef.ReadBuffer.Length, ReadCallback, tileDef);
            }
            catch (WebException e)
            {
                if (e.Status != WebExceptionStatus.RequestCanceled && !_tsInfo.IgnoreExceptions)
                {
                    tileDef.Exception = e;
                }

                Cleanup(tileDef, false);
            }
            catch (Exception)
            {
                Cleanup(tileDef, false);
            }
        }

        /// <summary>
        /// Cleanup object.
        /// </summary>
        /// <param name="tileDef">The tile definition.</param>
        /// <param name="bSuccess">A flag that indicate if the tile's download was successful.</param>
        protected static void Cleanup(TileDef tileDef, bool bSuccess)
        {
            if (tileDef.StreamResponse != null)
            {
                tileDef.StreamResponse.Close();
                tileDef.StreamResponse = null;
            }

            if (tileDef.File != null)
            {
                tileDef.File.Close();
                tileDef.File = null;
            }

            // On failure the partial file is deleted so that a later RequestTile does not treat it
            // as a cached tile, and Wait is set so that AllRequestsComplete does not block until
            // its timeout.
            if (!bSuccess)
            {
                if (System.IO.File.Exists(tileDef.SFileName))
                {
                    System.IO.File.Delete(tileDef.SFileName);
                }
                
                if (tileDef.WaitHandle != null)
                {
                    tileDef.WaitHandle.Unregister(null);
                }

                tileDef.Wait.Set();
            }
        }

        /// <summary>
        /// Timeout callback.
        /// </summary>
        /// <param name="state">Timeout callback state.</param>
        /// <param name="timedOut">True means the request has timed out.</param>
        protected void TimeoutCallback(object state, bool timedOut)
        {
            TileDef tileDef = state as TileDef;

            // timedOut is false when the request's wait handle was signalled before
            // RequestTimeout. That path checks for a user cancel and aborts every pending request
            // in the current array, not just this one.
            if (timedOut)
            {
                HttpWebRequest request = tileDef != null ? tileDef.Request : null;

                if (request != null)
                {
                    // Thread-pool threads do not carry the caller's UI culture, so the culture
                    // captured in the constructor is applied before the localized timeout message
                    // is built.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Culture;
                    tileDef.Exception = new System.Net.WebException(Resources.TS_Timeout_Error, WebExceptionStatus.Timeout);

                    request.Abort();
                }
            }
            else
            {
                if (_tsController.CheckEsc4Update(false))
                {
                    for (int wTileDef = 0; wTileDef < _tileDefArraySize; wTileDef++)
                    {
                        TileDef td = (TileDef)_tileDefArray[wTileDef];

                        if (td != null)
                        {
                            if (td.Request != null)
                            {
                                td.Request.Abort();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the TileServerBuilder
        /// </summary>
        private static void Initialize()
        {
            // These global settings are applied once per process, on the first construction.
            if(!_initialized)
            {
                // Set the maximum number of open connections to the maximum allowed by the system
                ServicePointManager.MaxServicePoints = 0;
                ServicePointManager.MaxServicePointIdleTime = 10000;
                ServicePointManager.UseNagleAlgorithm = true;
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.CheckCertificateRevocationList = true;
                ServicePointManager.DefaultConnectionLimit = 16;
    
                _initialized = true;
            }
        }

        /// <summary>
        /// The tile is initially created with no extension in TileDef.Register. We need to rename the file after we know the content type.
        /// </summary>
        /// <param name="tileDef">The tile definition.</param>
        private void AddTileExtension(ref TileDef tileDef)
        {
            string extension = _tsInfo.TileFileExtension;
            if (extension != null)
                tileDef.SFileName = System.IO.Path.ChangeExtension(tileDef.SFileName, extension);
        }

        /// <summary>
        /// This method needs to be called after we know the ContentType of the file we received.
        /// The extension might not be set in the case of WMTS (since most advertisements don't indicate the format of the tile)
        /// We determine the extension based on the ContentType (image that is being downloaded), and associate the extension with 
        /// the PackageInfo as well as append the extensions to tileDef.SFileName
        /// </summary>
        /// <param name="tileDef">The tile definition.</param>
        private void SetTileExtension(ref TileDef tileDef)
        {
            if (_tsInfo.TileFileExtension == null)
            {
                // The first response decides the extension for the tile server info, and every
                // later tile reuses it.
                _tsInfo.TileFileExtension = GetFileExtension(tileDef.Response.ContentType);
            }

            AddTileExtension(ref tileDef);
        }

        /// <summary>
        /// Get the file extension that corresponds to the given content type
        /// </summary>
        /// <param name="imagetype">The ContentType string returned from the HttpWebRequest.</param>
        /// <returns>The extension that corresponds to the input content type, or empty string.</returns>
        private static string GetFileExtension(string imagetype)
        {
            string fileExtension = "";
            // Matching is by substring and checked in order, so "image/png" gives "png". An
            // unknown type gives an empty string, and ChangeExtension then leaves a trailing dot
            // with no extension.
            if (imagetype.Contains("png"))
            {
                fileExtension = "png";
            }
            else if (imagetype.Contains("jpeg") || imagetype.Contains("jpg"))
            {
                fileExtension = "jpg";
            }
            else if (imagetype.Contains("gif"))
            {
                fileExtension = "gif";
            }

            return fileExtension;
        }

        /// <summary>
        /// Check the content of the tile loaded from WMTS or TMS tile server to make sure it is an image, not some error message like HTML or XML.
        /// </summary>
        /// <param name="tileDef">Tile definition</param>
        /// <returns></returns>
        private static bool ContentNotRaster(ref TileDef tileDef)
        {
            // The substring tests are case-sensitive, so any content type containing "text",
            // "html" or "xml" counts as not raster, for example "application/vnd.ogc.se_xml".
            return tileDef.Response.ContentType.IndexOf("text") != -1 ||
                   tileDef.Response.ContentType.IndexOf("html") != -1 ||
                  (tileDef.Response.ContentType.IndexOf("xml") != -1);
        }
    }

    /// <summary>This is a struture that holds the width and height.</summary>
    public struct Size
    {
        /// <summary>Gets the width.</summary>
        public int Width { get; private set; }

        /// <summary>Gets the height.</summary>
        public int Height { get; private set; }

        /// <summary>Constructor.</summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Size(int width, int height) : this()
        {
            this.Width = width;
            this.Height = height;
        }
    }
}
