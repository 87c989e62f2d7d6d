// Stand-in for the remote library service that 004's LibraryServiceInfo calls: a SOAP 1.1 endpoint
// (MTOM-framed, as the client's binding expects) on http://127.0.0.1:<port>/ over a folder on disk
// and an in-memory store of metadata records. A folder whose ReadOnly attribute is set is
// read-only, and so are the records of tables in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace LibraryService
{
    public class LibraryServiceServer : IDisposable
    {
        private static readonly XNamespace V1 = "http://www.vendor.example/mimgr/library/v1";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Gmd = "http://www.isotc211.org/2005/gmd";
        private static readonly XNamespace Gco = "http://www.isotc211.org/2005/gco";
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, StoredRecord> _records = new Dictionary<string, StoredRecord>();

        private class StoredRecord
        {
            public XElement Metadata;
            public string ProfileId;
            public string Folder;
        }

        /// <param name="rootFolder">The folder that holds the library.</param>
        /// <param name="version">The version that GetCapabilities reports.</param>
        public LibraryServiceServer(string rootFolder, string version)
        {
            RootFolder = rootFolder;
            Version = version;
            Catalogs = new List<string>();
        }

        public string RootFolder { get; }
        public string Version { get; set; }
        /// <summary>The catalog URLs that GetCatalogs lists.</summary>
        public List<string> Catalogs { get; }
        public string Url { get; private set; }

        /// <summary>Usage: LibraryService.exe PORT FOLDER (PORT 0 takes a free one).</summary>
        public static void Main(string[] args)
        {
            using (var server = new LibraryServiceServer(Path.GetFullPath(args.Length > 1 ? args[1] : "."), "01.02.0000.0000")
                       .Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine($"Listening on {server.Url} (set the library service URL to it)");
                Console.ReadLine();
            }
        }

        /// <summary>Listens on the port (a free one for 0) of 127.0.0.1 and answers on a background thread.</summary>
        public LibraryServiceServer Start(int port = 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/LibraryService/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Reply(context, 500, Fault(ex.Message)); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST")
            {
                // The client's credential check only asks whether the address answers.
                context.Response.StatusCode = 200;
                context.Response.Close();
                return;
            }
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            Dictionary<string, string> parts;
            var envelope = XElement.Parse(ReadMessage(context.Request.ContentType, body, out parts));
            XElement request = envelope.Element(Soap + "Body").Elements().First();
            XElement reply = Dispatch(envelope, request, parts);
            // Unwrapped replies are named in the namespace the request was written in.
            if (reply.Name.LocalName != "UploadDataResponse")
                reply.Name = request.Name.Namespace + reply.Name.LocalName;
            Reply(context, 200, reply);
        }

        private XElement Dispatch(XElement envelope, XElement request, Dictionary<string, string> parts)
        {
            switch (request.Name.LocalName)
            {
                case "GetCapabilitiesRequest":
                    return Answer("GetCapabilitiesResponse", new XElement(V1 + "Capabilities", new XElement(V1 + "Version", Version)));
                case "ListFolderEntriesRequest":
                    return Answer("ListFolderEntriesResponse", ListEntries(Value(request, "Location")));
                case "IsDataSourceLocationReadOnlyRequest":
                    return Answer("IsDataSourceLocationReadOnlyResponse", new XElement(V1 + "ReadOnly", IsReadOnly(Value(request, "Location"))));
                case "IsHarvestedFileRequest":
                    return Answer("IsHarvestedFileResponse", new XElement(V1 + "Found",
                        File.Exists(Path.Combine(LocalPath(Value(request, "Location")), Value(request, "FileName") ?? ""))));
                case "IsManagedRequest":
                    return Answer("IsManagedResponse", new XElement(V1 + "managed", Find(request) != null));
                case "CanEditMetadataRequest":
                case "UpdateRecordByIdRequest":
                    StoredRecord stored = Find(request);
                    bool editable = stored != null && !IsReadOnly(stored.Folder);
                    return request.Name.LocalName == "CanEditMetadataRequest"
                        ? Answer("CanEditMetadataResponse", new XElement(V1 + "Editable", editable))
                        : Answer("UpdateRecordByIdResponse", new XElement(V1 + "Status", editable));
                case "GetRecordRequest":
                    stored = Find(request);
                    return Answer("GetRecordResponse", stored == null ? null : RecordElement(stored.ProfileId, stored.Metadata));
                case "GetNamedResourceByIdRequest":
                    stored = Find(request);
                    return Answer("GetNamedResourceResponse", stored == null ? null : RecordElement(null,
                        new XElement(V1 + "NamedResource", new XElement(V1 + "FileName", stored.Folder.TrimEnd('/') + "/" + Linkage(stored.Metadata)))));
                case "InsertRecordRequest":
                    return Answer("InsertRecordResponse", new XElement(V1 + "Status", Store(request, Value(request, "path"), true)));
                case "UpdateRecordRequest":
                    return Answer("UpdateRecordResponse", new XElement(V1 + "Status", Store(request, null, false)));
                case "GetCatalogsRequest":
                    return Answer("GetCatalogsResponse", Catalogs.Select(c => new XElement(V1 + "Catalog", c)));
                case "UploadDataRequest":
                    string location = envelope.Element(Soap + "Header")?.Element(V1 + "UploadDataLocation")?.Value;
                    return Upload(location, Data(request.Element(V1 + "Data"), parts));
                default:
                    throw new InvalidOperationException("Unknown operation " + request.Name.LocalName);
            }
        }

        private static XElement Answer(string name, params object[] content)
        {
            return new XElement(name, content);
        }

        private static string Value(XElement request, string name)
        {
            return request.Element(V1 + name)?.Value;
        }

        private string LocalPath(string location)
        {
            return Path.Combine(RootFolder, (location ?? "").Replace('\\', '/').Trim('/'));
        }

        private bool IsReadOnly(string location)
        {
            var folder = new DirectoryInfo(LocalPath(location));
            return folder.Exists && (folder.Attributes & FileAttributes.ReadOnly) != 0;
        }

        private IEnumerable<XElement> ListEntries(string location)
        {
            var folder = new DirectoryInfo(LocalPath(location));
            if (!folder.Exists)
                throw new DirectoryNotFoundException("No library folder " + location);
            foreach (var sub in folder.GetDirectories().OrderBy(d => d.Name))
                yield return Entry(sub.Name, true, sub.GetDirectories().Length > 0);
            foreach (var file in folder.GetFiles().OrderBy(f => f.Name))
                yield return Entry(file.Name, false, false);
        }

        private static XElement Entry(string name, bool isFolder, bool hasSubfolder)
        {
            return new XElement(V1 + "Entry", new XElement(V1 + "Name", name), new XElement(V1 + "isFolder", isFolder),
                new XElement(V1 + "hasSubfolder", hasSubfolder), new XElement(V1 + "folderType", isFolder ? "SubFolder" : "FileHarvestRequest"));
        }

        private StoredRecord Find(XElement request)
        {
            StoredRecord stored;
            _records.TryGetValue(Value(request, "GUID") ?? "", out stored);
            return stored;
        }

        private static XElement RecordElement(string profileId, XElement content)
        {
            return new XElement(V1 + "Record", profileId == null ? null : new XAttribute("profileId", profileId), content);
        }

        private static string Identifier(XElement metadata)
        {
            return metadata.Element(Gmd + "fileIdentifier")?.Element(Gco + "CharacterString")?.Value;
        }

        private static string Linkage(XElement metadata)
        {
            return metadata.Descendants(Gmd + "URL").Select(u => u.Value).FirstOrDefault();
        }

        /// <summary>Inserts a new record (into a folder that is not read-only) or replaces an editable one.</summary>
        private bool Store(XElement request, string folder, bool insert)
        {
            XElement record = request.Element(V1 + "Record");
            XElement metadata = record?.Elements().FirstOrDefault();
            string id = metadata == null ? null : Identifier(metadata);
            if (string.IsNullOrEmpty(id))
                return false;
            StoredRecord stored;
            bool exists = _records.TryGetValue(id, out stored);
            if (insert ? exists || IsReadOnly(folder) : !exists || IsReadOnly(stored.Folder))
                return false;
            _records[id] = new StoredRecord { Metadata = metadata, ProfileId = record.Attribute("profileId")?.Value ?? stored?.ProfileId,
                Folder = insert ? folder ?? "/" : stored.Folder };
            return true;
        }

        /// <summary>Unpacks the zip into the folder: new files are inserted, existing ones updated.</summary>
        private XElement Upload(string location, byte[] zip)
        {
            int inserted = 0, updated = 0, skipped = 0;
            bool status = !IsReadOnly(location);
            using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    if (!status || entry.Name.Length == 0)
                    {
                        skipped++;
                        continue;
                    }
                    string target = Path.Combine(LocalPath(location), entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(target)) updated++; else inserted++;
                    entry.ExtractToFile(target, true);
                }
            }
            return new XElement(V1 + "UploadDataResponse", new XElement(V1 + "Status", status), new XElement(V1 + "InsertedRecords", inserted),
                new XElement(V1 + "UpdatedRecords", updated), new XElement(V1 + "SkippedRecords", skipped));
        }

        /// <summary>Inline base64, or an MTOM attachment the element refers to.</summary>
        private static byte[] Data(XElement data, Dictionary<string, string> parts)
        {
            XElement include = data.Elements().FirstOrDefault(e => e.Name.LocalName == "Include");
            if (include == null)
                return Convert.FromBase64String(data.Value);
            string id = Uri.UnescapeDataString(include.Attribute("href").Value.Substring("cid:".Length));
            return Latin1.GetBytes(parts[id]);
        }

        private static XElement Fault(string message)
        {
            return new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", message));
        }

        /// <summary>Reads the SOAP envelope of a plain or MTOM (multipart/related) request; parts maps the other parts by Content-ID.</summary>
        private static string ReadMessage(string contentType, byte[] body, out Dictionary<string, string> parts)
        {
            parts = new Dictionary<string, string>();
            string text = Latin1.GetString(body);
            if (contentType == null || !contentType.StartsWith("multipart/related"))
                return Encoding.UTF8.GetString(body);
            int start = text.IndexOf("--");
            string boundary = text.Substring(start, text.IndexOf("\r\n", start) - start);
            string root = null;
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None).Skip(1))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0)
                    continue;
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n"))
                    content = content.Substring(0, content.Length - 2);
                if (root == null)
                    root = Encoding.UTF8.GetString(Latin1.GetBytes(content));
                else
                {
                    string id = headers.Split('\n').Select(h => h.Trim()).First(h => h.StartsWith("Content-ID:", StringComparison.OrdinalIgnoreCase));
                    parts[id.Substring("Content-ID:".Length).Trim().Trim('<', '>')] = content;
                }
            }
            return root;
        }

        /// <summary>Answers in one MTOM part, as the client's MTOM encoder reads only multipart messages.</summary>
        private static void Reply(HttpListenerContext context, int status, XElement bodyContent)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", bodyContent));
            const string boundary = "library-service-part";
            string message = "--" + boundary + "\r\nContent-ID: <root>\r\nContent-Transfer-Encoding: 8bit\r\n" +
                "Content-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n" +
                envelope.ToString(SaveOptions.DisableFormatting) + "\r\n--" + boundary + "--\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            context.Response.StatusCode = status;
            context.Response.ContentType = "multipart/related; type=\"application/xop+xml\"; boundary=\"" + boundary + "\"; start=\"<root>\"; start-info=\"text/xml\"";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
