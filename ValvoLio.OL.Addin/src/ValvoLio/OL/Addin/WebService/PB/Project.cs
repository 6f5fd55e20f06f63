namespace ValvoLio.OL.Addin.WebService.PB {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ProjectSoap", Namespace="http://valvolio.com/webservices/projectbinder")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextField))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Search))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemImport))]
    public class Project : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateMainProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMainProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMainProjectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProject1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProject2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddTagsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveTagsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClearTagsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFavoritesOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddToFavoritesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveFromFavoritesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchMainProjectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProjectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProjects1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProjects2OperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProjects3OperationCompleted;
        
        private System.Threading.SendOrPostCallback RenameProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetProjectPropertiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddToProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessages1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAttachmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAttachments1OperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchMessages1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchAttachmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchAttachments1OperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelImportOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportExchangeItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback OpenAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback OpenMessageStreamOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadMessageStreamOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClearOperationCompleted;

        private System.Threading.SendOrPostCallback OpenMessageOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
                
        /// <remarks/>
        public Project() {
            this.Url = "http://archiveserver.example/ProjectBinder/Project.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event CreateMainProjectCompletedEventHandler CreateMainProjectCompleted;
        
        /// <remarks/>
        public event GetMainProjectCompletedEventHandler GetMainProjectCompleted;
        
        /// <remarks/>
        public event GetMainProjectsCompletedEventHandler GetMainProjectsCompleted;
        
        /// <remarks/>
        public event CreateProjectCompletedEventHandler CreateProjectCompleted;
        
        /// <remarks/>
        public event GetProjectCompletedEventHandler GetProjectCompleted;
        
        /// <remarks/>
        public event GetProject1CompletedEventHandler GetProject1Completed;
        
        /// <remarks/>
        public event GetProject2CompletedEventHandler GetProject2Completed;
        
        /// <remarks/>
        public event GetProjectsCompletedEventHandler GetProjectsCompleted;
        
        /// <remarks/>
        public event AddTagsCompletedEventHandler AddTagsCompleted;
        
        /// <remarks/>
        public event RemoveTagsCompletedEventHandler RemoveTagsCompleted;
        
        /// <remarks/>
        public event ClearTagsCompletedEventHandler ClearTagsCompleted;
        
        /// <remarks/>
        public event GetFavoritesCompletedEventHandler GetFavoritesCompleted;
        
        /// <remarks/>
        public event AddToFavoritesCompletedEventHandler AddToFavoritesCompleted;
        
        /// <remarks/>
        public event RemoveFromFavoritesCompletedEventHandler RemoveFromFavoritesCompleted;
        
        /// <remarks/>
        public event SearchMainProjectsCompletedEventHandler SearchMainProjectsCompleted;
        
        /// <remarks/>
        public event SearchProjectsCompletedEventHandler SearchProjectsCompleted;
        
        /// <remarks/>
        public event SearchProjects1CompletedEventHandler SearchProjects1Completed;
        
        /// <remarks/>
        public event SearchProjects2CompletedEventHandler SearchProjects2Completed;
        
        /// <remarks/>
        public event SearchProjects3CompletedEventHandler SearchProjects3Completed;
        
        /// <remarks/>
        public event RenameProjectCompletedEventHandler RenameProjectCompleted;
        
        /// <remarks/>
        public event SetProjectPropertiesCompletedEventHandler SetProjectPropertiesCompleted;
        
        /// <remarks/>
        public event AddToProjectCompletedEventHandler AddToProjectCompleted;
        
        /// <remarks/>
        public event GetMessagesCompletedEventHandler GetMessagesCompleted;
        
        /// <remarks/>
        public event GetMessages1CompletedEventHandler GetMessages1Completed;
        
        /// <remarks/>
        public event GetAttachmentsCompletedEventHandler GetAttachmentsCompleted;
        
        /// <remarks/>
        public event GetAttachments1CompletedEventHandler GetAttachments1Completed;
        
        /// <remarks/>
        public event DeleteMessagesCompletedEventHandler DeleteMessagesCompleted;
        
        /// <remarks/>
        public event MoveMessagesCompletedEventHandler MoveMessagesCompleted;
        
        /// <remarks/>
        public event CopyMessagesCompletedEventHandler CopyMessagesCompleted;
        
        /// <remarks/>
        public event RemoveProjectCompletedEventHandler RemoveProjectCompleted;
        
        /// <remarks/>
        public event SearchMessagesCompletedEventHandler SearchMessagesCompleted;
        
        /// <remarks/>
        public event SearchMessages1CompletedEventHandler SearchMessages1Completed;
        
        /// <remarks/>
        public event SearchAttachmentsCompletedEventHandler SearchAttachmentsCompleted;
        
        /// <remarks/>
        public event SearchAttachments1CompletedEventHandler SearchAttachments1Completed;
        
        /// <remarks/>
        public event CancelImportCompletedEventHandler CancelImportCompleted;
        
        /// <remarks/>
        public event ImportExchangeItemsCompletedEventHandler ImportExchangeItemsCompleted;
        
        /// <remarks/>
        public event OpenAttachmentCompletedEventHandler OpenAttachmentCompleted;
        
        /// <remarks/>
        public event ReadAttachmentCompletedEventHandler ReadAttachmentCompleted;
        
        /// <remarks/>
        public event OpenMessageStreamCompletedEventHandler OpenMessageStreamCompleted;
        
        /// <remarks/>
        public event ReadMessageStreamCompletedEventHandler ReadMessageStreamCompleted;
        
        /// <remarks/>
        public event ClearCompletedEventHandler ClearCompleted;

        /// <remarks/>
        public event OpenMessageCompletedEventHandler OpenMessageCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/CreateMainProject", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage CreateMainProject(string name, string comments, bool addToFavorites) {
            object[] results = this.Invoke("CreateMainProject", new object[] {
                        name,
                        comments,
                        addToFavorites});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCreateMainProject(string name, string comments, bool addToFavorites, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateMainProject", new object[] {
                        name,
                        comments,
                        addToFavorites}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndCreateMainProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void CreateMainProjectAsync(string name, string comments, bool addToFavorites) {
            this.CreateMainProjectAsync(name, comments, addToFavorites, null);
        }
        
        /// <remarks/>
        public void CreateMainProjectAsync(string name, string comments, bool addToFavorites, object userState) {
            if ((this.CreateMainProjectOperationCompleted == null)) {
                this.CreateMainProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateMainProjectOperationCompleted);
            }
            this.InvokeAsync("CreateMainProject", new object[] {
                        name,
                        comments,
                        addToFavorites}, this.CreateMainProjectOperationCompleted, userState);
        }
        
        private void OnCreateMainProjectOperationCompleted(object arg) {
            if ((this.CreateMainProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateMainProjectCompleted(this, new CreateMainProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetMainProject", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage GetMainProject(string name) {
            object[] results = this.Invoke("GetMainProject", new object[] {
                        name});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMainProject(string name, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMainProject", new object[] {
                        name}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetMainProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetMainProjectAsync(string name) {
            this.GetMainProjectAsync(name, null);
        }
        
        /// <remarks/>
        public void GetMainProjectAsync(string name, object userState) {
            if ((this.GetMainProjectOperationCompleted == null)) {
                this.GetMainProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMainProjectOperationCompleted);
            }
            this.InvokeAsync("GetMainProject", new object[] {
                        name}, this.GetMainProjectOperationCompleted, userState);
        }
        
        private void OnGetMainProjectOperationCompleted(object arg) {
            if ((this.GetMainProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMainProjectCompleted(this, new GetMainProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetMainProjects", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage GetMainProjects() {
            object[] results = this.Invoke("GetMainProjects", new object[0]);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMainProjects(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMainProjects", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetMainProjects(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetMainProjectsAsync() {
            this.GetMainProjectsAsync(null);
        }
        
        /// <remarks/>
        public void GetMainProjectsAsync(object userState) {
            if ((this.GetMainProjectsOperationCompleted == null)) {
                this.GetMainProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMainProjectsOperationCompleted);
            }
            this.InvokeAsync("GetMainProjects", new object[0], this.GetMainProjectsOperationCompleted, userState);
        }
        
        private void OnGetMainProjectsOperationCompleted(object arg) {
            if ((this.GetMainProjectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMainProjectsCompleted(this, new GetMainProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/CreateProject", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage CreateProject(string name, string comments, int parentProjectID, bool addToFavorites) {
            object[] results = this.Invoke("CreateProject", new object[] {
                        name,
                        comments,
                        parentProjectID,
                        addToFavorites});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCreateProject(string name, string comments, int parentProjectID, bool addToFavorites, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateProject", new object[] {
                        name,
                        comments,
                        parentProjectID,
                        addToFavorites}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndCreateProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void CreateProjectAsync(string name, string comments, int parentProjectID, bool addToFavorites) {
            this.CreateProjectAsync(name, comments, parentProjectID, addToFavorites, null);
        }
        
        /// <remarks/>
        public void CreateProjectAsync(string name, string comments, int parentProjectID, bool addToFavorites, object userState) {
            if ((this.CreateProjectOperationCompleted == null)) {
                this.CreateProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateProjectOperationCompleted);
            }
            this.InvokeAsync("CreateProject", new object[] {
                        name,
                        comments,
                        parentProjectID,
                        addToFavorites}, this.CreateProjectOperationCompleted, userState);
        }
        
        private void OnCreateProjectOperationCompleted(object arg) {
            if ((this.CreateProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateProjectCompleted(this, new CreateProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetProject1", RequestElementName="GetProject1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetProject1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetProject1Result")]
        public DataPage GetProject(int projectID) {
            object[] results = this.Invoke("GetProject", new object[] {
                        projectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProject(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProject", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectAsync(int projectID) {
            this.GetProjectAsync(projectID, null);
        }
        
        /// <remarks/>
        public void GetProjectAsync(int projectID, object userState) {
            if ((this.GetProjectOperationCompleted == null)) {
                this.GetProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectOperationCompleted);
            }
            this.InvokeAsync("GetProject", new object[] {
                        projectID}, this.GetProjectOperationCompleted, userState);
        }
        
        private void OnGetProjectOperationCompleted(object arg) {
            if ((this.GetProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProjectCompleted(this, new GetProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="GetProject1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetProject2", RequestElementName="GetProject2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetProject2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetProject2Result")]
        public DataPage GetProject(string name, int parentProjectID) {
            object[] results = this.Invoke("GetProject1", new object[] {
                        name,
                        parentProjectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProject1(string name, int parentProjectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProject1", new object[] {
                        name,
                        parentProjectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetProject1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetProject1Async(string name, int parentProjectID) {
            this.GetProject1Async(name, parentProjectID, null);
        }
        
        /// <remarks/>
        public void GetProject1Async(string name, int parentProjectID, object userState) {
            if ((this.GetProject1OperationCompleted == null)) {
                this.GetProject1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProject1OperationCompleted);
            }
            this.InvokeAsync("GetProject1", new object[] {
                        name,
                        parentProjectID}, this.GetProject1OperationCompleted, userState);
        }
        
        private void OnGetProject1OperationCompleted(object arg) {
            if ((this.GetProject1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProject1Completed(this, new GetProject1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="GetProject2")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetProject3", RequestElementName="GetProject3", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetProject3Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetProject3Result")]
        public DataPage GetProject(string path) {
            object[] results = this.Invoke("GetProject2", new object[] {
                        path});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProject2(string path, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProject2", new object[] {
                        path}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetProject2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetProject2Async(string path) {
            this.GetProject2Async(path, null);
        }
        
        /// <remarks/>
        public void GetProject2Async(string path, object userState) {
            if ((this.GetProject2OperationCompleted == null)) {
                this.GetProject2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProject2OperationCompleted);
            }
            this.InvokeAsync("GetProject2", new object[] {
                        path}, this.GetProject2OperationCompleted, userState);
        }
        
        private void OnGetProject2OperationCompleted(object arg) {
            if ((this.GetProject2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProject2Completed(this, new GetProject2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetProjects", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage GetProjects(int parentProjectID) {
            object[] results = this.Invoke("GetProjects", new object[] {
                        parentProjectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProjects(int parentProjectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProjects", new object[] {
                        parentProjectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetProjects(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectsAsync(int parentProjectID) {
            this.GetProjectsAsync(parentProjectID, null);
        }

        /// <remarks/>
        public void GetProjectsAsync(int parentProjectID, object userState) {
            if ((this.GetProjectsOperationCompleted == null)) {
                this.GetProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectsOperationCompleted);
            }
            this.InvokeAsync("GetProjects", new object[] {
                        parentProjectID}, this.GetProjectsOperationCompleted, userState);
        }
        
        private void OnGetProjectsOperationCompleted(object arg) {
            if ((this.GetProjectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProjectsCompleted(this, new GetProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/AddTags", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage AddTags(int projectID, string[] tags, bool clearExisting) {
            object[] results = this.Invoke("AddTags", new object[] {
                        projectID,
                        tags,
                        clearExisting});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddTags(int projectID, string[] tags, bool clearExisting, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddTags", new object[] {
                        projectID,
                        tags,
                        clearExisting}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndAddTags(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void AddTagsAsync(int projectID, string[] tags, bool clearExisting) {
            this.AddTagsAsync(projectID, tags, clearExisting, null);
        }
        
        /// <remarks/>
        public void AddTagsAsync(int projectID, string[] tags, bool clearExisting, object userState) {
            if ((this.AddTagsOperationCompleted == null)) {
                this.AddTagsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddTagsOperationCompleted);
            }
            this.InvokeAsync("AddTags", new object[] {
                        projectID,
                        tags,
                        clearExisting}, this.AddTagsOperationCompleted, userState);
        }
        
        private void OnAddTagsOperationCompleted(object arg) {
            if ((this.AddTagsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddTagsCompleted(this, new AddTagsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/RemoveTags", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage RemoveTags(int projectID, string[] tags) {
            object[] results = this.Invoke("RemoveTags", new object[] {
                        projectID,
                        tags});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRemoveTags(int projectID, string[] tags, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RemoveTags", new object[] {
                        projectID,
                        tags}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndRemoveTags(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void RemoveTagsAsync(int projectID, string[] tags) {
            this.RemoveTagsAsync(projectID, tags, null);
        }
        
        /// <remarks/>
        public void RemoveTagsAsync(int projectID, string[] tags, object userState) {
            if ((this.RemoveTagsOperationCompleted == null)) {
                this.RemoveTagsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveTagsOperationCompleted);
            }
            this.InvokeAsync("RemoveTags", new object[] {
                        projectID,
                        tags}, this.RemoveTagsOperationCompleted, userState);
        }
        
        private void OnRemoveTagsOperationCompleted(object arg) {
            if ((this.RemoveTagsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveTagsCompleted(this, new RemoveTagsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/ClearTags", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage ClearTags(int projectID) {
            object[] results = this.Invoke("ClearTags", new object[] {
                        projectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginClearTags(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ClearTags", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndClearTags(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void ClearTagsAsync(int projectID) {
            this.ClearTagsAsync(projectID, null);
        }
        
        /// <remarks/>
        public void ClearTagsAsync(int projectID, object userState) {
            if ((this.ClearTagsOperationCompleted == null)) {
                this.ClearTagsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClearTagsOperationCompleted);
            }
            this.InvokeAsync("ClearTags", new object[] {
                        projectID}, this.ClearTagsOperationCompleted, userState);
        }
        
        private void OnClearTagsOperationCompleted(object arg) {
            if ((this.ClearTagsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ClearTagsCompleted(this, new ClearTagsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetFavorites", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage GetFavorites() {
            object[] results = this.Invoke("GetFavorites", new object[0]);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetFavorites(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFavorites", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetFavorites(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetFavoritesAsync() {
            this.GetFavoritesAsync(null);
        }
        
        /// <remarks/>
        public void GetFavoritesAsync(object userState) {
            if ((this.GetFavoritesOperationCompleted == null)) {
                this.GetFavoritesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFavoritesOperationCompleted);
            }
            this.InvokeAsync("GetFavorites", new object[0], this.GetFavoritesOperationCompleted, userState);
        }

        private void OnGetFavoritesOperationCompleted(object arg) {
            if ((this.GetFavoritesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFavoritesCompleted(this, new GetFavoritesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/AddToFavorites", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddToFavorites(int projectID) {
            this.Invoke("AddToFavorites", new object[] {
                        projectID});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddToFavorites(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddToFavorites", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndAddToFavorites(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void AddToFavoritesAsync(int projectID) {
            this.AddToFavoritesAsync(projectID, null);
        }
        
        /// <remarks/>
        public void AddToFavoritesAsync(int projectID, object userState) {
            if ((this.AddToFavoritesOperationCompleted == null)) {
                this.AddToFavoritesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddToFavoritesOperationCompleted);
            }
            this.InvokeAsync("AddToFavorites", new object[] {
                        projectID}, this.AddToFavoritesOperationCompleted, userState);
        }
        
        private void OnAddToFavoritesOperationCompleted(object arg) {
            if ((this.AddToFavoritesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddToFavoritesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/RemoveFromFavorites", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveFromFavorites(int projectID) {
            this.Invoke("RemoveFromFavorites", new object[] {
                        projectID});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRemoveFromFavorites(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RemoveFromFavorites", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndRemoveFromFavorites(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void RemoveFromFavoritesAsync(int projectID) {
            this.RemoveFromFavoritesAsync(projectID, null);
        }
        
        /// <remarks/>
        public void RemoveFromFavoritesAsync(int projectID, object userState) {
            if ((this.RemoveFromFavoritesOperationCompleted == null)) {
                this.RemoveFromFavoritesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveFromFavoritesOperationCompleted);
            }
            this.InvokeAsync("RemoveFromFavorites", new object[] {
                        projectID}, this.RemoveFromFavoritesOperationCompleted, userState);
        }
        
        private void OnRemoveFromFavoritesOperationCompleted(object arg) {
            if ((this.RemoveFromFavoritesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveFromFavoritesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchMainProjects", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage SearchMainProjects(string name, StringSearch searchType) {
            object[] results = this.Invoke("SearchMainProjects", new object[] {
                        name,
                        searchType});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchMainProjects(string name, StringSearch searchType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchMainProjects", new object[] {
                        name,
                        searchType}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchMainProjects(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchMainProjectsAsync(string name, StringSearch searchType) {
            this.SearchMainProjectsAsync(name, searchType, null);
        }
        
        /// <remarks/>
        public void SearchMainProjectsAsync(string name, StringSearch searchType, object userState) {
            if ((this.SearchMainProjectsOperationCompleted == null)) {
                this.SearchMainProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchMainProjectsOperationCompleted);
            }
            this.InvokeAsync("SearchMainProjects", new object[] {
                        name,
                        searchType}, this.SearchMainProjectsOperationCompleted, userState);
        }
        
        private void OnSearchMainProjectsOperationCompleted(object arg) {
            if ((this.SearchMainProjectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchMainProjectsCompleted(this, new SearchMainProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchProjects1", RequestElementName="SearchProjects1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchProjects1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchProjects1Result")]
        public DataPage SearchProjects(string name, StringSearch searchType) {
            object[] results = this.Invoke("SearchProjects", new object[] {
                        name,
                        searchType});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchProjects(string name, StringSearch searchType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchProjects", new object[] {
                        name,
                        searchType}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchProjects(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchProjectsAsync(string name, StringSearch searchType) {
            this.SearchProjectsAsync(name, searchType, null);
        }
        
        /// <remarks/>
        public void SearchProjectsAsync(string name, StringSearch searchType, object userState) {
            if ((this.SearchProjectsOperationCompleted == null)) {
                this.SearchProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchProjectsOperationCompleted);
            }
            this.InvokeAsync("SearchProjects", new object[] {
                        name,
                        searchType}, this.SearchProjectsOperationCompleted, userState);
        }
        
        private void OnSearchProjectsOperationCompleted(object arg) {
            if ((this.SearchProjectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchProjectsCompleted(this, new SearchProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="SearchProjects1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchProjects2", RequestElementName="SearchProjects2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchProjects2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchProjects2Result")]
        public DataPage SearchProjects(string name, StringSearch searchType, int parentProjectID) {
            object[] results = this.Invoke("SearchProjects1", new object[] {
                        name,
                        searchType,
                        parentProjectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchProjects1(string name, StringSearch searchType, int parentProjectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchProjects1", new object[] {
                        name,
                        searchType,
                        parentProjectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchProjects1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchProjects1Async(string name, StringSearch searchType, int parentProjectID) {
            this.SearchProjects1Async(name, searchType, parentProjectID, null);
        }
        
        /// <remarks/>
        public void SearchProjects1Async(string name, StringSearch searchType, int parentProjectID, object userState) {
            if ((this.SearchProjects1OperationCompleted == null)) {
                this.SearchProjects1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchProjects1OperationCompleted);
            }
            this.InvokeAsync("SearchProjects1", new object[] {
                        name,
                        searchType,
                        parentProjectID}, this.SearchProjects1OperationCompleted, userState);
        }
        
        private void OnSearchProjects1OperationCompleted(object arg) {
            if ((this.SearchProjects1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchProjects1Completed(this, new SearchProjects1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchProjects3", RequestElementName="SearchProjects3", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchProjects3Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="SearchProjects2")]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchProjects3Result")]
        public DataPage SearchProjects(string[] tags) {
            object[] results = this.Invoke("SearchProjects2", new object[] {
                        tags});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchProjects2(string[] tags, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchProjects2", new object[] {
                        tags}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchProjects2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchProjects2Async(string[] tags) {
            this.SearchProjects2Async(tags, null);
        }
        
        /// <remarks/>
        public void SearchProjects2Async(string[] tags, object userState) {
            if ((this.SearchProjects2OperationCompleted == null)) {
                this.SearchProjects2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchProjects2OperationCompleted);
            }
            this.InvokeAsync("SearchProjects2", new object[] {
                        tags}, this.SearchProjects2OperationCompleted, userState);
        }
        
        private void OnSearchProjects2OperationCompleted(object arg) {
            if ((this.SearchProjects2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchProjects2Completed(this, new SearchProjects2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="SearchProjects3")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchProjects4", RequestElementName="SearchProjects4", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchProjects4Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchProjects4Result")]
        public DataPage SearchProjects(int property, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] val) {
            object[] results = this.Invoke("SearchProjects3", new object[] {
                        property,
                        val});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchProjects3(int property, byte[] val, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchProjects3", new object[] {
                        property,
                        val}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchProjects3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchProjects3Async(int property, byte[] val) {
            this.SearchProjects3Async(property, val, null);
        }
        
        /// <remarks/>
        public void SearchProjects3Async(int property, byte[] val, object userState) {
            if ((this.SearchProjects3OperationCompleted == null)) {
                this.SearchProjects3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchProjects3OperationCompleted);
            }
            this.InvokeAsync("SearchProjects3", new object[] {
                        property,
                        val}, this.SearchProjects3OperationCompleted, userState);
        }
        
        private void OnSearchProjects3OperationCompleted(object arg) {
            if ((this.SearchProjects3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchProjects3Completed(this, new SearchProjects3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/RenameProject", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage RenameProject(int projectID, string name, string comments) {
            object[] results = this.Invoke("RenameProject", new object[] {
                        projectID,
                        name,
                        comments});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRenameProject(int projectID, string name, string comments, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenameProject", new object[] {
                        projectID,
                        name,
                        comments}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndRenameProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void RenameProjectAsync(int projectID, string name, string comments) {
            this.RenameProjectAsync(projectID, name, comments, null);
        }
        
        /// <remarks/>
        public void RenameProjectAsync(int projectID, string name, string comments, object userState) {
            if ((this.RenameProjectOperationCompleted == null)) {
                this.RenameProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRenameProjectOperationCompleted);
            }
            this.InvokeAsync("RenameProject", new object[] {
                        projectID,
                        name,
                        comments}, this.RenameProjectOperationCompleted, userState);
        }
        
        private void OnRenameProjectOperationCompleted(object arg) {
            if ((this.RenameProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RenameProjectCompleted(this, new RenameProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SetProjectProperties", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage SetProjectProperties(int projectID, string projectxsd) {
            object[] results = this.Invoke("SetProjectProperties", new object[] {
                        projectID,
                        projectxsd});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetProjectProperties(int projectID, string projectxsd, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetProjectProperties", new object[] {
                        projectID,
                        projectxsd}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSetProjectProperties(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SetProjectPropertiesAsync(int projectID, string projectxsd) {
            this.SetProjectPropertiesAsync(projectID, projectxsd, null);
        }
        
        /// <remarks/>
        public void SetProjectPropertiesAsync(int projectID, string projectxsd, object userState) {
            if ((this.SetProjectPropertiesOperationCompleted == null)) {
                this.SetProjectPropertiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetProjectPropertiesOperationCompleted);
            }
            this.InvokeAsync("SetProjectProperties", new object[] {
                        projectID,
                        projectxsd}, this.SetProjectPropertiesOperationCompleted, userState);
        }
        
        private void OnSetProjectPropertiesOperationCompleted(object arg) {
            if ((this.SetProjectPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetProjectPropertiesCompleted(this, new SetProjectPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/AddToProject1", RequestElementName="AddToProject1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="AddToProject1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddToProject1Result")]
        public DataPage AddToProject(int projectID, MessageToken[] tokens) {
            object[] results = this.Invoke("AddToProject", new object[] {
                        projectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddToProject(int projectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddToProject", new object[] {
                        projectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndAddToProject(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void AddToProjectAsync(int projectID, MessageToken[] tokens) {
            this.AddToProjectAsync(projectID, tokens, null);
        }
        
        /// <remarks/>
        public void AddToProjectAsync(int projectID, MessageToken[] tokens, object userState) {
            if ((this.AddToProjectOperationCompleted == null)) {
                this.AddToProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddToProjectOperationCompleted);
            }
            this.InvokeAsync("AddToProject", new object[] {
                        projectID,
                        tokens}, this.AddToProjectOperationCompleted, userState);
        }
        
        private void OnAddToProjectOperationCompleted(object arg) {
            if ((this.AddToProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddToProjectCompleted(this, new AddToProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetMessages1", RequestElementName="GetMessages1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetMessages1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetMessages1Result")]
        public DataPage GetMessages(int projectID) {
            object[] results = this.Invoke("GetMessages", new object[] {
                        projectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMessages(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMessages", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetMessagesAsync(int projectID) {
            this.GetMessagesAsync(projectID, null);
        }
        
        /// <remarks/>
        public void GetMessagesAsync(int projectID, object userState) {
            if ((this.GetMessagesOperationCompleted == null)) {
                this.GetMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMessagesOperationCompleted);
            }
            this.InvokeAsync("GetMessages", new object[] {
                        projectID}, this.GetMessagesOperationCompleted, userState);
        }
        
        private void OnGetMessagesOperationCompleted(object arg) {
            if ((this.GetMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMessagesCompleted(this, new GetMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="GetMessages1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetMessages2", RequestElementName="GetMessages2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetMessages2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetMessages2Result")]
        public DataPage GetMessages(int projectID, MessageToken[] tokens) {
            object[] results = this.Invoke("GetMessages1", new object[] {
                        projectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMessages1(int projectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMessages1", new object[] {
                        projectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetMessages1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetMessages1Async(int projectID, MessageToken[] tokens) {
            this.GetMessages1Async(projectID, tokens, null);
        }
        
        /// <remarks/>
        public void GetMessages1Async(int projectID, MessageToken[] tokens, object userState) {
            if ((this.GetMessages1OperationCompleted == null)) {
                this.GetMessages1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMessages1OperationCompleted);
            }
            this.InvokeAsync("GetMessages1", new object[] {
                        projectID,
                        tokens}, this.GetMessages1OperationCompleted, userState);
        }
        
        private void OnGetMessages1OperationCompleted(object arg) {
            if ((this.GetMessages1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMessages1Completed(this, new GetMessages1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetAttachments1", RequestElementName="GetAttachments1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetAttachments1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetAttachments1Result")]
        public DataPage GetAttachments(int projectID) {
            object[] results = this.Invoke("GetAttachments", new object[] {
                        projectID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAttachments(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAttachments", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetAttachments(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetAttachmentsAsync(int projectID) {
            this.GetAttachmentsAsync(projectID, null);
        }
        
        /// <remarks/>
        public void GetAttachmentsAsync(int projectID, object userState) {
            if ((this.GetAttachmentsOperationCompleted == null)) {
                this.GetAttachmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAttachmentsOperationCompleted);
            }
            this.InvokeAsync("GetAttachments", new object[] {
                        projectID}, this.GetAttachmentsOperationCompleted, userState);
        }
        
        private void OnGetAttachmentsOperationCompleted(object arg) {
            if ((this.GetAttachmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAttachmentsCompleted(this, new GetAttachmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="GetAttachments1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/GetAttachments2", RequestElementName="GetAttachments2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="GetAttachments2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetAttachments2Result")]
        public DataPage GetAttachments(int projectID, MessageToken[] tokens) {
            object[] results = this.Invoke("GetAttachments1", new object[] {
                        projectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAttachments1(int projectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAttachments1", new object[] {
                        projectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndGetAttachments1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void GetAttachments1Async(int projectID, MessageToken[] tokens) {
            this.GetAttachments1Async(projectID, tokens, null);
        }
        
        /// <remarks/>
        public void GetAttachments1Async(int projectID, MessageToken[] tokens, object userState) {
            if ((this.GetAttachments1OperationCompleted == null)) {
                this.GetAttachments1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAttachments1OperationCompleted);
            }
            this.InvokeAsync("GetAttachments1", new object[] {
                        projectID,
                        tokens}, this.GetAttachments1OperationCompleted, userState);
        }
        
        private void OnGetAttachments1OperationCompleted(object arg) {
            if ((this.GetAttachments1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAttachments1Completed(this, new GetAttachments1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/DeleteMessages", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage DeleteMessages(int projectID, MessageToken[] tokens) {
            object[] results = this.Invoke("DeleteMessages", new object[] {
                        projectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDeleteMessages(int projectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteMessages", new object[] {
                        projectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndDeleteMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteMessagesAsync(int projectID, MessageToken[] tokens) {
            this.DeleteMessagesAsync(projectID, tokens, null);
        }
        
        /// <remarks/>
        public void DeleteMessagesAsync(int projectID, MessageToken[] tokens, object userState) {
            if ((this.DeleteMessagesOperationCompleted == null)) {
                this.DeleteMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteMessagesOperationCompleted);
            }
            this.InvokeAsync("DeleteMessages", new object[] {
                        projectID,
                        tokens}, this.DeleteMessagesOperationCompleted, userState);
        }
        
        private void OnDeleteMessagesOperationCompleted(object arg) {
            if ((this.DeleteMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteMessagesCompleted(this, new DeleteMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/MoveMessages", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage MoveMessages(int projectID, int destinationProjectID, MessageToken[] tokens) {
            object[] results = this.Invoke("MoveMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginMoveMessages(int projectID, int destinationProjectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MoveMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndMoveMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void MoveMessagesAsync(int projectID, int destinationProjectID, MessageToken[] tokens) {
            this.MoveMessagesAsync(projectID, destinationProjectID, tokens, null);
        }
        
        /// <remarks/>
        public void MoveMessagesAsync(int projectID, int destinationProjectID, MessageToken[] tokens, object userState) {
            if ((this.MoveMessagesOperationCompleted == null)) {
                this.MoveMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMoveMessagesOperationCompleted);
            }
            this.InvokeAsync("MoveMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens}, this.MoveMessagesOperationCompleted, userState);
        }
        
        private void OnMoveMessagesOperationCompleted(object arg) {
            if ((this.MoveMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MoveMessagesCompleted(this, new MoveMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/CopyMessages", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage CopyMessages(int projectID, int destinationProjectID, MessageToken[] tokens) {
            object[] results = this.Invoke("CopyMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCopyMessages(int projectID, int destinationProjectID, MessageToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CopyMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndCopyMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void CopyMessagesAsync(int projectID, int destinationProjectID, MessageToken[] tokens) {
            this.CopyMessagesAsync(projectID, destinationProjectID, tokens, null);
        }
        
        /// <remarks/>
        public void CopyMessagesAsync(int projectID, int destinationProjectID, MessageToken[] tokens, object userState) {
            if ((this.CopyMessagesOperationCompleted == null)) {
                this.CopyMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCopyMessagesOperationCompleted);
            }
            this.InvokeAsync("CopyMessages", new object[] {
                        projectID,
                        destinationProjectID,
                        tokens}, this.CopyMessagesOperationCompleted, userState);
        }
        
        private void OnCopyMessagesOperationCompleted(object arg) {
            if ((this.CopyMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CopyMessagesCompleted(this, new CopyMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/RemoveProject", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveProject(int projectID) {
            this.Invoke("RemoveProject", new object[] {
                        projectID});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRemoveProject(int projectID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RemoveProject", new object[] {
                        projectID}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndRemoveProject(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void RemoveProjectAsync(int projectID) {
            this.RemoveProjectAsync(projectID, null);
        }
        
        /// <remarks/>
        public void RemoveProjectAsync(int projectID, object userState) {
            if ((this.RemoveProjectOperationCompleted == null)) {
                this.RemoveProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveProjectOperationCompleted);
            }
            this.InvokeAsync("RemoveProject", new object[] {
                        projectID}, this.RemoveProjectOperationCompleted, userState);
        }
        
        private void OnRemoveProjectOperationCompleted(object arg) {
            if ((this.RemoveProjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveProjectCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchMessages1", RequestElementName="SearchMessages1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchMessages1Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchMessages1Result")]
        public DataPage SearchMessages(MessageSearch search, int index, int count) {
            object[] results = this.Invoke("SearchMessages", new object[] {
                        search,
                        index,
                        count});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchMessages(MessageSearch search, int index, int count, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchMessages", new object[] {
                        search,
                        index,
                        count}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchMessagesAsync(MessageSearch search, int index, int count) {
            this.SearchMessagesAsync(search, index, count, null);
        }
        
        /// <remarks/>
        public void SearchMessagesAsync(MessageSearch search, int index, int count, object userState) {
            if ((this.SearchMessagesOperationCompleted == null)) {
                this.SearchMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchMessagesOperationCompleted);
            }
            this.InvokeAsync("SearchMessages", new object[] {
                        search,
                        index,
                        count}, this.SearchMessagesOperationCompleted, userState);
        }
        
        private void OnSearchMessagesOperationCompleted(object arg) {
            if ((this.SearchMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchMessagesCompleted(this, new SearchMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchMessages2", RequestElementName="SearchMessages2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchMessages2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="SearchMessages1")]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchMessages2Result")]
        public DataPage SearchMessages(int projectID, MessageSearch search, int index, int count) {
            object[] results = this.Invoke("SearchMessages1", new object[] {
                        projectID,
                        search,
                        index,
                        count});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchMessages1(int projectID, MessageSearch search, int index, int count, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchMessages1", new object[] {
                        projectID,
                        search,
                        index,
                        count}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchMessages1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchMessages1Async(int projectID, MessageSearch search, int index, int count) {
            this.SearchMessages1Async(projectID, search, index, count, null);
        }
        
        /// <remarks/>
        public void SearchMessages1Async(int projectID, MessageSearch search, int index, int count, object userState) {
            if ((this.SearchMessages1OperationCompleted == null)) {
                this.SearchMessages1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchMessages1OperationCompleted);
            }
            this.InvokeAsync("SearchMessages1", new object[] {
                        projectID,
                        search,
                        index,
                        count}, this.SearchMessages1OperationCompleted, userState);
        }
        
        private void OnSearchMessages1OperationCompleted(object arg) {
            if ((this.SearchMessages1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchMessages1Completed(this, new SearchMessages1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchAttachments2", RequestElementName="SearchAttachments2", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseElementName="SearchAttachments2Response", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("SearchAttachments2Result")]
        public DataPage SearchAttachments(int projectID, AttachmentSearch search, int index, int count) {
            object[] results = this.Invoke("SearchAttachments", new object[] {
                        projectID,
                        search,
                        index,
                        count});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchAttachments(int projectID, AttachmentSearch search, int index, int count, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchAttachments", new object[] {
                        projectID,
                        search,
                        index,
                        count}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchAttachments(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchAttachmentsAsync(int projectID, AttachmentSearch search, int index, int count) {
            this.SearchAttachmentsAsync(projectID, search, index, count, null);
        }
        
        /// <remarks/>
        public void SearchAttachmentsAsync(int projectID, AttachmentSearch search, int index, int count, object userState) {
            if ((this.SearchAttachmentsOperationCompleted == null)) {
                this.SearchAttachmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchAttachmentsOperationCompleted);
            }
            this.InvokeAsync("SearchAttachments", new object[] {
                        projectID,
                        search,
                        index,
                        count}, this.SearchAttachmentsOperationCompleted, userState);
        }
        
        private void OnSearchAttachmentsOperationCompleted(object arg) {
            if ((this.SearchAttachmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchAttachmentsCompleted(this, new SearchAttachmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="SearchAttachments1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/SearchAttachments1", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage SearchAttachments(AttachmentSearch search, int index, int count) {
            object[] results = this.Invoke("SearchAttachments1", new object[] {
                        search,
                        index,
                        count});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSearchAttachments1(AttachmentSearch search, int index, int count, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SearchAttachments1", new object[] {
                        search,
                        index,
                        count}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndSearchAttachments1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void SearchAttachments1Async(AttachmentSearch search, int index, int count) {
            this.SearchAttachments1Async(search, index, count, null);
        }
        
        /// <remarks/>
        public void SearchAttachments1Async(AttachmentSearch search, int index, int count, object userState) {
            if ((this.SearchAttachments1OperationCompleted == null)) {
                this.SearchAttachments1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchAttachments1OperationCompleted);
            }
            this.InvokeAsync("SearchAttachments1", new object[] {
                        search,
                        index,
                        count}, this.SearchAttachments1OperationCompleted, userState);
        }
        
        private void OnSearchAttachments1OperationCompleted(object arg) {
            if ((this.SearchAttachments1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchAttachments1Completed(this, new SearchAttachments1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/CancelImport", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CancelImport(int projectID, System.Guid sessionID) {
            this.Invoke("CancelImport", new object[] {
                        projectID,
                        sessionID});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCancelImport(int projectID, System.Guid sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CancelImport", new object[] {
                        projectID,
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndCancelImport(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void CancelImportAsync(int projectID, System.Guid sessionID) {
            this.CancelImportAsync(projectID, sessionID, null);
        }
        
        /// <remarks/>
        public void CancelImportAsync(int projectID, System.Guid sessionID, object userState) {
            if ((this.CancelImportOperationCompleted == null)) {
                this.CancelImportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelImportOperationCompleted);
            }
            this.InvokeAsync("CancelImport", new object[] {
                        projectID,
                        sessionID}, this.CancelImportOperationCompleted, userState);
        }
        
        private void OnCancelImportOperationCompleted(object arg) {
            if ((this.CancelImportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelImportCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/ImportExchangeItems", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage ImportExchangeItems(int projectID, ExchangeItemImport[] items, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] folderSourceKey, string mailBox, System.Guid sessionID) {
            object[] results = this.Invoke("ImportExchangeItems", new object[] {
                        projectID,
                        items,
                        folderSourceKey,
                        mailBox,
                        sessionID});
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginImportExchangeItems(int projectID, ExchangeItemImport[] items, byte[] folderSourceKey, string mailBox, System.Guid sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ImportExchangeItems", new object[] {
                        projectID,
                        items,
                        folderSourceKey,
                        mailBox,
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataPage EndImportExchangeItems(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }
        
        /// <remarks/>
        public void ImportExchangeItemsAsync(int projectID, ExchangeItemImport[] items, byte[] folderSourceKey, string mailBox, System.Guid sessionID) {
            this.ImportExchangeItemsAsync(projectID, items, folderSourceKey, mailBox, sessionID, null);
        }
        
        /// <remarks/>
        public void ImportExchangeItemsAsync(int projectID, ExchangeItemImport[] items, byte[] folderSourceKey, string mailBox, System.Guid sessionID, object userState) {
            if ((this.ImportExchangeItemsOperationCompleted == null)) {
                this.ImportExchangeItemsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportExchangeItemsOperationCompleted);
            }
            this.InvokeAsync("ImportExchangeItems", new object[] {
                        projectID,
                        items,
                        folderSourceKey,
                        mailBox,
                        sessionID}, this.ImportExchangeItemsOperationCompleted, userState);
        }
        
        private void OnImportExchangeItemsOperationCompleted(object arg) {
            if ((this.ImportExchangeItemsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportExchangeItemsCompleted(this, new ImportExchangeItemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/OpenAttachment", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void OpenAttachment(int projectID, AttachmentToken token) {
            this.Invoke("OpenAttachment", new object[] {
                        projectID,
                        token});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginOpenAttachment(int projectID, AttachmentToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OpenAttachment", new object[] {
                        projectID,
                        token}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndOpenAttachment(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void OpenAttachmentAsync(int projectID, AttachmentToken token) {
            this.OpenAttachmentAsync(projectID, token, null);
        }
        
        /// <remarks/>
        public void OpenAttachmentAsync(int projectID, AttachmentToken token, object userState) {
            if ((this.OpenAttachmentOperationCompleted == null)) {
                this.OpenAttachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOpenAttachmentOperationCompleted);
            }
            this.InvokeAsync("OpenAttachment", new object[] {
                        projectID,
                        token}, this.OpenAttachmentOperationCompleted, userState);
        }
        
        private void OnOpenAttachmentOperationCompleted(object arg) {
            if ((this.OpenAttachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OpenAttachmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/ReadAttachment", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StreamDataPage ReadAttachment(int projectID, AttachmentToken token, int size) {
            object[] results = this.Invoke("ReadAttachment", new object[] {
                        projectID,
                        token,
                        size});
            return ((StreamDataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReadAttachment(int projectID, AttachmentToken token, int size, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReadAttachment", new object[] {
                        projectID,
                        token,
                        size}, callback, asyncState);
        }
        
        /// <remarks/>
        public StreamDataPage EndReadAttachment(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((StreamDataPage)(results[0]));
        }
        
        /// <remarks/>
        public void ReadAttachmentAsync(int projectID, AttachmentToken token, int size) {
            this.ReadAttachmentAsync(projectID, token, size, null);
        }
        
        /// <remarks/>
        public void ReadAttachmentAsync(int projectID, AttachmentToken token, int size, object userState) {
            if ((this.ReadAttachmentOperationCompleted == null)) {
                this.ReadAttachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadAttachmentOperationCompleted);
            }
            this.InvokeAsync("ReadAttachment", new object[] {
                        projectID,
                        token,
                        size}, this.ReadAttachmentOperationCompleted, userState);
        }
        
        private void OnReadAttachmentOperationCompleted(object arg) {
            if ((this.ReadAttachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadAttachmentCompleted(this, new ReadAttachmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/OpenMessageStream", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void OpenMessageStream(int projectID, uint tag, MessageToken token) {
            this.Invoke("OpenMessageStream", new object[] {
                        projectID,
                        tag,
                        token});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginOpenMessageStream(int projectID, uint tag, MessageToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OpenMessageStream", new object[] {
                        projectID,
                        tag,
                        token}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndOpenMessageStream(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void OpenMessageStreamAsync(int projectID, uint tag, MessageToken token) {
            this.OpenMessageStreamAsync(projectID, tag, token, null);
        }
        
        /// <remarks/>
        public void OpenMessageStreamAsync(int projectID, uint tag, MessageToken token, object userState) {
            if ((this.OpenMessageStreamOperationCompleted == null)) {
                this.OpenMessageStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOpenMessageStreamOperationCompleted);
            }
            this.InvokeAsync("OpenMessageStream", new object[] {
                        projectID,
                        tag,
                        token}, this.OpenMessageStreamOperationCompleted, userState);
        }
        
        private void OnOpenMessageStreamOperationCompleted(object arg) {
            if ((this.OpenMessageStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OpenMessageStreamCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/ReadMessageStream", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StreamDataPage ReadMessageStream(int projectID, uint tag, MessageToken token, int size) {
            object[] results = this.Invoke("ReadMessageStream", new object[] {
                        projectID,
                        tag,
                        token,
                        size});
            return ((StreamDataPage)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReadMessageStream(int projectID, uint tag, MessageToken token, int size, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReadMessageStream", new object[] {
                        projectID,
                        tag,
                        token,
                        size}, callback, asyncState);
        }
        
        /// <remarks/>
        public StreamDataPage EndReadMessageStream(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((StreamDataPage)(results[0]));
        }
        
        /// <remarks/>
        public void ReadMessageStreamAsync(int projectID, uint tag, MessageToken token, int size) {
            this.ReadMessageStreamAsync(projectID, tag, token, size, null);
        }
        
        /// <remarks/>
        public void ReadMessageStreamAsync(int projectID, uint tag, MessageToken token, int size, object userState) {
            if ((this.ReadMessageStreamOperationCompleted == null)) {
                this.ReadMessageStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadMessageStreamOperationCompleted);
            }
            this.InvokeAsync("ReadMessageStream", new object[] {
                        projectID,
                        tag,
                        token,
                        size}, this.ReadMessageStreamOperationCompleted, userState);
        }
        
        private void OnReadMessageStreamOperationCompleted(object arg) {
            if ((this.ReadMessageStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadMessageStreamCompleted(this, new ReadMessageStreamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/Clear", RequestNamespace="http://valvolio.com/webservices/projectbinder", ResponseNamespace="http://valvolio.com/webservices/projectbinder", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Clear() {
            this.Invoke("Clear", new object[0]);
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginClear(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Clear", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public void EndClear(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void ClearAsync() {
            this.ClearAsync(null);
        }
        
        /// <remarks/>
        public void ClearAsync(object userState) {
            if ((this.ClearOperationCompleted == null)) {
                this.ClearOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClearOperationCompleted);
            }
            this.InvokeAsync("Clear", new object[0], this.ClearOperationCompleted, userState);
        }
        
        private void OnClearOperationCompleted(object arg) {
            if ((this.ClearCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ClearCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://valvolio.com/webservices/projectbinder/OpenMessage", RequestNamespace = "http://valvolio.com/webservices/projectbinder", ResponseNamespace = "http://valvolio.com/webservices/projectbinder", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataPage OpenMessage(int projectID, MessageToken token) {
            object[] results = this.Invoke("OpenMessage", new object[] {
                        projectID,
                        token});
            return ((DataPage)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginOpenMessage(int projectID, MessageToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OpenMessage", new object[] {
                        projectID,
                        token}, callback, asyncState);
        }

        /// <remarks/>
        public DataPage EndOpenMessage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataPage)(results[0]));
        }

        /// <remarks/>
        public void OpenMessageAsync(int projectID, MessageToken token) {
            this.OpenMessageAsync(projectID, token, null);
        }

        /// <remarks/>
        public void OpenMessageAsync(int projectID, MessageToken token, object userState) {
            if ((this.OpenMessageOperationCompleted == null)) {
                this.OpenMessageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOpenMessageOperationCompleted);
            }
            this.InvokeAsync("OpenMessage", new object[] {
                        projectID,
                        token}, this.OpenMessageOperationCompleted, userState);
        }

        private void OnOpenMessageOperationCompleted(object arg) {
            if ((this.OpenMessageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OpenMessageCompleted(this, new OpenMessageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
