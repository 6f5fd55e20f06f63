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
}
