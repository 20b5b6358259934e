namespace Forest.Licencje.pl.com.insert.ws {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RegistrationVerifierBinding", Namespace="http://insert.com.pl/webservices/RegistrationVerifier")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SubscriptionInfo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProgramReport2))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProgramReport))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ExtensionInfo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProgramInfo))]
    public partial class RegistrationVerifierService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback addProgramInfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProgramReportsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProgramReports2OperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public RegistrationVerifierService() {
            this.Url = global::Forest.Licencje.Properties.Settings.Default.LicencjeForest_pl_com_insert_ws_RegistrationVerifierService;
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
        public event addProgramInfosCompletedEventHandler addProgramInfosCompleted;
        
        /// <remarks/>
        public event getProgramReportsCompletedEventHandler getProgramReportsCompleted;
        
        /// <remarks/>
        public event getProgramReports2CompletedEventHandler getProgramReports2Completed;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://insert.com.pl/webservices/RegistrationVerifier", ResponseNamespace="http://insert.com.pl/webservices/RegistrationVerifier")]
        [return: System.Xml.Serialization.SoapElementAttribute("addProgramInfosReturn")]
        public bool addProgramInfos(string NIP, ProgramInfo[] programInfos) {
            object[] results = this.Invoke("addProgramInfos", new object[] {
                        NIP,
                        programInfos});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void addProgramInfosAsync(string NIP, ProgramInfo[] programInfos) {
            this.addProgramInfosAsync(NIP, programInfos, null);
        }
        
        /// <remarks/>
        public void addProgramInfosAsync(string NIP, ProgramInfo[] programInfos, object userState) {
            if ((this.addProgramInfosOperationCompleted == null)) {
                this.addProgramInfosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddProgramInfosOperationCompleted);
            }
            this.InvokeAsync("addProgramInfos", new object[] {
                        NIP,
                        programInfos}, this.addProgramInfosOperationCompleted, userState);
        }
        
        private void OnaddProgramInfosOperationCompleted(object arg) {
            if ((this.addProgramInfosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addProgramInfosCompleted(this, new addProgramInfosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://insert.com.pl/webservices/RegistrationVerifier", ResponseNamespace="http://insert.com.pl/webservices/RegistrationVerifier")]
        [return: System.Xml.Serialization.SoapElementAttribute("getProgramReportsReturn")]
        public ProgramReport[] getProgramReports(string NIP) {
            object[] results = this.Invoke("getProgramReports", new object[] {
                        NIP});
            return ((ProgramReport[])(results[0]));
        }
        
        /// <remarks/>
        public void getProgramReportsAsync(string NIP) {
            this.getProgramReportsAsync(NIP, null);
        }
        
        /// <remarks/>
        public void getProgramReportsAsync(string NIP, object userState) {
            if ((this.getProgramReportsOperationCompleted == null)) {
                this.getProgramReportsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetProgramReportsOperationCompleted);
            }
            this.InvokeAsync("getProgramReports", new object[] {
                        NIP}, this.getProgramReportsOperationCompleted, userState);
        }
        
        private void OngetProgramReportsOperationCompleted(object arg) {
            if ((this.getProgramReportsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProgramReportsCompleted(this, new getProgramReportsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://insert.com.pl/webservices/RegistrationVerifier", ResponseNamespace="http://insert.com.pl/webservices/RegistrationVerifier")]
        [return: System.Xml.Serialization.SoapElementAttribute("getProgramReports2Return")]
        public ProgramReport2[] getProgramReports2(string NIP) {
            object[] results = this.Invoke("getProgramReports2", new object[] {
                        NIP});
            return ((ProgramReport2[])(results[0]));
        }
        
        /// <remarks/>
        public void getProgramReports2Async(string NIP) {
            this.getProgramReports2Async(NIP, null);
        }
        
        /// <remarks/>
        public void getProgramReports2Async(string NIP, object userState) {
            if ((this.getProgramReports2OperationCompleted == null)) {
                this.getProgramReports2OperationCompleted = new System.Threading.SendOrPostCallback(this.OngetProgramReports2OperationCompleted);
            }
            this.InvokeAsync("getProgramReports2", new object[] {
                        NIP}, this.getProgramReports2OperationCompleted, userState);
        }
        
        private void OngetProgramReports2OperationCompleted(object arg) {
            if ((this.getProgramReports2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProgramReports2Completed(this, new getProgramReports2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ProgramInfo {
        
        private int programIdField;
        
        private string rightsVersionField;
        
        private bool demoField;
        
        private string licenseCodeField;
        
        private string activationCodeField;
        
        private System.DateTime firstLaunchDateField;
        
        private int statusField;
        
        private ExtensionInfo[] extensionInfosField;
        
        private System.DateTime lastModificationDateField;
        
        /// <remarks/>
        public int programId {
            get {
                return this.programIdField;
            }
            set {
                this.programIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string rightsVersion {
            get {
                return this.rightsVersionField;
            }
            set {
                this.rightsVersionField = value;
            }
        }
        
        /// <remarks/>
        public bool demo {
            get {
                return this.demoField;
            }
            set {
                this.demoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string licenseCode {
            get {
                return this.licenseCodeField;
            }
            set {
                this.licenseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string activationCode {
            get {
                return this.activationCodeField;
            }
            set {
                this.activationCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date", IsNullable=true)]
        public System.DateTime firstLaunchDate {
            get {
                return this.firstLaunchDateField;
            }
            set {
                this.firstLaunchDateField = value;
            }
        }
        
        /// <remarks/>
        public int status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public ExtensionInfo[] extensionInfos {
            get {
                return this.extensionInfosField;
            }
            set {
                this.extensionInfosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date", IsNullable=true)]
        public System.DateTime lastModificationDate {
            get {
                return this.lastModificationDateField;
            }
            set {
                this.lastModificationDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ExtensionInfo {
        
        private string codeField;
        
        private bool legalField;
        
        private int unitsField;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public bool legal {
            get {
                return this.legalField;
            }
            set {
                this.legalField = value;
            }
        }
        
        /// <remarks/>
        public int units {
            get {
                return this.unitsField;
            }
            set {
                this.unitsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SubscriptionInfo {
        
        private SubscriptionType typeField;
        
        private System.DateTime expirationDateField;
        
        private bool demoField;
        
        /// <remarks/>
        public SubscriptionType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date")]
        public System.DateTime expirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
        
        /// <remarks/>
        public bool demo {
            get {
                return this.demoField;
            }
            set {
                this.demoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ProgramReport2 {
        
        private int programIdField;
        
        private string licenseCodeField;
        
        private string activationCodeField;
        
        private SubscriptionInfo[] subscriptionInfosField;
        
        private ExtensionInfo[] extensionInfosField;
        
        /// <remarks/>
        public int programId {
            get {
                return this.programIdField;
            }
            set {
                this.programIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string licenseCode {
            get {
                return this.licenseCodeField;
            }
            set {
                this.licenseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string activationCode {
            get {
                return this.activationCodeField;
            }
            set {
                this.activationCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public SubscriptionInfo[] subscriptionInfos {
            get {
                return this.subscriptionInfosField;
            }
            set {
                this.subscriptionInfosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public ExtensionInfo[] extensionInfos {
            get {
                return this.extensionInfosField;
            }
            set {
                this.extensionInfosField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ProgramReport {
        
        private int programIdField;
        
        private System.DateTime subscriptionExpirationDateField;
        
        private System.DateTime techSupportExpirationDateField;
        
        private System.DateTime eSubscriptionExpirationDateField;
        
        private string licenseCodeField;
        
        private string activationCodeField;
        
        private ExtensionInfo[] extensionInfosField;
        
        /// <remarks/>
        public int programId {
            get {
                return this.programIdField;
            }
            set {
                this.programIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date", IsNullable=true)]
        public System.DateTime subscriptionExpirationDate {
            get {
                return this.subscriptionExpirationDateField;
            }
            set {
                this.subscriptionExpirationDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date", IsNullable=true)]
        public System.DateTime techSupportExpirationDate {
            get {
                return this.techSupportExpirationDateField;
            }
            set {
                this.techSupportExpirationDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(DataType="date", IsNullable=true)]
        public System.DateTime eSubscriptionExpirationDate {
            get {
                return this.eSubscriptionExpirationDateField;
            }
            set {
                this.eSubscriptionExpirationDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string licenseCode {
            get {
                return this.licenseCodeField;
            }
            set {
                this.licenseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string activationCode {
            get {
                return this.activationCodeField;
            }
            set {
                this.activationCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public ExtensionInfo[] extensionInfos {
            get {
                return this.extensionInfosField;
            }
            set {
                this.extensionInfosField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class addProgramInfosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal addProgramInfosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class getProgramReportsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal getProgramReportsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ProgramReport[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProgramReport[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class getProgramReports2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal getProgramReports2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ProgramReport2[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProgramReport2[])(this.results[0]));
            }
        }
    }
}
