namespace Forest.Licencje
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class UprawnieniaUzytkownika
    {

        private UprawnienieDaneUzytkownika grantedByField;

        private UprawnienieUzytkownika[] permissionField;

		private int versionField = 1;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("granted-by", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UprawnienieDaneUzytkownika grantedBy
        {
            get
            {
                return this.grantedByField;
            }
            set
            {
                this.grantedByField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("permission", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UprawnienieUzytkownika[] permission
        {
            get
            {
                return this.permissionField;
            }
            set
            {
                this.permissionField = value;
            }
        }
    }
}
