/*
 * Indexes one attachment on a worker thread that runs in the COM apartment state passed in. Apply
 * starts the thread at Start. Start first builds the document's fields from the attachment, its
 * parent message and the supplied text fields. It then opens the stored file through an
 * IFilterReader, retrying with configured extension realignments if the filter fails to start. The
 * full text is written when a filter works; otherwise only the metadata is written. The outcome is
 * kept in _Error and _IndexStatus and handed to ThreadWorkerDone handlers from the worker thread.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using Lucene.Net.Analysis; 
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.QueryParsers.Classic;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Content.Indexing.IO;
using Vision.Content.Indexing.Keys;
using Vision.Content.Indexing.Searches;
using Vision.Common.COM;
 
 

namespace Vision.Content.Indexing.IndexTags
{
    /// <summary>
    /// Summary description for FileIndexTagThreaded.
    /// </summary>
    internal class FileIndexTagThreaded : IndexDirectory
    {
        private IAttachment _Attachment;
        private TextField[] _TextFields;
        private Vision.Content.Indexing.IndexTags.IndexDocFieldCollection _IndexDocFields;
        private IMessage _Parent;
        private IConfiguration _Config;
        private FileIndexIndexStatus _IndexStatus;

        private Exception _Error;

        private Thread _Thread;

        private ApartmentState _State = ApartmentState.Unknown;

        /// <summary>
        /// Waits up to 5 ms for the worker to end and reports true if it is still running; Apply
        /// must have run first, since _Thread is only created there.
        /// </summary>
        internal bool Busy
        {
            get {return !_Thread.Join(5);}
        }


        internal delegate  void ThreadWorkerDone_EventHandler(ThreadWorkerEventArgs e);

        private ThreadWorkerDone_EventHandler ThreadWorkerDone_Event; 
        
        /// <summary>
        /// The accessors lock on the instance, so handlers can be attached or removed while the
        /// worker thread may be raising the event.
        /// </summary>
        internal event ThreadWorkerDone_EventHandler ThreadWorkerDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {ThreadWorkerDone_Event += value;}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {ThreadWorkerDone_Event -= value;}
        }


        /// <summary>
        /// Only stores its inputs; no work begins until Apply starts the worker thread, and the
        /// apartment state given here is applied to that thread.
        /// </summary>
        internal FileIndexTagThreaded(ApartmentState state, 
            IAttachment attachment, 
            TextField[] textFields,
            IMessage parent,
            IConfiguration config,
            CompundWriter writer,
            StoreKey storeKey,
            IndexDocFieldCollection indexDocFields) : base(writer, storeKey) 
        {                     
            _State = state;
            _Attachment = attachment;
            _TextFields = textFields;            
            _IndexDocFields = indexDocFields;
            _Parent = parent;
            _Config = config;
        }

        /// <summary>
        /// Runs on the worker thread; whichever path it takes, the finally block reports _Error and
        /// _IndexStatus through ThreadWorkerDone.
        /// </summary>
        private void Start()
        {
            try
            {
                string extension = _Attachment.Extension;                            

                string subject = _Attachment.DisplayName;

                // fi is only a name used to choose the filter by extension and never points at the
                // content: extension "pdf" becomes ".pdf", and with no extension the display name
                // is used, so "report.docx" yields ".docx".
                FileInfo fi = null;
                if (extension != null)
                {
                    try
                    {
                        if (!extension.Trim().StartsWith("."))
                        {
                            extension = "." + extension.Trim();
                        }
                        fi = new FileInfo(extension);
                    }
                    catch
                    {
                        // A name FileInfo rejects, such as one with invalid path characters, falls
                        // back to "Attachment", which carries no extension.
                        fi = new FileInfo("Attachment");
                    }
                }
                else if (subject != null)
                {
                    try
                    {
                        fi = new FileInfo(subject);
                    }
                    catch
                    {
                        fi = new FileInfo("Attachment");
                    }
                }
                else
                {
                    fi = new FileInfo("Attachment");
                }

                if (subject == null)
                    subject = "";

                if (extension == null)
                    extension = "";


                IndexDocFieldCollection coll = _IndexDocFields;

                // Stored lower-case without leading dots, so an extension "PDF", turned into
                // ".PDF" above, is indexed as "pdf"; a missing extension is indexed as an empty
                // value.
                coll.Add(IndexTag.FieldUnStored("extension" , extension.ToLower().TrimStart(".".ToCharArray()) ) );                
                coll.Add(IndexTag.FieldUnStored("subject" , subject.ToLower().Trim() ) );


                // Only keyword and unstored text fields are added, each lower-cased; any other
                // TextField subtype is skipped.
                foreach (TextField field in _TextFields)
                {
                    if (field is TextFieldKeyWord)
                    {                        
                        coll.Add(IndexTag.FieldKeyWord(field.Field , field.Text.ToLower() ) ); 
                    }
                    else if (field is TextFieldUnstored)
                    {
                        coll.Add(IndexTag.FieldUnStored(field.Field , field.Text.ToLower() ) ); 
                    }
                }

                // The journaled field exists only for journaled messages, with the value "1".
                if (_Parent.Journaled)
                {      
                    coll.Add(IndexTag.FieldText("journaled" , "1" ) ); 
                }

                coll.Add(IndexTag.FieldKeyWord("indexversion" , _Attachment.IndexVersion.ToString() ) );


                DateRangeIndexTag dateRangeTag = new DateRangeIndexTag(_Parent.DateSent, _Parent.DateReceived);

                coll.AddRange(dateRangeTag.IndexDocFields);


                Setup setup = new Setup(_Config);


                try
                {                
                    // Joins the root, stripped of trailing backslashes, with the UTF-8 text of
                    // Data: a root "D:\store\" and Data decoding to "a1.bin" give
                    // "D:\store\a1.bin".
                    FileInfo attachFile = new FileInfo(_Attachment.Root.TrimEnd("\\".ToCharArray()) + "\\" + System.Text.Encoding.UTF8.GetString( _Attachment.Data));                                              

                    // IFilterTextReaderTimeOut is read as minutes, so 5 gives a five-minute limit.
                    // The reader is disposed at the end of this block, so IndexFile must consume
                    // it through Apply before then.
                    using(IFilterReader reader = new IFilterReader(attachFile, fi, new TimeSpan(0,setup.IFilterTextReaderTimeOut,0)))
                    {                        

                        // A COM failure keeps its HRESULT as the return code, and any other
                        // exception maps to General_Failure, so a failed start never escapes this
                        // block.
                        IFilterReturnCodes code = IFilterReturnCodes.General_Failure;
                        try
                        {
                            code = reader.Initialize();
                        }
                        catch ( COMException exx)
                        {
                            code = (IFilterReturnCodes) exx.ErrorCode;
                            System.Console.WriteLine( exx.Message );
                        }
                        catch (Exception exx)
                        {
                            code = IFilterReturnCodes.General_Failure;
                            System.Console.WriteLine( exx.Message );
                        }

                                                                                            
                        if (code != IFilterReturnCodes.S_OK )
                        {   
                            // Each realignment entry has the form "from:to"; with "abc:txt", an
                            // attachment named as ".abc" is retried as ".txt". The match is
                            // case-sensitive and only the first matching entry is tried. An
                            // exception from the retry goes to the catch below and yields
                            // metadata-only indexing.
                            string[] aliases = _Config.GetTagValues( ConfigurationTags.FTIFilterExtensionRealignements );
                            foreach (string a in aliases)
                            {
                                string[] data = a.Split(":".ToCharArray());
                                if (data.Length > 1 && data[0] != null && data[1] != null)
                                {
                                    if (fi.Extension.TrimStart(".".ToCharArray()) == data[0].TrimStart(".".ToCharArray()) )
                                    {
                                        //narrowed down to a very accurate match
                                        fi = new FileInfo("." + data[1].TrimStart(".".ToCharArray() ) );
                                        // The alias must be set before Initialize so that the
                                        // retry picks the filter for the new extension.
                                        reader.Alias = fi;
                                        code = reader.Initialize();
                                        break;
                                    }
                                }

                            }
                        }

                        if (code == IFilterReturnCodes.S_OK)
                        {   
                            IndexFile(reader, coll);
                            // Checked after IndexFile, so a timeout replaces whatever status
                            // IndexFile set, even ok.
                            if (reader.TimedOut)
                            {
                                this.SetIndexStatus((int) FileIndexStatusFlag.TimedOut, (int) FileIndexLoadStatus.FilterTimedOut);                                 
                            }
                        }
                        else
                        {
                            // Without a working filter the document is still written with its
                            // metadata fields, and the filter's return code becomes the error
                            // code.
                            IndexFileMetaData(coll , code);
                        }

                    }

                                                             
                }
                catch (System.Threading.ThreadAbortException exx)
                {
                    _Error = exx;
                    SetIndexStatus((int) FileIndexStatusFlag.Error , ToolBox.UIntToint( (uint) FileIndexLoadStatus.ProcessingAborted));
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    // Other failures while opening or reading the file still write the metadata
                    // fields with eNotIndexed, and the exception is kept in _Error.
                    _Error = ex;                    
                    IndexFileMetaData(coll, IFilterReturnCodes.eNotIndexed);
                }
            }
            catch (System.Threading.ThreadAbortException exx)
            {
                // Covers an abort during field building, before the file is opened, and likewise
                // resets it.
                _Error = exx;
                SetIndexStatus((int) FileIndexStatusFlag.Error , ToolBox.UIntToint((uint) FileIndexLoadStatus.ProcessingAborted));
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                // Failures while building the fields leave the document unwritten and report Error
                // with code -1.
                SetIndexStatus((int) FileIndexStatusFlag.Error , -1);
                _Error = ex;
            }
            finally
            {    
                /// skicka event
                if (ThreadWorkerDone_Event != null)
                    ThreadWorkerDone_Event( new ThreadWorkerEventArgs(_Error, _IndexStatus) );
            }            
            

        }

        /// <summary>
        /// Adds the reader as the "text" field and writes the document through the base
        /// Apply(coll); the status becomes ok with code 0, or Error with -1 if writing throws.
        /// </summary>
        private void IndexFile(TextReader reader, IndexDocFieldCollection coll)
        {            
            coll.Add(IndexTag.FieldText("text" , reader ) );        

            try
            {
                this.Apply(coll);
                this.SetIndexStatus((int) FileIndexStatusFlag.ok , 0);
            }
            catch (Exception ex)
            {
                SetIndexStatus((int) FileIndexStatusFlag.Error , -1);
                _Error = ex;
            }
        }

        /// <summary>
        /// Writes the document without a text field and records MetaDataOnlyNoText, passing the
        /// filter code through ToolBox.UIntToint as the error code.
        /// </summary>
        private void IndexFileMetaData(IndexDocFieldCollection coll, IFilterReturnCodes loadStatus)
        {
            try
            {
                this.Apply(coll);
                this.SetIndexStatus((int) FileIndexStatusFlag.MetaDataOnlyNoText , ToolBox.UIntToint((uint) loadStatus));
            }
            catch (Exception ex)
            {
                SetIndexStatus((int) FileIndexStatusFlag.Error , -1);
                _Error = ex;
            }
        }

        /// <summary>
        /// Replaces any earlier status, so the last call on a path decides what ThreadWorkerDone
        /// reports; the entry is keyed by attachment, message and store identifiers.
        /// </summary>
        internal void SetIndexStatus(int status, int errorCode)
        {
            AttachmentEntryID entry = new AttachmentEntryID(_Attachment.Identifier, _Attachment.MessageIdentifier, _Attachment.StoreIdentifier);
            _IndexStatus = new FileIndexIndexStatus(entry, status, errorCode);
        }


        /// <summary>
        /// Carries the outcome to ThreadWorkerDone handlers; Error is null unless a catch in Start
        /// recorded an exception.
        /// </summary>
        internal class ThreadWorkerEventArgs : EventArgs
        {
            private Exception _Error;
            private FileIndexIndexStatus _IndexStatus;

            internal FileIndexIndexStatus IndexStatus
            {
                get {return _IndexStatus;}
            }
        

            internal Exception Error
            {
                get {return _Error;}
            }
        
            internal ThreadWorkerEventArgs(Exception error, FileIndexIndexStatus indexStatus)
            {
                _Error = error;
                _IndexStatus = indexStatus;
            }
        }

     
        #region Implementation of IndexTag

        /// <summary>
        /// Creates a new worker on each call; the apartment state must be set before Thread.Start,
        /// which is why it is applied here.
        /// </summary>
        public override void Apply()
        {
            _Thread = new Thread(new ThreadStart(Start));
            _Thread.SetApartmentState(_State);
            _Thread.Start();              
        }

        /// <summary>
        /// Only the threaded Apply() is offered; this overload always throws.
        /// </summary>
        public override void Apply(TextField[] textFields)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Does nothing before Apply; otherwise it raises ThreadAbortException in the worker, which
        /// Start catches, marks as ProcessingAborted and reports.
        /// </summary>
        internal void Abort()
        {
            if (_Thread != null)
            {
                _Thread.Abort();
            }
        }
        
    }
}
