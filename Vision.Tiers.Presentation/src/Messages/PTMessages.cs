/*
 * Pages through message identifiers, rewrites message bodies so embedded attachment references
 * point to an attachment-open address, and lazily loads the MAPI component identifiers stored for
 * messages. PTMessages keeps a 1-based page number, a page size and a total count that is fetched
 * once; subclasses supply GetMessageCount and CurrentPage, and PTExchangeStoreMessages asks
 * BTFolder for one offset window of a store. PTHTMLParser wraps another TextReader: each Read
 * pulls raw characters into an input queue, transforms tags or markers, and hands out the result
 * from an output queue. PTMAPIComponentsCollection loads one table for a set of entry IDs on first
 * use, and PTMAPIMessageComponentCollection reads its parent message's row from it to map parts
 * and property tags to identifiers.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using Aspose.Words;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Common.TNEF;
using Vision.Security;

using Vision.Tiers.Business;
using Vision.Tiers.Base;
using Vision.Tiers.Base.Constants;
using Vision.Tiers.Presentation.Site;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Site.Front;
using Vision.Tiers.Presentation.Release;
using Vision.Tiers.Presentation.Journals;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Sidebar;

#region local helpful classes

namespace Vision.Tiers.Presentation.Messages
{
	/// <summary>
	/// Abstract base class for Paged Messages.
	/// </summary>
	public abstract class PTMessages : IPages
	{
		/// <summary>
		/// Set to true before GetMessageCount runs, so the count is queried at most once per
		/// instance; Reset does not clear it.
		/// </summary>
		private bool            _CountInitialized;
		private ulong           _Count;
		/// <summary>
		/// Page numbers are 1-based; every instance starts on the first page.
		/// </summary>
		private uint            _PageNumber       = 1;
		private uint            _PageSize         = 50;
		private PTFolder        _Parent;
		private StoreSource		_StoreSource = StoreSource.ssNone;
		/// <summary>
		/// Supplies the total number of messages; only the Count getter calls it, and it caches the
		/// result.
		/// </summary>
		internal abstract ulong GetMessageCount();
		
		#region IPaged Members

		/// <summary>
		/// Subclasses return the identifiers for the page selected by PageNumber and PageSize.
		/// </summary>
		public abstract EntryID[] CurrentPage();
		/// <summary>
        /// Gets the Storesource of the current page container.
        /// </summary>
		public StoreSource StoreSource
		{
			get { return _StoreSource; }
		}
		/// <summary>
        /// Gets Type
        /// </summary>
		public PagerType Type
		{
			get { return PagerType.Messages; }
		}

        /// <summary>
        /// Gets Count
        /// </summary>
        public UInt64 Count
		{
			get
			{
				if (!_CountInitialized)
				{
					_CountInitialized = true;
					_Count            = this.GetMessageCount();
				}
				return _Count;
			}
		}
		/// <summary>
		/// Null for store-level pagers, because PTMAPIStoreMessages passes null for the folder.
		/// </summary>
		internal PTFolder Parent
		{
			get
			{
				return _Parent;
			}
		}

		#endregion
		
		internal PTMessages(PTFolder parent, StoreSource storeSource)
		{
			_Parent = parent;
			_StoreSource = storeSource;
		}

		#region IPaged Members

		/// <summary>
		/// Only the page number goes back to 1; the cached count and the page size are kept.
		/// </summary>
		public void Reset()
		{
			_PageNumber = 1;
		}

		public uint PageCount
		{
			get
			{
				// With no messages there are no pages, so the PageNumber setter rejects every
				// value, 1 included.
				if (this.Count == 0)
				{
					return 0;
				}
				// The last partial page counts as a page: 120 messages at 50 per page give 2.4,
				// rounded up to 3; 100 messages give exactly 2.
				double d = (double)this.Count/ (double)this.PageSize;
				return Convert.ToUInt32(Math.Ceiling(d));
			}
		}

		public uint PageNumber
		{
			get
			{
				return _PageNumber;
			}
			set
			{
				// Allowed range is 1..PageCount; reading PageCount may trigger the one-time count
				// query.
				if (value > this.PageCount || value < 1) 
					throw new ArgumentOutOfRangeException();
				_PageNumber = value;
			}
		}

		/// <summary>
		/// Setting a new size leaves the current page number as it is; PageCount is recomputed from
		/// the size on every read.
		/// </summary>
		public uint PageSize
		{
			get
			{
				return _PageSize;
			}
			set
			{
				_PageSize = value;
			}
		}

		/// <summary>
		/// On the last page the number is not advanced, so the same page is returned again instead
		/// of throwing.
		/// </summary>
		public EntryID[] NextPage()
		{
            if (_PageNumber < this.PageCount)
            {
                _PageNumber++;
            }
            
			return this.CurrentPage();
		}

		/// <summary>
		/// On page 1 the number stays at 1 and the first page is returned again.
		/// </summary>
		public EntryID[] PreviuosPage()
		{
            if (_PageNumber > 1)
            {
                _PageNumber--;
            }
			return this.CurrentPage();
		}

		#endregion
	}

    /// <summary>
    /// Abstract base class for Paged Messages.
    /// </summary>
    public abstract class PTMAPIStoreMessages : PTMAPIMessages
    {
        private PTMAPIStore _Parent;
        internal PTMAPIStore ParentStore { get { return _Parent; } }
        /// <summary>
        /// The folder parent is passed as null and the store's own Source becomes the StoreSource
        /// of the pager.
        /// </summary>
        internal PTMAPIStoreMessages(PTMAPIStore parent)
            : base(null, parent.Source)
        {
            _Parent = parent;
        }
    }

    // ------------------
    // -- Store Folder --
    // ------------------

	public class PTExchangeStoreMessages : PTMAPIStoreMessages
	{
		internal PTExchangeStoreMessages(PTExchangeStore parent)
			: base(parent)
		{
		}
		
		#region IPaged Members

		/// <summary>
		/// Builds one page of entry IDs from rows holding Identifier and StoreID columns.
		/// </summary>
		public override EntryID[] CurrentPage()
		{
			ArrayList items = new ArrayList();
			// Zero-based row offset, computed in uint and then widened: page 3 with size 50 gives
			// (3-1)*50 = 100, so rows 100 to 149 are requested.
			ulong start = Convert.ToUInt64((this.PageNumber - 1) * this.PageSize);
			BTFolder btFolder = new BTFolder(true);
			DataTable dataTable = btFolder.GetExchangeMessageIdentifiersOnStore(this.ParentStore.StoreID, start, this.PageSize);
			foreach (DataRow row in dataTable.Rows)
			{
				// Identifier goes through Convert.ToInt64, but StoreID is unboxed with a direct
				// int cast, so that column must hold an Int32.
				MessageEntryID entryID = new MessageEntryID(new ItemPrimaryKey2(System.Convert.ToInt64(row["Identifier"])), new ItemPrimaryKey2((int)row["StoreID"]));
				items.Add(entryID);
			}
			// ToArray with typeof(MessageEntryID) builds a MessageEntryID[], which array
			// covariance lets the method return as EntryID[].
			return (EntryID[])items.ToArray(typeof(MessageEntryID));
		}		

		/// <summary>
		/// The store's total comes back through the out parameter; result starts at 0.
		/// </summary>
		internal override ulong GetMessageCount()
		{
			ulong result = 0;
			BTFolder btFolder = new BTFolder(true);
			btFolder.GetExchangeMessageCountOnStore(this.ParentStore.StoreID, out result);
			return result;
		}
		#endregion
	}

    // -----------------
    // -- HTML Parser --
    // -----------------
    public class PTHTMLParser : TextReader
    {
        /// <summary>
        /// Source of the raw, untransformed body text.
        /// </summary>
        private TextReader _BaseReader;
        /// <summary>
        /// Attachment descriptors searched both for RTF markers and for image src matches.
        /// </summary>
        private PTMAPIAttachmentHTMLMarkerCollection _HTMLMarkers;
        /// <summary>
        /// Selects the transformation: RTF scans text after '&gt;' for markers, HTML rewrites tags
        /// opened by '&lt;', and any other format passes characters through unchanged.
        /// </summary>
        private EDITORFORMAT _OriginalFormat;
        /// <summary>
        /// Transformed characters waiting for Read; filled by the Write overloads.
        /// </summary>
        private Queue<Char> _OutPutBuffer = new Queue<Char>();
        /// <summary>
        /// Raw characters read from the base reader but not yet processed.
        /// </summary>
        private Queue<Char> _InputBuffer = new Queue<Char>();
        /// <summary>
        /// Address prefix placed before the query string in every generated attachment link.
        /// </summary>
        private string _AttachmentOpen = "";
        /// <summary>
        /// Format string whose {0} receives an embedded message's identifier, producing the onClick
        /// script for its image.
        /// </summary>
        private string _MessageOpen = "";
        internal PTHTMLParser(PTMAPIAttachmentHTMLMarkerCollection htmlMarkers, TextReader baseReader, string attachmentOpen, string messageOpen, EDITORFORMAT originalFormat)
            : base()
        {
            _HTMLMarkers = htmlMarkers;
            _BaseReader = baseReader;
            _AttachmentOpen = attachmentOpen;
            _MessageOpen = messageOpen;
            _OriginalFormat = originalFormat;
        }

        /// <summary>
        /// Reads one block of at most 1024 characters, and only when the input queue is empty.
        /// </summary>
        private void FillInputPutBuffer(int bufferSize)
        {
            int numberOfReadedChars = 0;
            char[] tBuffer = new char[1024];
             

            if (_InputBuffer.Count == 0)
            {
                numberOfReadedChars = _BaseReader.Read(tBuffer, 0, tBuffer.Length);
            }
            
            for (int i = 0; i < numberOfReadedChars; i++)
            {
                _InputBuffer.Enqueue(tBuffer[i]);
            }
        }

        /// <summary>
        /// Returns -1 once the base reader is exhausted, the same end signal TextReader.Read uses.
        /// </summary>
        private int GetNextInputChar()
        {
            if (_InputBuffer.Count == 0)
                FillInputPutBuffer(1024);

            if (_InputBuffer.Count > 0)
                return _InputBuffer.Dequeue();

            return -1;
        }

        /// <summary>
        /// Runs after a '&gt;' in RTF-derived text. It gathers every character up to and including
        /// the next '&lt;' (or the end), replaces any attachment marker found in that span, and
        /// writes the span out. The return value counts only the characters taken from input here,
        /// because the caller has already counted the '&gt;'.
        /// </summary>
        private int CheckTextForMarker()
        {
            int charactersEliminated = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append('>');

            int nextChar = -1;
            do
            {
                nextChar = GetNextInputChar();
                if (nextChar > -1)
                {
                    charactersEliminated++;
                    sb.Append((char)nextChar);
                }

            } while (nextChar > -1 && (char)nextChar != '<');
             
            string theTrim = sb.ToString(); 

            foreach (PTAttachmentHTMLMarker htmlMarker in _HTMLMarkers)
            {
                // A span may hold several markers; each replacement sees the text already changed
                // by earlier markers, and Replace swaps every occurrence.
                if (theTrim.IndexOf(htmlMarker.Marker) > -1)
                {
                    string tReplace = "";
                    // OLE attachments become a plain image with Type=2; by-value attachments
                    // become that image wrapped in a Type=1 link; embedded messages become an
                    // image whose onClick opens the message. Any other method replaces the marker
                    // with an empty string.
                    if (htmlMarker.Method == ATTACH.OLE)
                    {
                        tReplace += string.Format("<img STYLE='BORDER:NONE' src={0}{1}?UID={2}&Type={4}{0}/>", "\"", _AttachmentOpen, htmlMarker.ID.ToString(), htmlMarker.DisplayName, 2);
                    }
                    else if (htmlMarker.Method == ATTACH.BYVALUE) //By value menas attachments in our system
                    {
                        tReplace = string.Format("<a href={0}{1}?Type=1&UID={2}{0}>", "\"", _AttachmentOpen, htmlMarker.ID.ToString());
                        tReplace += string.Format("<img STYLE='BORDER:NONE' src={0}{1}?UID={2}&Type={4}{0}/>", "\"", _AttachmentOpen, htmlMarker.ID.ToString(), htmlMarker.DisplayName, 2);
                        tReplace += "</a>";
                    }
                    else if (htmlMarker.Method == ATTACH.EmbeddedMessage)
                    {
                        string openMessageCall = string.Format(_MessageOpen, htmlMarker.GetEmbeddedMessageID().ToString());
                        tReplace = string.Format("<img onClick=\"{5}\" STYLE='BORDER:NONE;cursor:pointer' src={0}{1}?UID={2}&Type={4}{0}/>", "\"", _AttachmentOpen, htmlMarker.ID.ToString(), htmlMarker.DisplayName, 2, openMessageCall);
                    }
                    theTrim = theTrim.Replace(htmlMarker.Marker, tReplace);
                }
            }
            this.Write(theTrim);
            return charactersEliminated;
        }

        /// <summary>
        /// Runs after a '&lt;' in HTML text. It collects the tag through the next '&gt;', joins its
        /// lines with spaces, and rewrites the src of IMG tags; other tags are written out
        /// unchanged. Returns the number of characters consumed after the '&lt;'.
        /// </summary>
        private int CheckHTMLTag()
        {
            int charactersEliminated = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append('<');

            int nextChar = -1;
            do
            {
                nextChar = GetNextInputChar();
                if (nextChar > -1)
                {
                    charactersEliminated++;
                    sb.Append((char)nextChar);
                }

            } while (nextChar > -1 && (char)nextChar != '>');

            //Getting the imageTags
            StringReader strRead = new StringReader(sb.ToString());
             
            string theLine = "";
            while (strRead.Peek() > -1)
            {
                if (theLine != "")
                    theLine += " ";

                theLine += strRead.ReadLine(); 
            }

            // The trailing space makes the match exact: "<IMG " matches, but a tag such as "<IMGX"
            // does not.
            if (theLine.ToUpper().StartsWith("<IMG ")) //We want the Attachment
            {
                StringBuilder sbRet = new StringBuilder();
                // The tag is rebuilt from its space-separated tokens, so the original spacing is
                // replaced by single spaces plus one trailing space.
                string[] theAttribs = theLine.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string theAttrib in theAttribs)
                {
                    string tAtt = theAttrib.ToUpper();

                    // The cid: forms are tested first, because "SRC=\"" would also match them.
                    // cid: values are matched against ContentID, other quoted sources against
                    // ContentLocation.
                    if (tAtt.StartsWith("SRC=\"CID:"))
                        tAtt = GetAttachHref(theAttrib, '"', false);
                    else if (tAtt.StartsWith("SRC='CID:"))
                        tAtt = GetAttachHref(theAttrib, '\'', false);

                    else if (tAtt.StartsWith("SRC=\""))
                        tAtt = GetAttachHref(theAttrib, '"', true);
                    else if (tAtt.StartsWith("SRC='"))
                        tAtt = GetAttachHref(theAttrib, '\'', true);
                    
                    // Tokens that are not rewritten are appended in their upper-cased form, since
                    // tAtt holds the ToUpper copy.
                    sbRet.Append(tAtt + " ");
                }

                this.Write(sbRet.ToString());
            }
            else
                this.Write(sb.ToString());
            return charactersEliminated;
        }
        
        /// <summary>
        /// Processes input until about 1024 input characters are counted or input ends. The count
        /// includes characters consumed by the marker and tag helpers, so one pass can run past
        /// 1024 when a tag crosses that point.
        /// </summary>
        private void FillOutPutBuffer()
        {
            int numberOfReadedChars = 0;
            int nextChar = -1;
            do
            {
                nextChar = GetNextInputChar();
                if (nextChar > -1)
                {
                        char tChar = (char)nextChar; 
                        numberOfReadedChars++;

                        if (tChar == '>' && _OriginalFormat == EDITORFORMAT.emRTF)
                            numberOfReadedChars += CheckTextForMarker();
                        else if (tChar == '<' && _OriginalFormat == EDITORFORMAT.emHTML)
                        {
                            numberOfReadedChars += CheckHTMLTag();
                        }
                        else
                            this.Write(tChar);
                }
            } while (nextChar > -1 && numberOfReadedChars < 1024);
        }

        private void Write(string text)
        {
            foreach (char c in text)
            {
                this.Write(c);
            }
        }

        private void Write(char c)
        {
            _OutPutBuffer.Enqueue(c);
        }

        /// <summary>
        /// When a marker matches, the token becomes
        /// SRC=&lt;quote&gt;prefix?Type=1&amp;UID=id&lt;quote&gt;, reusing the original quote
        /// character. Otherwise the token is returned exactly as given.
        /// </summary>
        private string GetAttachHref(string htmlImageProp, char stringParser, bool contentLocation)
        {
            PTAttachmentHTMLMarker tAttachment = this.GetAttach(htmlImageProp, contentLocation);
            if (tAttachment != null)
                return string.Format("SRC={0}{1}?Type=1&UID={2}{0}", stringParser, _AttachmentOpen, tAttachment.ID.ToString());
            return htmlImageProp;
        }

        /// <summary>
        /// Returns the first marker whose trimmed, upper-cased ContentLocation or ContentID appears
        /// inside the upper-cased token. Empty values never match, so markers without the relevant
        /// value are skipped.
        /// </summary>
        private PTAttachmentHTMLMarker GetAttach(string htmlImageProp, bool contentLocation)
        {
            PTAttachmentHTMLMarker tAttach = null;
            foreach (PTAttachmentHTMLMarker attachmant in _HTMLMarkers)
            {
                string tAtt = htmlImageProp.ToUpper().Trim();
                string tAttachMantVal = contentLocation ? attachmant.ContentLocation : attachmant.ContentID;
                tAttachMantVal = tAttachMantVal.ToUpper().Trim();

                if (!string.IsNullOrEmpty(tAtt) && !string.IsNullOrEmpty(tAttachMantVal) && tAtt.Contains(tAttachMantVal))
                {
                    tAttach = attachmant;
                    break;
                }
            }
            return tAttach;
        }


        /// <summary>
        /// Looks at the base reader, so it shows the next raw character, not the next transformed
        /// one.
        /// </summary>
        public override int Peek()
        {
            return _BaseReader.Peek();
        }


        /// <summary>
        /// Fills the output queue only when it is empty and copies out at most count characters.
        /// The loop stops once the queue is drained, so one call can return fewer than count while
        /// input remains. It returns 0 only after the base reader is exhausted.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            int i = 0;
            do
            {
                if (_OutPutBuffer.Count == 0)
                    FillOutPutBuffer(); 

                for (; _OutPutBuffer.Count > 0 && i < count; ++i, ++index)
                {
                    buffer[index] = _OutPutBuffer.Dequeue();
                }
            } while (_OutPutBuffer.Count > 0 && i < count);
            return i;
        }

        /// <summary>
        /// Reads directly from the base reader, so text read this way is not transformed.
        /// </summary>
        public override int ReadBlock(char[] buffer, int index, int count)
        {
            return _BaseReader.Read(buffer, index, count);
        }

        /// <summary>
        /// Goes through the buffered Read, so a single character comes from the transformed output.
        /// </summary>
        public override int Read()
        {
            char[] buffer = new char[1];
            if (this.Read(buffer, 0, buffer.Length) > 0)
                return buffer[0];
            return -1;
        }

        /// <summary>
        /// Repeats Read in 1024-character chunks until it returns 0.
        /// </summary>
        public override string ReadToEnd()
        {
            StringBuilder sb = new StringBuilder();
            char[] buffer = new char[1024];
            int readCount = 0;
            do
            {
                readCount = Read(buffer, 0, buffer.Length);
                sb.Append(buffer, 0, readCount);
            } while (readCount > 0);

            return sb.ToString();
        }
    }

	#endregion

    #region PTMAPIComponentsCollection

    /// <summary>
    /// Wraps one component row; each identifier property is null when its column is DBNull.
    /// </summary>
    internal class PTMAPIComponents:PTRow
    {
        internal ItemPrimaryKey2 MAPIAttachmentsPart
        { get { return this.GetId("MAPIAttachmentsPart"); } }
        internal ItemPrimaryKey2 MAPIBinariesPart
        { get { return this.GetId("MAPIBinariesPart"); } }
        internal ItemPrimaryKey2 MAPIMessagePart
        { get { return this.GetId("MAPIMessagePart"); } }
        internal ItemPrimaryKey2 MAPINamedPropsPart
        { get { return this.GetId("MAPINamedPropsPart"); } }
        internal ItemPrimaryKey2 MAPINamedIDPart
        { get { return this.GetId("MAPINamedIDPart"); } }
        internal ItemPrimaryKey2 MAPIReceiversPart
        { get { return this.GetId("MAPIReceiversPart"); } }
        internal ItemPrimaryKey2 MAPIRecipientsPart
        { get { return this.GetId("MAPIRecipientsPart"); } }
        internal ItemPrimaryKey2 MAPISendersPart
        { get { return this.GetId("MAPISendersPart"); } }
        
        internal ItemPrimaryKey2 Body
        { get { return this.GetId("Body"); } }
        internal DataType BodyDataType
        { get { return this.GetDataType("BodyDataType"); } }
        internal ItemPrimaryKey2 RTF
        { get { return this.GetId("RTF"); } }
        internal ItemPrimaryKey2 TransportHeader
        { get { return this.GetId("TransportHeader"); } }
        internal DataType TransportHeaderDataType
        { get { return this.GetDataType("TransportHeaderDataType"); } }


        internal PTMAPIComponents(DataRow row) : base(row) { }

        private ItemPrimaryKey2 GetId(string column)
        {
            if (this.Row[column] != global::System.DBNull.Value)
                return new ItemPrimaryKey2(Convert.ToInt64(this.Row[column]));
            return null;
        }

        /// <summary>
        /// A DBNull column yields DataType value 0 instead of null.
        /// </summary>
        private DataType GetDataType(string column)
        {
            if (this.Row[column] != global::System.DBNull.Value)
                return (DataType)Convert.ToInt64(this.Row[column]);
            return (DataType)0;
        }
    }

    /// <summary>
    /// Shares one component table among all messages whose entry IDs it was built with, so their
    /// rows are fetched in one query.
    /// </summary>
    internal class PTMAPIComponentsCollection
    {
        private MessageEntryID[] _EntryIDs;
        private bool _InitializedData = false;

        private System.Data.DataTable _DataTable;

        /// <summary>
        /// Loads the table on first access, then finds the row by the message's Identifier and
        /// StoreID, which form the table's composite primary key.
        /// </summary>
        internal PTMAPIComponents this[PTMessage m]
        {
            get
            {
                this.InitializeData();
                DataRow foundRow = this._DataTable.Rows.Find(new Object[] { m.Row["Identifier"], m.Row["StoreID"] });
                return new PTMAPIComponents(foundRow);
            }
        }

        internal PTMAPIComponentsCollection(MessageEntryID[] entryIDs)
        {
            this._EntryIDs = entryIDs;
        }
 

        /// <summary>
        /// The flag is set under the lock before loading, so concurrent callers load the table only
        /// once.
        /// </summary>
        private void InitializeData()
        {
            lock (this)
            {
                if (!_InitializedData)
                {
                    _InitializedData = true;
                    using (BTMessage btMessage = new BTMessage(true))
                    {
                        // More than one entry ID uses the batch overload; a single ID uses the
                        // single-entry overload.
                        if (this._EntryIDs.Length > 1)
                            this._DataTable = btMessage.GetMAPIMessageComponents(this._EntryIDs);
                        else
                            this._DataTable = btMessage.GetMAPIMessageComponents(this._EntryIDs[0]);
                        // Rows.Find in the indexer relies on this two-column primary key.
                        this._DataTable.PrimaryKey = new DataColumn[] { this._DataTable.Columns["Identifier"], this._DataTable.Columns["StoreID"] };
                    }
                }
            }
        }
    }

    public class PTMAPIMessageComponentCollection
    {
        /// <summary>
        /// Maps MessagePart to identifier; a part gets an entry only when its column is non-null.
        /// </summary>
        private Hashtable _MAPIPartIDS = new Hashtable();
        /// <summary>
        /// Maps PropTag to identifier for Body, TransportHeadersW and RTF, again only when the
        /// column is non-null.
        /// </summary>
        private Hashtable _MessageDataIDS = new Hashtable();
        
        private bool _Initialized = false;

        private PTMAPIMessage _Parent;
        private PTMAPIComponentsCollection _MAPIData;
        private PTMAPIMessagePartsCollection _MessageParts;
        public PTMessagePart[] MessageParts
        {
            get
            {
                this.Initiallize();
                return this._MessageParts.MessageParts;
            }
        }

        /// <summary>
        /// Lists the property tags that have stored data; Hashtable does not define their order.
        /// </summary>
        internal PropTag[] MessageDataList
        {
            get
            {
                this.Initiallize();
                PropTag[] retVal = new PropTag[this._MessageDataIDS.Keys.Count];
                this._MessageDataIDS.Keys.CopyTo(retVal, 0);
                return retVal;
            }
        }

        /// <summary>
        /// Returns null when the part has no identifier or the parts collection has no entry for
        /// it; otherwise it builds a new wrapper on each call.
        /// </summary>
        public PTMAPIMessagePart this[MessagePart type]
        {
            get
            {
                this.Initiallize();
                PTMAPIMessagePart retValue = null;
                if (this._MAPIPartIDS[type] != null)
                {
                    PTMessagePart ptmp = this._MessageParts[(ItemPrimaryKey2)this._MAPIPartIDS[type]];
                    if (ptmp != null)
                        retValue = new PTMAPIMessagePart(this._Parent, type, ptmp.Row);
                    
                }
                return retValue;
            }
        }

        /// <summary>
        /// Starts from the type ToolBox.IdentifyDataType gives for the tag. For Body and
        /// TransportHeadersW, a non-null type column in the message's row takes its place.
        /// </summary>
        internal DataType GetDataType(PropTag tag)
        {
            this.Initiallize();
            PTMAPIComponents comp = this._MAPIData[this._Parent];
            DataType retType = ToolBox.IdentifyDataType(tag);
            string column = "";
            switch (tag)
            {
                case PropTag.Body : column = "BodyDataType" ;break;
                case PropTag.TransportHeadersW: column = "TransportHeaderDataType"; break;
            }
            if (column != "" && comp.Row[column] != DBNull.Value)
                retType = (DataType)Convert.ToInt64(comp.Row[column]); 

            return retType;
        }

        internal PTMAPIMessageComponentCollection(PTMAPIComponentsCollection mapiData, PTMAPIMessage parent)
        {
            this._MAPIData = mapiData;
            this._Parent = parent;
        }

        internal ItemPrimaryKey2 GetIdentifier(MessagePart type)
        {
            this.Initiallize();
            return (ItemPrimaryKey2)this._MAPIPartIDS[type]; 
        }
        internal ItemPrimaryKey2 GetIdentifier(PropTag tag)
        {
            this.Initiallize();
            return (ItemPrimaryKey2)this._MessageDataIDS[tag]; 
        }

        /// <summary>
        /// Reads the parent's row from the shared collection, which loads its own table on first
        /// use. It records identifiers for all eight parts and the three property tags, then builds
        /// the parts collection from the part identifiers found. The lock and flag make this happen
        /// once.
        /// </summary>
        private void Initiallize()
        {
            lock (this)
            {
                if (!_Initialized)
                {
                    _Initialized = true;
                    PTMAPIComponents mapiData = this._MAPIData[this._Parent];
                    this.ParseType(MessagePart.MAPIAttachmentsPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPIBinariesPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPIMessagePart, mapiData.Row);
                    this.ParseType(MessagePart.MAPINamedPropsPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPINamedIDPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPIReceiversPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPIRecipientsPart, mapiData.Row);
                    this.ParseType(MessagePart.MAPISendersPart, mapiData.Row);

                    this.ParseType(PropTag.Body, mapiData.Row);
                    this.ParseType(PropTag.TransportHeadersW, mapiData.Row);
                    this.ParseType(PropTag.RTF, mapiData.Row);
                    // Only parts whose column was non-null reach the parts collection, in
                    // Hashtable order.
                    ItemPrimaryKey2[] itemsToReturn = new ItemPrimaryKey2[this._MAPIPartIDS.Values.Count];
                    this._MAPIPartIDS.Values.CopyTo(itemsToReturn, 0);
                    this._MessageParts = new PTMAPIMessagePartsCollection(itemsToReturn);
                }
            }
        }

        private void ParseType(PropTag tag, DataRow row)
        {
            string tagColumn = TranlateTagToColumnName(tag);
            if (tagColumn != "" && row[tagColumn] != DBNull.Value)
                this._MessageDataIDS[tag] = new ItemPrimaryKey2(Convert.ToInt64(row[tagColumn]));
        }

        /// <summary>
        /// Unmapped tags give "", which ParseType treats as nothing to record.
        /// </summary>
        internal static string TranlateTagToColumnName(PropTag tag)
        {
            string column = "";
            switch (tag)
            {
                case PropTag.Body: column = "Body"; break;
                case PropTag.TransportHeadersW: column = "TransportHeader"; break;
                case PropTag.RTF: column = "Rtf"; break;
            }
            return column;
        }
        internal static string TranlateTypeToColumnName(MessagePart type)
        {
            string column = "";
            switch (type)
            {
                case MessagePart.MAPIAttachmentsPart: column = "MAPIAttachmentsPart"; break;
                case MessagePart.MAPIBinariesPart: column = "MAPIBinariesPart"; break;
                case MessagePart.MAPIMessagePart: column = "MAPIMessagePart"; break;
                case MessagePart.MAPINamedPropsPart: column = "MAPINamedPropsPart"; break;
                case MessagePart.MAPINamedIDPart: column = "MAPINamedIDPart"; break;
                case MessagePart.MAPIReceiversPart: column = "MAPIReceiversPart"; break;
                case MessagePart.MAPIRecipientsPart: column = "MAPIRecipientsPart"; break;
                case MessagePart.MAPISendersPart: column = "MAPISendersPart"; break;

            }
            return column;
        
        }

        /// <summary>
        /// Public and not guarded by the init flag, so calling it again overwrites the stored
        /// identifier for that part.
        /// </summary>
        public void ParseType(MessagePart type, DataRow row)
        {
            string tagColumn = TranlateTypeToColumnName(type);
            if (tagColumn != "" && row[tagColumn] != DBNull.Value)
                this._MAPIPartIDS[type] = new ItemPrimaryKey2(Convert.ToInt64(row[tagColumn]));

        }

        /// <summary>
        /// Returns null when the message's row had no identifier for the requested part.
        /// </summary>
        public PTMessagePart GetRawMessagePart(MessagePart part)
        { 
            this.Initiallize();
            ItemPrimaryKey2 partId = this.GetIdentifier(part);
            if (partId == null)
                return null; 

            return this._MessageParts[partId];
        }
    }
     
    #endregion

}
