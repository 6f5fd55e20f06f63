#region Using Directives

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

#endregion

namespace ValvoLio.OL.Addin.WebService.PB
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class AttachmentSearch : TextSearch
    {
        private string displayNameField;
        private string extensionField;
        private AddressesSearch addressesField;
        private DateSendSearch dateSendField;

        [XmlElement(DataType = "normalizedString")]
        public string DisplayName
        {
            get { return this.displayNameField; }
            set { this.displayNameField = value; }
        }

        [XmlElement(DataType = "normalizedString")]
        public string Extension
        {
            get { return this.extensionField; }
            set { this.extensionField = value; }
        }

        public AddressesSearch Addresses
        {
            get { return this.addressesField; }
            set { this.addressesField = value; }
        }

        public DateSendSearch DateSend
        {
            get { return this.dateSendField; }
            set { this.dateSendField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class AttachmentToken : MessageToken
    {
        private int attachmentIDField;

        public int AttachmentID
        {
            get { return this.attachmentIDField; }
            set { this.attachmentIDField = value; }
        }
    }

    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public class ClearTagsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ClearTagsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class CopyMessagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CopyMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class CreateMainProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CreateMainProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public class CreateProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CreateProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(StreamDataPage))]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    public class DataPage
    {
        private byte[] pageField;
        private Compression compressionField;
        private int encodingField;

        [XmlElement(DataType = "base64Binary")]
        public byte[] Page
        {
            get { return this.pageField; }
            set { this.pageField = value; }
        }

        public Compression Compression
        {
            get { return this.compressionField; }
            set { this.compressionField = value; }
        }

        public int Encoding
        {
            get { return this.encodingField; }
            set { this.encodingField = value; }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [DesignerCategory("code")]
    [XmlInclude(typeof(DateSendSearch))]
    public abstract class DateRangeSearch : Search
    {
        private long dateAfterUTCTicksField;
        private long dateBeforeUTCTicksField;

        public long DateAfterUTCTicks
        {
            get { return this.dateAfterUTCTicksField; }
            set { this.dateAfterUTCTicksField = value; }
        }

        public long DateBeforeUTCTicks
        {
            get { return this.dateBeforeUTCTicksField; }
            set { this.dateBeforeUTCTicksField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    public class DateSendSearch : DateRangeSearch
    {
    }

    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class DeleteMessagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal DeleteMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [DebuggerStepThrough]
    public class ExchangeItemImport : ItemImport
    {
        private byte[] sourceKeyField;
        private byte[] changeKeyField;
        private byte[] mailBoxRecordKeyField;

        [XmlElement(DataType = "base64Binary")]
        public byte[] SourceKey
        {
            get { return this.sourceKeyField; }
            set { this.sourceKeyField = value; }
        }

        [XmlElement(DataType = "base64Binary")]
        public byte[] ChangeKey
        {
            get { return this.changeKeyField; }
            set { this.changeKeyField = value; }
        }

        [XmlElement(DataType = "base64Binary")]
        public byte[] MailBoxRecordKey
        {
            get { return this.mailBoxRecordKeyField; }
            set { this.mailBoxRecordKeyField = value; }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    public class FieldSearch : TextField
    {
    }

    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public class GetAttachments1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAttachments1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetAttachmentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAttachmentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class AddressesSearch : Search
    {
        private AddressSearch toField;
        private AddressSearch fromField;
        private AddressSearch receivedbyField;

        public AddressSearch To
        {
            get { return this.toField; }
            set { this.toField = value; }
        }

        public AddressSearch From
        {
            get { return this.fromField; }
            set { this.fromField = value; }
        }

        public AddressSearch Receivedby
        {
            get { return this.receivedbyField; }
            set { this.receivedbyField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class AddressSearch : TextSearch
    {
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class AddTagsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddTagsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class AddToProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddToProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    public enum Compression
    {
        None,
        GZIP,
        ZIP,
        TAR
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetFavoritesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetFavoritesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetMainProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMainProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetMainProjectsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMainProjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetMessages1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMessages1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetMessagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetProject1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProject1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetProject2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProject2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetProjectsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ImportExchangeItemsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ImportExchangeItemsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(ExchangeItemImport))]
    public abstract class ItemImport
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class MessageSearch : TextSearch
    {
        private string searchBodyTextField;
        private string searchSubjectTextField;
        private AddressesSearch addressesField;
        private DateSendSearch dateSendField;

        [XmlElement(DataType = "normalizedString")]
        public string SearchBodyText
        {
            get { return this.searchBodyTextField; }
            set { this.searchBodyTextField = value; }
        }

        [XmlElement(DataType = "normalizedString")]
        public string SearchSubjectText
        {
            get { return this.searchSubjectTextField; }
            set { this.searchSubjectTextField = value; }
        }

        public AddressesSearch Addresses
        {
            get { return this.addressesField; }
            set { this.addressesField = value; }
        }

        public DateSendSearch DateSend
        {
            get { return this.dateSendField; }
            set { this.dateSendField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(AttachmentToken))]
    public class MessageToken
    {
        private long messageIDField;
        private Guid storeKeyField;

        public long MessageID
        {
            get { return this.messageIDField; }
            set { this.messageIDField = value; }
        }

        public Guid StoreKey
        {
            get { return this.storeKeyField; }
            set { this.storeKeyField = value; }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class MoveMessagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal MoveMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class OpenMessageCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal OpenMessageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ReadAttachmentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ReadAttachmentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public StreamDataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (StreamDataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ReadMessageStreamCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ReadMessageStreamCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public StreamDataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (StreamDataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class RemoveTagsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal RemoveTagsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class RenameProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal RenameProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(TextSearch))]
    [XmlInclude(typeof(AttachmentSearch))]
    [XmlInclude(typeof(MessageSearch))]
    [XmlInclude(typeof(AddressSearch))]
    [XmlInclude(typeof(AddressesSearch))]
    [XmlInclude(typeof(DateRangeSearch))]
    [XmlInclude(typeof(DateSendSearch))]
    public abstract class Search
    {
        private string clientVersionField;

        [XmlElement(DataType = "normalizedString")]
        public string ClientVersion
        {
            get { return this.clientVersionField; }
            set { this.clientVersionField = value; }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchAttachments1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchAttachments1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchAttachmentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchAttachmentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchMainProjectsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchMainProjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchMessages1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchMessages1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchMessagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchProjects1CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchProjects1CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchProjects2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchProjects2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchProjects3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchProjects3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchProjectsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchProjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SetProjectPropertiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetProjectPropertiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataPage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DataPage)this.results[0];
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    public class StreamDataPage : DataPage
    {
        private long lengthField;
        private int readField;

        public long Length
        {
            get { return this.lengthField; }
            set { this.lengthField = value; }
        }

        public int Read
        {
            get { return this.readField; }
            set { this.readField = value; }
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    public enum StringSearch
    {
        Exact,
        StartsWith,
        Contains,
        EndsWith
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(FieldSearch))]
    public abstract class TextField
    {
        private string fieldField;
        private string textField;

        [XmlElement(DataType = "normalizedString")]
        public string Field
        {
            get { return this.fieldField; }
            set { this.fieldField = value; }
        }

        [XmlElement(DataType = "normalizedString")]
        public string Text
        {
            get { return this.textField; }
            set { this.textField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    [DebuggerStepThrough]
    [XmlInclude(typeof(AttachmentSearch))]
    [XmlInclude(typeof(MessageSearch))]
    [XmlInclude(typeof(AddressSearch))]
    public abstract class TextSearch : Search
    {
        private string searchStringField;
        private FieldSearch[] extraFieldsField;

        [XmlElement(DataType = "normalizedString")]
        public string SearchString
        {
            get { return this.searchStringField; }
            set { this.searchStringField = value; }
        }

        public FieldSearch[] ExtraFields
        {
            get { return this.extraFieldsField; }
            set { this.extraFieldsField = value; }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void AddTagsCompletedEventHandler(object sender, AddTagsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void AddToFavoritesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void AddToProjectCompletedEventHandler(object sender, AddToProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void CancelImportCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void ClearCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void ClearTagsCompletedEventHandler(object sender, ClearTagsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void CopyMessagesCompletedEventHandler(object sender, CopyMessagesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void CreateMainProjectCompletedEventHandler(object sender, CreateMainProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void CreateProjectCompletedEventHandler(object sender, CreateProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void DeleteMessagesCompletedEventHandler(object sender, DeleteMessagesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetAttachments1CompletedEventHandler(object sender, GetAttachments1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetAttachmentsCompletedEventHandler(object sender, GetAttachmentsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetFavoritesCompletedEventHandler(object sender, GetFavoritesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetMainProjectCompletedEventHandler(object sender, GetMainProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetMainProjectsCompletedEventHandler(object sender, GetMainProjectsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetMessages1CompletedEventHandler(object sender, GetMessages1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetMessagesCompletedEventHandler(object sender, GetMessagesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetProject1CompletedEventHandler(object sender, GetProject1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetProject2CompletedEventHandler(object sender, GetProject2CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetProjectCompletedEventHandler(object sender, GetProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetProjectsCompletedEventHandler(object sender, GetProjectsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void ImportExchangeItemsCompletedEventHandler(object sender, ImportExchangeItemsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void MoveMessagesCompletedEventHandler(object sender, MoveMessagesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void OpenAttachmentCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void OpenMessageCompletedEventHandler(object sender, OpenMessageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void OpenMessageStreamCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void ReadAttachmentCompletedEventHandler(object sender, ReadAttachmentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void ReadMessageStreamCompletedEventHandler(object sender, ReadMessageStreamCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveFromFavoritesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveProjectCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveTagsCompletedEventHandler(object sender, RemoveTagsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RenameProjectCompletedEventHandler(object sender, RenameProjectCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchAttachments1CompletedEventHandler(object sender, SearchAttachments1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchAttachmentsCompletedEventHandler(object sender, SearchAttachmentsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchMainProjectsCompletedEventHandler(object sender, SearchMainProjectsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchMessages1CompletedEventHandler(object sender, SearchMessages1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchMessagesCompletedEventHandler(object sender, SearchMessagesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchProjects1CompletedEventHandler(object sender, SearchProjects1CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchProjects2CompletedEventHandler(object sender, SearchProjects2CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchProjects3CompletedEventHandler(object sender, SearchProjects3CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SearchProjectsCompletedEventHandler(object sender, SearchProjectsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void SetProjectPropertiesCompletedEventHandler(object sender, SetProjectPropertiesCompletedEventArgs e);
}
