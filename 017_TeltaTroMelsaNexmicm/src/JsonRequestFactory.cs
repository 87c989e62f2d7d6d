/*
 * Serializes an object into a JSON request body, builds the HttpWebRequest that carries it, and
 * reads JSON responses back into objects. Every constructor leads to the one that takes a
 * serializer. The overloads given only an object build a DataContractJsonSerializer for its
 * runtime type, with dictionaries in the simple object form. On each attempt, CredentialManager's
 * MakeRequest reads CreateHttpWebRequest, PostStream and StreamEncoding from this class. The
 * static GetJsonResponse methods deserialize whatever response the caller receives.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// Generates HttpWebRequest that send JSON to the host
    /// </summary>
    public class JsonRequestFactory : IHttpRequestFactory
    {
        private readonly Uri _requestUri;
        /// <summary>
        /// Only the reference is kept, and the object is serialized again on each PostStream read,
        /// so changes made to it between attempts reach the next request.
        /// </summary>
        private readonly object _jsonObject;
        private readonly DataContractJsonSerializer _jsonSerializer;
        private readonly int? _requestTimeout;
        private readonly int? _readTimeout;
        private readonly string _method;

        /// <summary>
        /// Initialises an instance of JsonRequestFactory
        /// </summary>
        /// <param name="requestUri">URI of the host</param>
        public JsonRequestFactory(Uri requestUri, object jsonObj, IAuthenticationHandler authenticationHandler, string method = null, Encoding encoding = null)
        : this(requestUri, jsonObj, null, null, authenticationHandler, method, encoding)
        {
        }

        /// <summary>
        /// Initialises an instance of JsonRequestFactory
        /// </summary>
        /// <param name="requestUri">URI of the host</param>
        public JsonRequestFactory(Uri requestUri, object jsonObj, int? requestTimeout, int? readTimeout, IAuthenticationHandler authenticationHandler, string method = null, Encoding encoding = null)
            : this (requestUri, new DataContractJsonSerializer(jsonObj.GetType(),
            new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true }), jsonObj,
            requestTimeout, readTimeout, authenticationHandler, method, encoding)
        {
        }

        /// <summary>
        /// Initialises an instance of JsonRequestFactory
        /// </summary>
        /// <param name="requestUri">URI of the host</param>
        /// <param name="jsonSerializer">object used to serialise JSON</param>
        public JsonRequestFactory(Uri requestUri, DataContractJsonSerializer jsonSerializer, object jsonObj, IAuthenticationHandler authenticationHandler, string method = null, Encoding encoding = null) 
            : this (requestUri, jsonSerializer, jsonObj, null, null, authenticationHandler, method, encoding)
        {
        }

        /// <summary>
        /// Defaults to UTF-8 and is replaced only when the constructor receives a non-null
        /// encoding. It names the charset in ContentType, and SendData uses it for the byte order
        /// mark check.
        /// </summary>
        public virtual Encoding StreamEncoding { get; } = Encoding.UTF8;

        /// <summary>
        /// Initialises an instance of JsonRequestFactory
        /// </summary>
        /// <param name="requestUri">URI of the host</param>
        /// <param name="jsonSerializer">object used to serialise JSON</param>
        public JsonRequestFactory(Uri requestUri, DataContractJsonSerializer jsonSerializer, object jsonObj, int? requestTimeout, int? readTimeout,
            IAuthenticationHandler authenticationHandler, string method = null, Encoding encoding = null)
        {
            _requestUri = requestUri;
            _jsonObject = jsonObj;
            _jsonSerializer = jsonSerializer;
            _requestTimeout = requestTimeout;
            _readTimeout = readTimeout;
            _method = method;
            // Unlike GenericRequestFactory, a null handler stays null here. CreateHttpWebRequest
            // then skips it, and CredentialManager rethrows a 401 instead of prompting.
            AuthenticationHandler = authenticationHandler;
            if (encoding != null)
                StreamEncoding = encoding;
        }

        public virtual Stream PostStream
        {
            get
            {
                // Creates a new MemoryStream on each read and rewinds it to 0 after writing, so
                // SendData reads the whole body from the start.
                var stream = new MemoryStream();
                _jsonSerializer.WriteObject(stream, _jsonObject);
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
        }

        public virtual IAuthenticationHandler AuthenticationHandler { get; }

        /// <summary>
        /// Creates an HttpWebRequest suitable for sending JSON
        /// </summary>
        public virtual HttpWebRequest CreateHttpWebRequest()
        {
            var webRequest = WebRequest.CreateHttp(_requestUri);
            // A null method means POST. An explicit GET is still turned into POST by SendData,
            // because PostStream is never null.
            webRequest.Method = _method ?? "POST";
            // With the default encoding, this gives "application/json; charset=utf-8".
            webRequest.ContentType = $"application/json; charset={StreamEncoding.WebName}";

            // Seconds become milliseconds: 120 gives 120000. ContentLength is not set here;
            // SendData sets it from the length of the serialized stream.
            if (null != _requestTimeout)
                webRequest.Timeout = _requestTimeout.Value * 1000;

            if (_readTimeout != null)
                webRequest.ReadWriteTimeout = _readTimeout.Value * 1000;

            AuthenticationHandler?.SetAuthentication(webRequest);
            return webRequest;
        }

        /// <summary>
        /// Retrieves the JSON object from the WebResponse
        /// </summary>
        public static void GetJsonResponse<T>(WebResponse response, out T obj,
            DataContractJsonSerializerSettings dataContractJsonSerializerSettings = null) where T : class
        {
            obj = GetJsonResponse<T>(response, dataContractJsonSerializerSettings);
        }

        /// <summary>
        /// Retrieves the JSON object from the WebResponse
        /// </summary>
        public static T GetJsonResponse<T>(WebResponse response,
            DataContractJsonSerializerSettings dataContractJsonSerializerSettings = null) where T : class
        {
            T obj = null;
            // A null response gives a null stream, which using accepts, so the method returns
            // null. Only the response stream is disposed; the response is left to the caller.
            using (Stream responseStream = response?.GetResponseStream())
            {
                // Without settings, dictionaries are read in the simple object form, matching the
                // object-based constructors. Supplied settings are used as they are.
                if (responseStream != null)
                    obj = new DataContractJsonSerializer(typeof(T), dataContractJsonSerializerSettings ?? new DataContractJsonSerializerSettings()
                    {
                        UseSimpleDictionaryFormat = true
                    }).ReadObject(responseStream) as T;
            }
            return obj;
        }
    }
}
