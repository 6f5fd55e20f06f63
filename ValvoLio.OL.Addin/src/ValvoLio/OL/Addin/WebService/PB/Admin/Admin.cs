#region Using Directives

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

#endregion

namespace ValvoLio.OL.Addin.WebService.PB.Admin
{
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [WebServiceBinding(Name = "AdminSoap", Namespace = "http://valvolio.com/webservices/projectbinder")]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public class Admin : SoapHttpClientProtocol
    {
        private SendOrPostCallback GetAdminsOperationCompleted;
        private SendOrPostCallback AddAdminOperationCompleted;
        private SendOrPostCallback RemoveAdminOperationCompleted;
        private SendOrPostCallback GetManagersOperationCompleted;
        private SendOrPostCallback AddManagerOperationCompleted;
        private SendOrPostCallback RemoveManagerOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;

        public Admin()
        {
            this.Url = StringDecoder.Decode("");
            if (this.IsLocalFileSystemWebService(this.Url))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (this.IsLocalFileSystemWebService(base.Url)
                    && !this.useDefaultCredentialsSetExplicitly
                    && !this.IsLocalFileSystemWebService(value))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event GetAdminsCompletedEventHandler GetAdminsCompleted;

        public event AddAdminCompletedEventHandler AddAdminCompleted;

        public event RemoveAdminCompletedEventHandler RemoveAdminCompleted;

        public event GetManagersCompletedEventHandler GetManagersCompleted;

        public event AddManagerCompletedEventHandler AddManagerCompleted;

        public event RemoveManagerCompletedEventHandler RemoveManagerCompleted;

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/GetAdmins", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AdminAccess[] GetAdmins()
        {
            object[] results = this.Invoke(StringDecoder.Decode("RwBlAHQAQQBkAG0AaQBuAHMA"), new object[0]);
            return (AdminAccess[])results[0];
        }

        public IAsyncResult BeginGetAdmins(AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode("RwBlAHQAQQBkAG0AaQBuAHMA"), new object[0], callback, asyncState);
        }

        public AdminAccess[] EndGetAdmins(IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return (AdminAccess[])results[0];
        }

        public void GetAdminsAsync()
        {
            this.GetAdminsAsync(null);
        }

        public void GetAdminsAsync(object userState)
        {
            if (this.GetAdminsOperationCompleted == null)
            {
                this.GetAdminsOperationCompleted = new SendOrPostCallback(this.OnGetAdminsOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode("RwBlAHQAQQBkAG0AaQBuAHMA"), new object[0], this.GetAdminsOperationCompleted, userState);
        }

        private void OnGetAdminsOperationCompleted(object arg)
        {
            if (this.GetAdminsCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetAdminsCompleted(this, new GetAdminsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/AddAdmin", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddAdmin(AdminAccess access)
        {
            this.Invoke(StringDecoder.Decode("QQBkAGQAQQBkAG0AaQBuAA=="), new object[] { access });
        }

        public IAsyncResult BeginAddAdmin(AdminAccess access, AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode("QQBkAGQAQQBkAG0AaQBuAA=="), new object[] { access }, callback, asyncState);
        }

        public void EndAddAdmin(IAsyncResult asyncResult)
        {
            this.EndInvoke(asyncResult);
        }

        public void AddAdminAsync(AdminAccess access)
        {
            this.AddAdminAsync(access, null);
        }

        public void AddAdminAsync(AdminAccess access, object userState)
        {
            if (this.AddAdminOperationCompleted == null)
            {
                this.AddAdminOperationCompleted = new SendOrPostCallback(this.OnAddAdminOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode("QQBkAGQAQQBkAG0AaQBuAA=="), new object[] { access }, this.AddAdminOperationCompleted, userState);
        }

        private void OnAddAdminOperationCompleted(object arg)
        {
            if (this.AddAdminCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.AddAdminCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/RemoveAdmin", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void RemoveAdmin(AdminAccess access)
        {
            this.Invoke(StringDecoder.Decode("UgBlAG0AbwB2AGUAQQBkAG0AaQBuAA=="), new object[] { access });
        }

        public IAsyncResult BeginRemoveAdmin(AdminAccess access, AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode("UgBlAG0AbwB2AGUAQQBkAG0AaQBuAA=="), new object[] { access }, callback, asyncState);
        }

        public void EndRemoveAdmin(IAsyncResult asyncResult)
        {
            this.EndInvoke(asyncResult);
        }

        public void RemoveAdminAsync(AdminAccess access)
        {
            this.RemoveAdminAsync(access, null);
        }

        public void RemoveAdminAsync(AdminAccess access, object userState)
        {
            if (this.RemoveAdminOperationCompleted == null)
            {
                this.RemoveAdminOperationCompleted = new SendOrPostCallback(this.OnRemoveAdminOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode("UgBlAG0AbwB2AGUAQQBkAG0AaQBuAA=="), new object[] { access }, this.RemoveAdminOperationCompleted, userState);
        }

        private void OnRemoveAdminOperationCompleted(object arg)
        {
            if (this.RemoveAdminCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.RemoveAdminCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/GetManagers", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AdminAccess[] GetManagers()
        {
            object[] results = this.Invoke(StringDecoder.Decode(""), new object[0]);
            return (AdminAccess[])results[0];
        }

        public IAsyncResult BeginGetManagers(AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode(""), new object[0], callback, asyncState);
        }

        public AdminAccess[] EndGetManagers(IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return (AdminAccess[])results[0];
        }

        public void GetManagersAsync()
        {
            this.GetManagersAsync(null);
        }

        public void GetManagersAsync(object userState)
        {
            if (this.GetManagersOperationCompleted == null)
            {
                this.GetManagersOperationCompleted = new SendOrPostCallback(this.OnGetManagersOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode(""), new object[0], this.GetManagersOperationCompleted, userState);
        }

        private void OnGetManagersOperationCompleted(object arg)
        {
            if (this.GetManagersCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetManagersCompleted(this, new GetManagersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/AddManager", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddManager(AdminAccess access)
        {
            this.Invoke(StringDecoder.Decode("QQBkAGQATQBhAG4AYQBnAGUAcgA="), new object[] { access });
        }

        public IAsyncResult BeginAddManager(AdminAccess access, AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode("QQBkAGQATQBhAG4AYQBnAGUAcgA="), new object[] { access }, callback, asyncState);
        }

        public void EndAddManager(IAsyncResult asyncResult)
        {
            this.EndInvoke(asyncResult);
        }

        public void AddManagerAsync(AdminAccess access)
        {
            this.AddManagerAsync(access, null);
        }

        public void AddManagerAsync(AdminAccess access, object userState)
        {
            if (this.AddManagerOperationCompleted == null)
            {
                this.AddManagerOperationCompleted = new SendOrPostCallback(this.OnAddManagerOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode("QQBkAGQATQBhAG4AYQBnAGUAcgA="), new object[] { access }, this.AddManagerOperationCompleted, userState);
        }

        private void OnAddManagerOperationCompleted(object arg)
        {
            if (this.AddManagerCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.AddManagerCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://valvolio.com/webservices/projectbinder/RemoveManager", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void RemoveManager(AdminAccess access)
        {
            this.Invoke(StringDecoder.Decode("UgBlAG0AbwB2AGUATQBhAG4AYQBnAGUAcgA="), new object[] { access });
        }

        public IAsyncResult BeginRemoveManager(AdminAccess access, AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke(StringDecoder.Decode("UgBlAG0AbwB2AGUATQBhAG4AYQBnAGUAcgA="), new object[] { access }, callback, asyncState);
        }

        public void EndRemoveManager(IAsyncResult asyncResult)
        {
            this.EndInvoke(asyncResult);
        }

        public void RemoveManagerAsync(AdminAccess access)
        {
            this.RemoveManagerAsync(access, null);
        }

        public void RemoveManagerAsync(AdminAccess access, object userState)
        {
            if (this.RemoveManagerOperationCompleted == null)
            {
                this.RemoveManagerOperationCompleted = new SendOrPostCallback(this.OnRemoveManagerOperationCompleted);
            }
            this.InvokeAsync(StringDecoder.Decode("UgBlAG0AbwB2AGUATQBhAG4AYQBnAGUAcgA="), new object[] { access }, this.RemoveManagerOperationCompleted, userState);
        }

        private void OnRemoveManagerOperationCompleted(object arg)
        {
            if (this.RemoveManagerCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.RemoveManagerCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }
            Uri wsUri = new Uri(url);
            if (wsUri.Port >= 1024
                && string.Compare(wsUri.Host, StringDecoder.Decode(""), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://valvolio.com/webservices/projectbinder")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "2.0.50727.1433")]
    public class AdminAccess
    {
        private string nameField;
        private string legacyExchangeDNField;
        private string mailField;
        private string sIDField;
        private bool userField;

        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        public string LegacyExchangeDN
        {
            get { return this.legacyExchangeDNField; }
            set { this.legacyExchangeDNField = value; }
        }

        public string Mail
        {
            get { return this.mailField; }
            set { this.mailField = value; }
        }

        public string SID
        {
            get { return this.sIDField; }
            set { this.sIDField = value; }
        }

        public bool User
        {
            get { return this.userField; }
            set { this.userField = value; }
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DesignerCategory("code")]
    public class GetAdminsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAdminsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public AdminAccess[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (AdminAccess[])this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class GetManagersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetManagersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public AdminAccess[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (AdminAccess[])this.results[0];
            }
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetAdminsCompletedEventHandler(object sender, GetAdminsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void AddAdminCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveAdminCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetManagersCompletedEventHandler(object sender, GetManagersCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void AddManagerCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveManagerCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
