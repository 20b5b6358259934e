namespace Forest.Licencje
{
	using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("activation", Namespace="", IsNullable=false)]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class DaneAktywacji
    {
        private byte programidField = 53;
        
        private string licensenumberField;
        
        private string nipField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("program-id")]
        public byte IdProgramu
        {
            get
            {
                return this.programidField;
            }
            set
            {
                this.programidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("license-number")]
        public string NumerLicencji
        {
            get
            {
                return this.licensenumberField;
            }
            set
            {
                this.licensenumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NIP")]
        public string Nip
        {
            get
            {
                return this.nipField;
            }
            set
            {
                this.nipField = value;
            }
        }
    }
}
