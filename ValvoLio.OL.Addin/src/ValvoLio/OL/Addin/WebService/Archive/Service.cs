/*
 * A SOAP client for the archive's web service. Each public method packs its arguments into an
 * object array in the order the service declares them, sends that array through the base class's
 * Invoke under the operation's name, and casts the first reply element to the return type. The
 * search methods return the first page of results. The stream methods come in pairs: an Open call
 * for a token, and for message streams also a tag, must come first, and repeated Read calls for
 * the same key then pull the data piece by piece.
 */
namespace ValvoLio.OL.Addin.WebService.Archive {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Vision.Common.Storage;
    
    
    /// <summary>
    /// The archive's web service (Service.asmx): the searches of a mailbox's archive and the streams
    /// of its messages and attachments that the add-in calls.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name="ServiceSoap", Namespace="http://valvolio.example/webservices/valvolio")]
    public class Service : SoapHttpClientProtocol {
        
        public Service() {
            // A fixed default address. A caller can set Url after construction to reach another
            // server.
            this.Url = "http://archiveserver.example/ValvoLio/Service.asmx";
        }
        
        /// <summary>
        /// Document/literal wrapped means the arguments become child elements of one request
        /// element named after the operation, in the order they are listed.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/SearchMessages", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public MessagePage SearchMessages(MessageSearch search, [XmlElement(DataType="base64Binary")] byte[] id, StoreSource storeType, uint pageSize) {
            // The array order must match the service's parameter order, or values land in the
            // wrong parameters. The id bytes travel as base64 text.
            object[] results = this.Invoke("SearchMessages", new object[] {
                        search,
                        id,
                        storeType,
                        pageSize});
            // Invoke puts the return value first in its result array, so element 0 is the page.
            return ((MessagePage)(results[0]));
        }
        
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/SearchAttachments", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public AttachmentPage SearchAttachments(AttachmentSearch search, [XmlElement(DataType="base64Binary")] byte[] id, StoreSource storeType, uint pageSize) {
            object[] results = this.Invoke("SearchAttachments", new object[] {
                        search,
                        id,
                        storeType,
                        pageSize});
            return ((AttachmentPage)(results[0]));
        }
        
        /// <summary>
        /// The whole message comes back in one compressed page, so no Open/Read pairing is needed
        /// here.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/OpenMessage", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public DataPage OpenMessage(MessageToken token) {
            object[] results = this.Invoke("OpenMessage", new object[] {
                        token});
            return ((DataPage)(results[0]));
        }
        
        /// <summary>
        /// Nothing is returned. The opened stream is kept by the service for later ReadAttachment
        /// calls with the same token.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/OpenAttachment", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void OpenAttachment(AttachmentToken token) {
            this.Invoke("OpenAttachment", new object[] {
                        token});
        }
        
        /// <summary>
        /// size caps the raw bytes taken per call. A page whose Read is 0 marks the end of the
        /// stream, and the service then drops it.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/ReadAttachment", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public StreamDataPage ReadAttachment(AttachmentToken token, int size) {
            object[] results = this.Invoke("ReadAttachment", new object[] {
                        token,
                        size});
            return ((StreamDataPage)(results[0]));
        }
        
        /// <summary>
        /// tag picks which property of the message is streamed. Several tags of one message can be
        /// open at once.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/OpenMessageStream", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void OpenMessageStream(uint tag, MessageToken token) {
            this.Invoke("OpenMessageStream", new object[] {
                        tag,
                        token});
        }
        
        /// <summary>
        /// The tag and token must be the same ones given to OpenMessageStream, or the service
        /// reports the stream as not found.
        /// </summary>
        [SoapDocumentMethod("http://valvolio.example/webservices/valvolio/ReadMessageStream", RequestNamespace="http://valvolio.example/webservices/valvolio", ResponseNamespace="http://valvolio.example/webservices/valvolio", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public StreamDataPage ReadMessageStream(uint tag, MessageToken token, int size) {
            object[] results = this.Invoke("ReadMessageStream", new object[] {
                        tag,
                        token,
                        size});
            return ((StreamDataPage)(results[0]));
        }
    }
}
