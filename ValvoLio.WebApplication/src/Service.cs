/*
 * Exposes an ASMX web service through which an authenticated caller searches message and
 * attachment stores, fetches single messages and their versions, and downloads attachment and
 * message-property content in pieces. All per-user values live in ASP.NET session state: the
 * PTSession from login, the last message and attachment searches, and two hashtables of open
 * stream tokens. Searches follow an init-then-page order, where an Init call stores a search
 * object and each Next…Page call pulls the next chunk from it; streams likewise need an Open call
 * before repeated Read calls. Results are serialized into a GZip buffer returned as a byte array
 * inside a page object, and failures are logged and rethrown through ThrowException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Configuration;
using System.Security.Principal;
using System.Security.Policy;
using System.ComponentModel;

using ValvoLio.Web.Serializer;
using ValvoLio.Web.Serializer.Pages;
using ValvoLio.Web.Serializer.Tokens;

using Vision.Common;
using Vision.Common.Caching;
using Vision.Common.Data;
using Vision.Common.Identifiers;
using Vision.Common.Polling;
using Vision.Common.Security;
using Vision.Common.Storage;
using Vision.Common.Storage.IO;
using Vision.Common.FileFormat;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Application;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Searches;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Versioning;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;

namespace ValvoLio.WebApplication
{
	[WebService(Namespace="http://valvolio.example/webservices/valvolio")]
		public class Service : System.Web.Services.WebService
    {
        #region Properties

        /// <summary>
        /// True when the session holds a PTSession that is valid for the current request's
        /// principal; ValidityCheck reads it before and after a login attempt.
        /// </summary>
        private bool Authenticated
        {
            get
            {
                if (UserSession != null)
                {
                    // A system-admin session passes whatever the request's principal. For a
                    // Windows principal the stored session must equal an identifier built from the
                    // current Windows identity, so a session created for one Windows account is
                    // not accepted for a request authenticated as another; any other principal
                    // type accepts whatever session is stored.
                    if (UserSession is PTSystemAdminSession)
                        return true;
                    else if (User is System.Security.Principal.WindowsPrincipal)
                    {
                        PTWindowsIdentifier currentID = new PTWindowsIdentifier((WindowsIdentity)((WindowsPrincipal)User).Identity);
                        return UserSession.Equals(currentID);
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// The `as` cast yields null if the slot holds something other than a PTSession, so callers
        /// see the same null as for an empty slot.
        /// </summary>
        private PTSession UserSession
        {
            get
            {
                if (Session["UserSession"] != null)
                    return Session["UserSession"] as PTSession;
                else
                    return null;
            }
        }

        /// <summary>
        /// Set by the InitMessagesSearch overloads and read on every NextMessageSearchPage call;
        /// null before any search and after a failed init.
        /// </summary>
        private PTMessageSearch LastMessageSearch
        {
            get
            {
                if (Session["LastMessageSearch"] != null)
                    return Session["LastMessageSearch"] as PTMessageSearch;
                else
                    return null;
            }
        }

        /// <summary>
        /// Counterpart of LastMessageSearch for attachment searches, set by the
        /// InitAttachmentSearch overloads.
        /// </summary>
        private PTAttachmentSearch LastAttachmentSearch
        {
            get
            {
                if (Session["LastAttachmentSearch"] != null)
                    return Session["LastAttachmentSearch"] as PTAttachmentSearch;
                else
                    return null;
            }
        }


        /// <summary>
        /// Maps checksums to open AttachmentStreamToken objects between OpenAttachment and
        /// ReadAttachment calls. The getter creates the table on first use, so it never returns
        /// null, and assigning null through the setter makes the next read start a fresh empty
        /// table.
        /// </summary>
        private Hashtable OpenAttachmentStreams
        {
            get
            {
                if (Session["OpenAttachmentStreams"] == null)
                    Session["OpenAttachmentStreams"] = new Hashtable();
                return (Hashtable)(Session["OpenAttachmentStreams"]);
            }
            set { Session["OpenAttachmentStreams"] = value; }
        }

        /// <summary>
        /// Same lazily created table for MessageTagStreamToken objects, keyed by a checksum that
        /// combines the message checksum and the property tag.
        /// </summary>
        private Hashtable OpenMessageStreams
        {
            get
            {
                if (Session["OpenMessageStreams"] == null)
                    Session["OpenMessageStreams"] = new Hashtable();
                return (Hashtable)(Session["OpenMessageStreams"]);
            }
            set { Session["OpenMessageStreams"] = value; }
        }

        #endregion

        #region Construction and Destruction
        public Service()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}

		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
			
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here; open stream tokens live in session
			// state and are released by the Read and Clear methods instead.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion

        #endregion

        #region Methods related to logon, logoff, and authentication validation

        /// <summary>
        /// Logs on with the request's Windows identity when there is one, otherwise through the
        /// parameterless login, and caches the resulting session. Exceptions from the login
        /// propagate to the caller.
        /// </summary>
        private void Logon()
        {
                    
            //Logon to the store.
            PTSession session = null;
            if (User is WindowsPrincipal)
                session = PTSession.Login((WindowsIdentity)((WindowsPrincipal)User).Identity);
            else
                session = PTSession.Login();

            //Set the cached values of the current session on this server.
            EnableSession(session);
        }

        /// <summary>
        /// Replaces the cached session and resets three session tables to new empty ones, so state
        /// from a previous login does not carry over.
        /// </summary>
        private void EnableSession(PTSession s)
        {
            //Cache the user's session for the life of the session.
            Session["UserSession"] = s;
            Session["OpenStores"] = new Hashtable();
            Session["OpenMessages"] = new Hashtable();
            Session["OpenStreams"] = new Hashtable();
        }

		/// <summary>
		/// Abandoning the session drops the cached PTSession, searches and stream tables together;
		/// the next protected call has to log on again through ValidityCheck.
		/// </summary>
		[WebMethod (EnableSession = true)]
		public void Logoff()
		{
            //Just abandon the session on IIS.
            Session.Abandon();
		}
       
        /// <summary>
        /// Gate called at the start of the protected web methods. If the cached session is missing
        /// or belongs to another Windows identity, one fresh logon is attempted; if that still does
        /// not pass, a plain exception stops the call.
        /// </summary>
        private void ValidityCheck()
        {
            if (!Authenticated)
                //Attempt to reauthenticate.
                Logon();

            if (!Authenticated)
                //Still not authenticated so send error.
                throw new Exception("Not Authenticated");
        }

        #endregion

        #region Methods related to searching

        /// <summary>
        /// Checks the license, stores a new search through the byte-id overload of
        /// InitMessagesSearch and returns its first page in one round trip; later pages come from
        /// NextMessageSearchPage. The return after ThrowException is never reached, since that
        /// method always throws, but C# needs it because ThrowException is declared void.
        /// </summary>
        [WebMethod (EnableSession = true)]
        public MessagePage SearchMessages(MessageSearch search, byte[] id, StoreSource storeType, uint pageSize)
        {
            try
            {
                Common.CommonLicenseCheck();
                InitMessagesSearch(search, id, storeType, pageSize);
                return NextMessageSearchPage();
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }

        }

        /// <summary>
        /// Same as the other SearchMessages overload but names the store by an integer id;
        /// MessageName gives it a distinct SOAP operation name, as overloaded web methods need.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="SearchMessages2")]
        public MessagePage SearchMessages(MessageSearch search, int storeID, uint pageSize)
        {
            try
            {
                Common.CommonLicenseCheck();
                InitMessagesSearch(search, storeID, pageSize);
                return NextMessageSearchPage();
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }

        }

        /// <summary>
        /// Validates the login, builds a search over the store named by id and storeType, and saves
        /// it as the session's last message search; the ChunkSize set here is the number of rows
        /// each NextMessageSearchPage call returns.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="InitMessagesSearch1")]
        public void InitMessagesSearch(MessageSearch search, byte[] id, StoreSource storeType, uint pageSize)
        {
            try
            {
                ValidityCheck();

                // This overload passes a fixed 500 to Initialize, while the integer-id overload
                // passes twice the page size.
                PTMessageSearch messageSearch = PTMessageSearch.Initialize(id, storeType, search, UserSession, true, 500);
                messageSearch.ChunkSize = pageSize;

                Session.Add("LastMessageSearch", messageSearch);
            }
            catch (Exception ex)
            {
                // Session.Add replaces an existing entry, so a failed init clears the previous
                // search and NextMessageSearchPage then returns an empty page instead of
                // continuing an older one.
                Session.Add("LastMessageSearch", null);
                ThrowException(ex);
            }
        }

        [WebMethod(EnableSession=true, MessageName="InitMessagesSearch2")]
        public void InitMessagesSearch(MessageSearch search, int storeID, uint pageSize)
        {
            try
            {
                ValidityCheck();

                // The last argument is twice the page size here, for example 100 for a page size
                // of 50.
                PTMessageSearch messageSearch = PTMessageSearch.Initialize(new ItemPrimaryKey2(storeID), search, UserSession, true, pageSize*2);
                messageSearch.ChunkSize =  pageSize;

                Session.Add("LastMessageSearch", messageSearch);
            }
            catch (Exception ex)
            {
                Session.Add("LastMessageSearch", null);
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Attachment counterpart of InitMessagesSearch1, saving the search under
        /// LastAttachmentSearch and passing the same fixed 500 to Initialize.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="InitAttachmentSearch1")]
        public void InitAttachmentSearch(AttachmentSearch search, byte[] id, StoreSource storeType, uint pageSize)
        {
            try
            {
                ValidityCheck();

                PTAttachmentSearch attachmentSearch = PTAttachmentSearch.Initialize(id, storeType, search, UserSession, true, 500);
                attachmentSearch.ChunkSize = pageSize;

                Session.Add("LastAttachmentSearch", attachmentSearch);
            }
            catch (Exception ex)
            {
                // Clears the stored attachment search on failure so later page calls return an
                // empty page.
                Session.Add("LastAttachmentSearch", null);
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Checks the license, stores a new attachment search and returns its first page; further
        /// pages come from NextAttachmentSearchPage.
        /// </summary>
        [WebMethod (EnableSession = true)]
        public AttachmentPage SearchAttachments(AttachmentSearch search, byte[] id, StoreSource storeType, uint pageSize)
        {
            try
            {
                Common.CommonLicenseCheck();
                InitAttachmentSearch(search, id, storeType, pageSize);
                return NextAttachmentSearchPage();
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        [WebMethod(EnableSession = true, MessageName="InitAttachmentSearch2")]
        public void InitAttachmentSearch(AttachmentSearch search, int storeID, uint pageSize)
        {
            try
            {
                ValidityCheck();

                // Passes twice the page size, as InitMessagesSearch2 does.
                PTAttachmentSearch attachmentSearch = PTAttachmentSearch.Initialize(new ItemPrimaryKey2(storeID), search, UserSession, true, pageSize*2);
                attachmentSearch.ChunkSize = pageSize;

                Session.Add("LastAttachmentSearch", attachmentSearch);
            }
            catch (Exception ex)
            {
                Session.Add("LastAttachmentSearch", null);
                ThrowException(ex);
            }
        }
       
        /// <summary>
        /// Integer-store-id variant of SearchAttachments, exposed under its own SOAP operation
        /// name.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="SearchAttachments2")]
        public AttachmentPage SearchAttachments(AttachmentSearch search, int storeID, uint pageSize)
        {
            try
            {
                Common.CommonLicenseCheck();
                InitAttachmentSearch(search, storeID, pageSize);
                return NextAttachmentSearchPage();
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Opens the attachment named by the token and returns, as one compressed page, the
        /// messages that PTAttachments.GetRelatedMessages finds for it in the attachment's own
        /// store. FillAttachmentsRelatedMessagePage builds the page and tags each message with the
        /// attachment's checksum.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="GetReleatedMessages1")]
        public MessagePage GetReleatedMessages(AttachmentToken token)
        {
            try
            {
                ValidityCheck();

                PTSession session = UserSession;

                PTAttachment att = session.OpenAttachment(AttachmentShortTermIdentifier.Construct(token.AttachmentID, token.MessageID, token.StoreKey), true);

                MessagePage data = new MessagePage();

                System.Collections.IEnumerable messages = PTAttachments.GetRelatedMessages(new PTAttachment[] { att }, att.StoreIdentifier, att.StoreOrigin);

                FillAttachmentsRelatedMessagePage(messages, data, att);

                return data;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns a single message as a one-item message page, built through the same
        /// FillMessagePage path as search results, so PageCount ends at 1.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="GetMessageData1")]
        public MessagePage GetMessageData(MessageToken token)
        {
            try
            {
                ValidityCheck();

                PTSession session = UserSession;

                PTMessage message = session.OpenMessage(MessageShortTermIdentifier.Construct(token.MessageID, token.StoreKey), true);

                MessagePage data = new MessagePage();

                FillMessagePage(new PTMessage[] { message }, data);

                return data;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists each version of the token's message together with a token for that version. The
        /// list is sorted ascending by version number through MessageVersionInfo.CompareTo before
        /// being returned as an array.
        /// </summary>
        [WebMethod(EnableSession = true, MessageName="GetMessageVersionedInfo1")]
        public MessageVersionInfo[] GetMessageVersionedInfo(MessageToken token)
        {
            try
            {
                List<MessageVersionInfo> versions = new List<MessageVersionInfo>();
                MessageVersionInfo[] vers = null;

                ValidityCheck();

                PTSession session = UserSession;

                PTMessage message = session.OpenMessage(MessageShortTermIdentifier.Construct(token.MessageID, token.StoreKey), true);

                foreach (PTMessage pto in message.Versions)
                {
                    MessageVersionInfo version = new MessageVersionInfo();
                    version.Token = new MessageToken();
                    // Each version gets its own token built from that version's identifier and
                    // store key, so it can be passed back to GetMessageData or OpenMessage.
                    version.Token.MessageID = Convert.ToInt64(pto.Identifier.Identifier);
                    version.Token.StoreKey = pto.StoreKey;
                    version.Version = pto.Version;

                    versions.Add(version);
                }

                versions.Sort();

                vers = versions.ToArray();

                return vers;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }


        /// <summary>
        /// Returns the next chunk of the session's last message search; each call advances the
        /// search, so repeated calls walk through the results. With no stored search it returns an
        /// empty page with default fields rather than an error.
        /// </summary>
        [WebMethod(EnableSession=true)]
        public MessagePage NextMessageSearchPage()
        {
            try
            {
                MessagePage page = new MessagePage();

                //Bail out if we don't have a valid search.
                if (LastMessageSearch != null)
                {
                    PTRow[] chunk = LastMessageSearch.GetChunk(LastMessageSearch.ChunkSize);

                    FillMessagePage(chunk, page);

                    page.ClientVersion = LastMessageSearch.ClientVersion.ToString();
                    page.StoreOwner = LastMessageSearch.StoreOwner;
                    // TotalCount is the search's full count, while PageCount, set by
                    // FillMessagePage, counts only the rows in this chunk.
                    page.TotalCount = LastMessageSearch.Count;

                    Log(page, LastMessageSearch.Store.LoginDisplayName, LastMessageSearch.Store.LoginAccountName);
                }

                return page;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Serializes the given messages into a GZip-compressed page using the
        /// MessageListDataSet3_2 namespace. Each message element gets an extra
        /// RelatedAttachmentChecksum node holding the attachment's checksum. page.PageCount is the
        /// running index passed to the writer and ends equal to the messages written, so three
        /// related messages on a fresh page leave it at 3.
        /// </summary>
        public void FillAttachmentsRelatedMessagePage(System.Collections.IEnumerable messages, ResultPage page, PTAttachment att)
        {
                    //Now build the compressed message data
                    using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
                    {
                        //First, create the extra nodes.
                        MessageWriter.ExtraNode relatedAttch = new MessageWriter.ExtraNode("RelatedAttachmentChecksum", att.Checksum);
                        MessageWriter.ExtraNodeCollection extraNodes = new MessageWriter.ExtraNodeCollection("message", new MessageWriter.ExtraNode[] {relatedAttch }); 


                        //Then, create the message writer.
                        MessageWriter writer = new MessageWriter(compWriter.BaseStream, new MessageListDataSet3_2().Namespace, new MessageWriter.ExtraNodeCollection[] {extraNodes }); 
                        
                        //Write each message to the page.
                        foreach (PTMessage message in messages)
                        {
                            writer.Add(message, message.FolderPath, false,page.PageCount, "");
                            page.PageCount++;
                        }

                        // End and Finish run before ToByteArray so the bytes are taken only after
                        // all output has been written.
                        writer.End();


                        compWriter.Finish();

                        page.Encoding = 0;
                        page.Compression = compWriter.Compression;
                        page.Page = compWriter.ToByteArray();
                    }
        }

        /// <summary>
        /// Writes each item through MessageWriterStreamed into a GZip buffer and stores the
        /// compressed bytes on the page. The foreach casts every item to PTMAPIMessage, so a row of
        /// another type makes the loop throw an InvalidCastException. PageCount starts from the
        /// page's current value, zero for a new page, and rises by one per message.
        /// </summary>
        public void FillMessagePage(System.Collections.IEnumerable messages, ResultPage page)
        {
            using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
            {
                MessageWriterStreamed writer = new MessageWriterStreamed(compWriter.BaseStream);
                foreach (PTMAPIMessage message in messages)
                {
                    writer.Add(message, message.FolderPath,false, page.PageCount, "");
                    page.PageCount++;
                }

                writer.End();


                compWriter.Finish();

                // Encoding is set to 0, and Compression is copied from the writer so the client
                // knows how to unpack Page.
                page.Encoding = 0;
                page.Compression = compWriter.Compression;
                page.Page = compWriter.ToByteArray();
            }
        }


        /// <summary>
        /// Attachment page format used by NextAttachmentSearchPage3_2: each attachment is written
        /// with its running index, and End is called with "DisplayName" and true.
        /// </summary>
        private void FillAttachmentPage3_2(System.Collections.IEnumerable attachments, ResultPage page)
        {
            //Now build the compressed message data
            using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
            {
                AttachmentWriter3_2 writer = new AttachmentWriter3_2(compWriter.BaseStream);
                foreach (PTAttachment attachment in attachments)
                {
                    writer.Add(attachment, page.PageCount, "");
                    page.PageCount++;
                }

                writer.End("DisplayName", true);


                compWriter.Finish();

                page.Encoding = 0;
                page.Compression = compWriter.Compression;
                page.Page = compWriter.ToByteArray();
            }
        }

        /// <summary>
        /// Attachment page format that writes the attachments and then the messages passed with
        /// them into one compressed document. Only attachments advance PageCount, so it reports the
        /// attachment count even though messages are written too.
        /// </summary>
        private void FillAttachmentPage(System.Collections.IEnumerable attachments, System.Collections.IEnumerable messages, ResultPage page)
        {
            //Now build the compressed message data
            using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
            {
                AttachmentWriter writer = new AttachmentWriter(compWriter.BaseStream);
                foreach (PTAttachment attachment in attachments)
                {
                    writer.Add(attachment, page.PageCount,string.Empty, string.Empty);
                    page.PageCount++;
                }
                foreach (PTMessage message in messages)
                {
                    writer.Add(message, message.FolderPath, false, string.Empty);
                }

                writer.End("DisplayName", true);


                compWriter.Finish();

                page.Encoding = 0;
                page.Compression = compWriter.Compression;
                page.Page = compWriter.ToByteArray();
            }
        }

        /// <summary>
        /// Pulls the next chunk of the stored attachment search and serializes it with
        /// FillAttachmentPage3_2; it expects LastAttachmentSearch to be non-null, which
        /// NextAttachmentSearchPage checks before calling.
        /// </summary>
        private AttachmentPage NextAttachmentSearchPage3_2()
        {
            AttachmentPage page = new AttachmentPage();

            PTRow[] chunk = LastAttachmentSearch.GetChunk(LastAttachmentSearch.ChunkSize);

            FillAttachmentPage3_2(chunk, page);

            page.ClientVersion = LastAttachmentSearch.ClientVersion.ToString();
            page.StoreOwner = LastAttachmentSearch.StoreOwner;
            page.TotalCount = LastAttachmentSearch.Count;

            return page;

        }

        /// <summary>
        /// Pulls the next chunk of the stored attachment search and also loads the message of each
        /// attachment, so FillAttachmentPage can write both. For a chunk of 4 attachments ids2 gets
        /// 4 entries, each pairing an attachment's message identifier with its store identifier.
        /// </summary>
        private AttachmentPage NextAttachmentSearchPagePre3_2()
        {
            AttachmentPage page = new AttachmentPage();

            PTRow[] chunk = LastAttachmentSearch.GetChunk(LastAttachmentSearch.ChunkSize);

            List<ItemPrimaryKey2> ids = new List<ItemPrimaryKey2>();
            MessageEntryID[] ids2 = new MessageEntryID[chunk.Length];

            int index = 0;
            foreach (PTAttachment att in chunk)
            {
                ids.Add(att.AttachmentDataID);
                ids2[index] = new MessageEntryID(att.MessageIdentifier, att.StoreIdentifier);
                index++;
            }

            // The enumerator is built over ids2 with a new value cache and the search store's
            // source, and FillAttachmentPage receives it as the message sequence.
            PTMessageEnumerator messages = new PTMessageEnumerator(ids2, new PTValueCache(), LastAttachmentSearch.Store.Source);

            FillAttachmentPage(chunk, messages, page);

            page.StoreOwner = LastAttachmentSearch.StoreOwner;
            page.TotalCount = LastAttachmentSearch.Count;

            return page;

        }

        /// <summary>
        /// Returns the next page of the session's last attachment search, choosing between
        /// NextAttachmentSearchPagePre3_2 and NextAttachmentSearchPage3_2 by the search's client
        /// version. With no stored search it returns an empty page.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public AttachmentPage NextAttachmentSearchPage()
        {
            try
            {
                AttachmentPage page = new AttachmentPage();

                if (LastAttachmentSearch != null)
                {
                    if (!LastAttachmentSearch.ClientVersion.IsClientPre3_2)
                    {
                        page = NextAttachmentSearchPagePre3_2();
                    }
                    else
                    {
                        page = NextAttachmentSearchPage3_2();
                    }


                    // Overwrites any ClientVersion set by the helpers with the caller version
                    // recorded in the search definition.
                    page.ClientVersion = LastAttachmentSearch.SearchDef.CallerVersion.ToString();

                    Log(page, LastAttachmentSearch.Store.LoginDisplayName, LastAttachmentSearch.Store.LoginAccountName);
                }

                return page;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Writes one line to the search log naming the item count, the kind of page, the store
        /// owner and account, and the current user. A page that is neither AttachmentPage nor
        /// MessagePage gets an empty kind.
        /// </summary>
        private void Log(ResultPage page, string storeOwner, string storeAccountName)
        {
            string data = string.Empty;

            if (page is AttachmentPage)
                data = "attachment(s)";

            if (page is MessagePage)
                data = "messages(s)";

            string message = string.Format("Returning page with {0} {1} from store owned by {2} ({3}) for {4} ({5}) ",page.PageCount, data, storeOwner, storeAccountName, UserSession.DisplayName, UserSession.AccountName);

            SearchEngine.Log(message);
        }
        #endregion

        #region Methods related to streams

        /// <summary>
        /// Returns the full content of one message, written with AddFull in the MessageDataSet
        /// namespace and with no extra nodes, as a single compressed DataPage; unlike search pages
        /// it sets no Encoding or counts.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public DataPage OpenMessage(MessageToken token)
        {
            try
            {
                ValidityCheck();

                PTSession session = UserSession;

                PTMessage message = session.OpenMessage(MessageShortTermIdentifier.Construct(token.MessageID, token.StoreKey), true);

                DataPage page = new DataPage();

                using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
                {
                    MessageWriter writer = new MessageWriter(compWriter.BaseStream, new MessageDataSet().Namespace, new MessageWriter.ExtraNodeCollection[0]);
                    writer.AddFull(message, message.FolderPath, true, 0, "");
                    writer.End();
                    compWriter.Finish();
                    page.Compression = compWriter.Compression;
                    page.Page = compWriter.ToByteArray();
                }
            return page;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Opens a read stream on the attachment named by the token and keeps it in session state
        /// until ReadAttachment reaches its end or ClearAttachmentStreams runs. An earlier stream
        /// stored under the same checksum is disposed first, so a reopen replaces it with a new
        /// stream.
        /// </summary>
        [WebMethod(EnableSession=true)]
        public void OpenAttachment(AttachmentToken token)
        {
            AttachmentStreamToken openItem = null;
            try
            {
                ValidityCheck();

                openItem = (AttachmentStreamToken)(OpenAttachmentStreams[token.Checksum]);
                
                if (openItem != null)
                    openItem.Dispose();

                PTSession session = UserSession;

                PTAttachment attachment = session.OpenAttachment(AttachmentShortTermIdentifier.Construct(token.AttachmentID,
                                                                                            token.MessageID,
                                                                                            token.StoreKey), true);

                openItem = new AttachmentStreamToken(token, attachment.OpenStream());
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }

            // Runs only when no exception occurred, since ThrowException always throws. The new
            // token is stored under its own CheckSum, and ReadAttachment looks it up through
            // token.Checksum.
            if (openItem != null)
                OpenAttachmentStreams[openItem.CheckSum] = openItem;
            else
                throw new Exception("Not found");
        }

        /// <summary>
        /// Returns up to size bytes of the open attachment stream, compressed, per call; the client
        /// calls repeatedly until a page with Read equal to 0 arrives. BufferResponse is false, so
        /// ASP.NET does not buffer the response before sending it.
        /// </summary>
        [WebMethod(EnableSession=true, BufferResponse=false)]
        public StreamDataPage ReadAttachment(AttachmentToken token, int size)
        {
            AttachmentStreamToken openItem = null;
            StreamDataPage page = null;
            try
            {
                ValidityCheck();
                page = new StreamDataPage();
                openItem = (AttachmentStreamToken)(OpenAttachmentStreams[token.Checksum]);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }

            if (openItem != null)
            {
                try
                {
                    page = ProcessStream(openItem, size);

                    // A zero-byte read marks the end: the token is disposed and removed so the
                    // table does not keep it for the rest of the session. The last page with data
                    // still reports a nonzero Read, so one more call is needed to reach this
                    // cleanup.
                    if (page.Read == 0)
                    {
                        openItem.Dispose();
                        OpenAttachmentStreams.Remove(openItem.CheckSum);
                    }
                }
                catch (Exception ex)
                {
                    ThrowException(ex);
                }
            }
            else
            {
                throw new Exception("Not found");
            }
            return page;
        }

        /// <summary>
        /// Opens the streamed message property named by tag and registers it for ReadMessageStream.
        /// The key combines the message checksum and the tag, so several properties of one message
        /// can be open at once, and reopening the same pair disposes the older stream.
        /// </summary>
        [WebMethod(EnableSession=true, BufferResponse=false)]
        public void OpenMessageStream(uint tag, MessageToken token)
        {
            Stream data = null;
            MessageTagStreamToken openItem = null;
            try
            {
                ValidityCheck();
                
                openItem = (MessageTagStreamToken)(OpenMessageStreams[MessageTagStreamToken.ToChecksum(token.Checksum,tag)]);

                if (openItem != null)
                    openItem.Dispose();
                
                PTSession session = UserSession;

                PTMessage message = session.OpenMessage(MessageShortTermIdentifier.Construct(token.MessageID,
                                                                                             token.StoreKey), true);

                data = message.GetStreamedProperty(tag);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }

            // A null stream from GetStreamedProperty with no exception also ends in "Not found".
            if (data != null)
            {
                openItem = new MessageTagStreamToken(token, tag, data);
                OpenMessageStreams[openItem.CheckSum] = openItem;
            }
            else
                throw new Exception("Not found");
        }

        /// <summary>
        /// Reads up to size bytes of a message property opened by OpenMessageStream, following the
        /// same end-of-stream rule as ReadAttachment.
        /// </summary>
        [WebMethod(EnableSession=true, BufferResponse=false)]
        public StreamDataPage ReadMessageStream(uint tag, MessageToken token, int size)
        {
            MessageTagStreamToken openItem = null;
            StreamDataPage page = null;
            try
            {
                ValidityCheck();
                openItem = (MessageTagStreamToken)(OpenMessageStreams[MessageTagStreamToken.ToChecksum(token.Checksum,tag)]);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }

            if (openItem != null)
            {
                try
                {
                    page = ProcessStream(openItem, size);

                    if (page.Read == 0)
                    {
                        openItem.Dispose();
                        OpenMessageStreams.Remove(openItem.CheckSum);
                    }
                }
                catch (Exception ex)
                {
                    ThrowException(ex);
                }

            }
            else
            {
                throw new Exception("Not found");
            }
            
            return page;
        }

        /// <summary>
        /// Copies up to size bytes from the token's stream into a GZip buffer in pieces of at most
        /// 8096 bytes. For size 20000 the loop asks for 8096, 8096 and then 3808 bytes, stopping
        /// once 20000 are read or when a read returns 0. Read reports the uncompressed bytes copied
        /// and Length the whole stream length, so the client can track progress.
        /// </summary>
        private StreamDataPage ProcessStream(StreamToken streamToken, int size)
        {
            StreamDataPage page = new StreamDataPage();

            using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
            {
                int bytesRead = 0;
                int chunkBytesRead = 0;

                do
                {
                    int chunkSize = 8096;

                    // Shrinks the last piece so the total never exceeds size; a negative size
                    // makes this piece negative and the array allocation below throws.
                    if (size-bytesRead < chunkSize)
                        chunkSize = size-bytesRead;

                    byte[] chunk = new byte[chunkSize];

                    chunkBytesRead = streamToken.Read(chunk);

                    bytesRead+=chunkBytesRead;

                    // Only the bytes actually returned are written, since a short read leaves the
                    // rest of the chunk unfilled.
                    compWriter.BaseStream.Write(chunk,0,chunkBytesRead);

                } while (chunkBytesRead>0 && bytesRead<size);


                compWriter.Finish();
                page.Page = compWriter.ToByteArray();
                page.Length = streamToken.BaseStream.Length;
                page.Read = bytesRead;
                page.Compression = compWriter.Compression;
            }
            return page;
        }

        /// <summary>
        /// Disposes each open message-property stream and drops the table; the next access to
        /// OpenMessageStreams starts a new empty one. The lock is taken on this service instance.
        /// </summary>
        [WebMethod(EnableSession=true)]
        public void ClearMessageStreams()
        {
            Hashtable hashTable = null;
            try
            {
                lock (this)
                {
                    hashTable = OpenMessageStreams;
                    foreach (MessageTagStreamToken openItem in hashTable.Values)
                        openItem.Dispose();

                    OpenMessageStreams = null;
                }
            }catch (Exception ex)
            {
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Attachment counterpart of ClearMessageStreams, disposing each open attachment stream and
        /// dropping its table.
        /// </summary>
        [WebMethod(EnableSession=true)]
        public void ClearAttachmentStreams()
        {
            Hashtable hashTable = null;
            try
            {
                lock (this)
                {
                    hashTable = OpenAttachmentStreams;
                    foreach (AttachmentStreamToken openItem in hashTable.Values)
                        openItem.Dispose();
                    
                    OpenAttachmentStreams = null;
                }
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
        }

        #endregion
        
        /// <summary>
        /// Returns the user's stores and externally associated stores as one compressed page, with
        /// TotalCount taken from the serializer's return value. The license check runs before the
        /// try block, so its exceptions reach the caller without passing through ThrowException.
        /// </summary>
        [WebMethod(EnableSession = true)]
		public StorePage StoreList()
		{
            Common.CommonLicenseCheck();
            StorePage page = new StorePage();
			
            try
            {
                ValidityCheck();

                using (GZipCompressedWriter compWriter = new GZipCompressedWriter())
                {
                    page.TotalCount = new Serializer().FillStoreDataList(compWriter.BaseStream, UserSession.Stores, UserSession.ExternalAssociatedStores);
                    compWriter.Finish();

                    
                    // The whole store list is one page.
                    page.PageCount = 1;
                    page.Encoding = 0;
                    page.Compression = compWriter.Compression;
                    
                    page.Page = compWriter.ToByteArray();
                }
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
            return page;		
		}

        /// <summary>
        /// Reports the request principal's name without ValidityCheck or any session lookup.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string WhoAmi()
        {
            return User.Identity.Name;
        }

        /// <summary>
        /// Logs the exception with the calling assembly and the request user's name, then rethrows
        /// the same exception object, so code after a call to this method never runs.
        /// </summary>
        private void ThrowException(Exception ex)
        {
            PTApplication.LogException(System.Reflection.Assembly.GetCallingAssembly(), ex, string.Format("User ID: {0}",this.User.Identity.Name));
            throw ex;
        }

        #region MessageVersionInfo Class

        /// <summary>
        /// One entry of GetMessageVersionedInfo's result: the version number and a token for that
        /// version.
        /// </summary>
        public class MessageVersionInfo : IComparable
        {
            public int Version;
            public MessageToken Token;

            public override string ToString()
            {
                return Version.ToString();
            }

            /// <summary>
            /// Orders by Version ascending for List.Sort; an object of any other type compares as
            /// equal.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is MessageVersionInfo)
                {
                    MessageVersionInfo versionInfo = (MessageVersionInfo)obj;
                    return Version.CompareTo(versionInfo.Version);
                }
                return 0;
            }
        }
        #endregion

       #region MessageDataType Enum

        public enum MessageDataType
        {
            Versions = 1
        }
        #endregion
       
    }
}
