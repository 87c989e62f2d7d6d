// The data half of the library service proxy: the request and response types of the service
// namespace, the message wrappers that LibraryServiceInterfaceClient passes to the channel and the
// completed-event arguments of its *Async calls. Written from those callers.
using System;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace TeltaTro.MelsaNex.LibraryServices
{
    /// <summary>
    /// Holds the XML namespace that every serialized type and message member below uses, so each
    /// element is qualified the same way.
    /// </summary>
    internal static class LibraryServiceNamespace
    {
        /// <summary>
        /// Declared as a const so attribute arguments can use it. Changing it renames the namespace
        /// of every type here at once, and elements a peer still sends under the old namespace
        /// would no longer match these members.
        /// </summary>
        public const string V1 = "http://www.vendor.example/mimgr/library/v1";
    }

    /// <summary>
    /// Base of the request bodies. Only the id attribute is common to all of them, and each
    /// subclass adds its own fields as child elements.
    /// </summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class Request
    {
        /// <summary>
        /// Written as an attribute of the request element, and left out when null.
        /// </summary>
        [XmlAttribute] public string id;
    }

    /// <summary>
    /// Empty base for the response bodies. Each subclass adds its result fields as child elements.
    /// </summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class Response
    {
    }

    /// <summary>The fault detail the service sends with a refused request.</summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class TeltaTroManagerException
    {
    }

    /// <summary>A metadata record: the record XML and the profile it follows.</summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class Record
    {
        /// <summary>
        /// XmlAnyElement takes the record XML as it is, whatever its element name and namespace, so
        /// a record of any profile fits without a class of its own.
        /// </summary>
        [XmlAnyElement] public XmlElement Any;
        /// <summary>
        /// Written as an attribute beside the Any element to name the profile that the record
        /// follows.
        /// </summary>
        [XmlAttribute] public string profileId;
    }

    /// <summary>One entry of a library folder.</summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class Entry
    {
        /// <summary>
        /// Public fields with no attribute become child elements named exactly like the field, case
        /// included, so renaming a field changes its name on the wire.
        /// </summary>
        public string Name;
        public bool isFolder;
        /// <summary>
        /// The bools are written as the element text true or false.
        /// </summary>
        public bool hasSubfolder;
        public FolderType folderType;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class Capabilities
    {
        /// <summary>
        /// Left null if the reply has no Version element.
        /// </summary>
        public string Version;
    }

    /// <summary>
    /// Carries nothing beyond the inherited id, so its body is a single element with at most an id
    /// attribute.
    /// </summary>
    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetCapabilitiesRequest : Request
    {
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class InsertRecordRequest : Request
    {
        /// <summary>
        /// The library path where the new record goes. A null path leaves its element out.
        /// </summary>
        public string path;
        // Made here: InsertMetadataRecord fills Record.Any of a new request.
        public Record Record = new Record();
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class UpdateRecordRequest : Request
    {
        /// <summary>
        /// Unlike in InsertRecordRequest, no Record is created here. The caller must set one, and a
        /// null Record sends no Record element.
        /// </summary>
        public Record Record;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class UpdateRecordByIdRequest : Request
    {
        /// <summary>
        /// The record is identified by its GUID alone, with no path.
        /// </summary>
        public string GUID;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsManagedRequest : Request
    {
        public string GUID;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetCatalogsRequest : Request
    {
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetRecordRequest : Request
    {
        public string GUID;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class ListFolderEntriesRequest : Request
    {
        /// <summary>
        /// Sent as plain text. Nothing here checks its form.
        /// </summary>
        public string Location;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetNamedResourceRequest : Request
    {
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetNamedResourceByIdRequest : Request
    {
        public string GUID;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsDataSourceLocationReadOnlyRequest : Request
    {
        public string Location;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class CanEditMetadataRequest : Request
    {
        public string GUID;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsHarvestedFileRequest : Request
    {
        public string Location;
        /// <summary>
        /// Written as sibling elements in declaration order: Location first, then FileName.
        /// </summary>
        public string FileName;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetCapabilitiesResponse : Response
    {
        public Capabilities Capabilities;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class InsertRecordResponse : Response
    {
        /// <summary>
        /// An omitted Status element and an explicit false both read back as false, the field's
        /// default.
        /// </summary>
        public bool Status;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class UpdateRecordResponse : Response
    {
        public bool Status;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class UpdateRecordByIdResponse : Response
    {
        public bool Status;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsManagedResponse : Response
    {
        /// <summary>
        /// The element name follows the field name, so the reply must spell it "managed" in lower
        /// case for it to be read.
        /// </summary>
        public bool managed;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetCatalogsResponse : Response
    {
        /// <summary>
        /// XmlElement on an array writes each catalog as its own Catalog element directly under the
        /// response, with no wrapping array element. For example, two catalogs give two Catalog
        /// siblings.
        /// </summary>
        [XmlElement("Catalog")] public string[] Catalog;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetRecordResponse : Response
    {
        public Record Record;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class ListFolderEntriesResponse : Response
    {
        /// <summary>
        /// Uses the same flat form: each folder entry is one Entry element directly under the
        /// response.
        /// </summary>
        [XmlElement("Entry")] public Entry[] Entry;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class GetNamedResourceResponse : Response
    {
        public Record Record;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsDataSourceLocationReadOnlyResponse : Response
    {
        /// <summary>
        /// As with the other bool results, a missing element reads as false.
        /// </summary>
        public bool ReadOnly;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class CanEditMetadataResponse : Response
    {
        public bool Editable;
    }

    [XmlType(Namespace = LibraryServiceNamespace.V1)]
    public class IsHarvestedFileResponse : Response
    {
        public bool Found;
    }

    /// <summary>
    /// Unwrapped, so the message body holds the single member's element directly, with no operation
    /// wrapper around it. Each unwrapped contract here has one body member at Order 0.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class getCapabilitiesRequest1
    {
        /// <summary>
        /// The element takes the member's name, GetCapabilitiesRequest, in the service namespace.
        /// Its content is the fields of the GetCapabilitiesRequest type.
        /// </summary>
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetCapabilitiesRequest GetCapabilitiesRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getCapabilitiesResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetCapabilitiesResponse GetCapabilitiesResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class insertRecordRequest1
    {
        /// <summary>
        /// The element name comes from the member name. Renaming the member changes the body
        /// element the service receives.
        /// </summary>
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public InsertRecordRequest InsertRecordRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class insertRecordResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public InsertRecordResponse InsertRecordResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class updateRecordRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public UpdateRecordRequest UpdateRecordRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class updateRecordResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public UpdateRecordResponse UpdateRecordResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class updateRecordByIdRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public UpdateRecordByIdRequest UpdateRecordByIdRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class updateRecordByIdResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public UpdateRecordByIdResponse UpdateRecordByIdResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class isManagedRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsManagedRequest IsManagedRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class isManagedResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsManagedResponse IsManagedResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getCatalogsRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetCatalogsRequest GetCatalogsRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getCatalogsResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetCatalogsResponse GetCatalogsResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getRecordRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetRecordRequest GetRecordRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getRecordResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetRecordResponse GetRecordResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class listFolderEntriesRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public ListFolderEntriesRequest ListFolderEntriesRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class listFolderEntriesResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public ListFolderEntriesResponse ListFolderEntriesResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getNamedResourceRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetNamedResourceRequest GetNamedResourceRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getNamedResourceResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetNamedResourceResponse GetNamedResourceResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getNamedResourceByIdRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public GetNamedResourceByIdRequest GetNamedResourceByIdRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class isDataSourceLocationReadOnlyRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class isDataSourceLocationReadOnlyResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsDataSourceLocationReadOnlyResponse IsDataSourceLocationReadOnlyResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class canEditMetadataRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public CanEditMetadataRequest CanEditMetadataRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class canEditMetadataResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public CanEditMetadataResponse CanEditMetadataResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class isHarvestedFileRequest1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsHarvestedFileRequest IsHarvestedFileRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class isHarvestedFileResponse1
    {
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public IsHarvestedFileResponse IsHarvestedFileResponse;
    }

    /// <summary>
    /// The zip upload. Data is the stream the caller opened; it goes on the wire as the Data
    /// element (MTOM-encoded), read when the message is written.
    /// </summary>
    [MessageContract(WrapperName = "UploadDataRequest", WrapperNamespace = LibraryServiceNamespace.V1, IsWrapped = true)]
    public class uploadDataRequest
    {
        /// <summary>
        /// MessageHeader puts the upload location into the message header rather than the body, so
        /// the body of the wrapper holds only the Data element.
        /// </summary>
        [MessageHeader(Namespace = LibraryServiceNamespace.V1)] public string UploadDataLocation;

        /// <summary>
        /// Has no contract attribute, so the message serializer skips it. It reaches the wire only
        /// through DataBytes.
        /// </summary>
        public Stream Data;

        /// <summary>
        /// Name = "Data" names the property's element Data in the service namespace, the same name
        /// as the stream field.
        /// </summary>
        [MessageBodyMember(Name = "Data", Namespace = LibraryServiceNamespace.V1, Order = 0)]
        public byte[] DataBytes
        {
            // Each get copies Data from its current position to its end into a new array, and that
            // moves the stream forward. A second get on the same object returns only what is left,
            // for example an empty array right after the first. A null Data throws here.
            get { var buffer = new MemoryStream(); Data.CopyTo(buffer); return buffer.ToArray(); }
            // A received body is wrapped in a new MemoryStream over the bytes, so Data reads them
            // from position 0.
            set { Data = new MemoryStream(value); }
        }
    }

    /// <summary>
    /// Wrapped, so the four results sit inside one UploadDataResponse element rather than loose in
    /// the body.
    /// </summary>
    [MessageContract(WrapperName = "UploadDataResponse", WrapperNamespace = LibraryServiceNamespace.V1, IsWrapped = true)]
    public class uploadDataResponse
    {
        /// <summary>
        /// Order fixes the element sequence as Status, InsertedRecords, UpdatedRecords,
        /// SkippedRecords. Swapping two Order values changes which element is expected first.
        /// </summary>
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 0)] public bool Status;
        /// <summary>
        /// The three counts are plain ints, and a missing element leaves 0.
        /// </summary>
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 1)] public int InsertedRecords;
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 2)] public int UpdatedRecords;
        [MessageBodyMember(Namespace = LibraryServiceNamespace.V1, Order = 3)] public int SkippedRecords;
    }

    /// <summary>Results of an *Async call, as the client's completion callbacks hand them on.</summary>
    public class LibraryServiceCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Holds the operation's return values exactly as the callback passed them. Nothing is
        /// copied or checked.
        /// </summary>
        private readonly object[] results;

        /// <summary>
        /// Exception, cancelled and userState go to AsyncCompletedEventArgs, which exposes them as
        /// Error, Cancelled and UserState.
        /// </summary>
        public LibraryServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    /// <summary>
    /// Each per-operation class only passes its arguments to the shared base. Having one type per
    /// *Async call gives each completed event its own argument type.
    /// </summary>
    public class getCapabilitiesCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public getCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class insertRecordCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public insertRecordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class updateRecordCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public updateRecordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class updateRecordByIdCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public updateRecordByIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class isManagedCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public isManagedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class getCatalogsCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public getCatalogsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class getRecordCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public getRecordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// Like the others, it adds no typed result member. Results stay in the base's array.
    /// </summary>
    public class listFolderEntriesCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public listFolderEntriesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class getNamedResourceCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public getNamedResourceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class getNamedResourceByIdCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public getNamedResourceByIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class isDataSourceLocationReadOnlyCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public isDataSourceLocationReadOnlyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class canEditMetadataCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public canEditMetadataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class isHarvestedFileCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public isHarvestedFileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// The upload completion uses the same base as the record and folder calls.
    /// </summary>
    public class uploadDataCompletedEventArgs : LibraryServiceCompletedEventArgs
    {
        public uploadDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

}
