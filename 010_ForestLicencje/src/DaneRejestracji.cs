namespace Forest.Licencje
{
	using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("registration", Namespace="", IsNullable=false)]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class DaneRejestracji
    {
        private byte programidField = 53;

        private byte? versionidField = (byte)NumerWersji.Aktualna.IdWersji;

        private string licensenumberField;

        private DaneUzytkownika userField;

        private DaneDealera dealerField;

        private Ankieta surveyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("program-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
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
        [System.Xml.Serialization.XmlElementAttribute("version-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte? IdWersji
        {
            get
            {
                return this.versionidField;
            }
            set
            {
                this.versionidField = value;
            }
        }

		/// <remarks/>
		[XmlIgnore]
		public bool IdWersjiSpecified
		{
			get
			{
				return this.versionidField.HasValue;
			}
			set
			{
				// nie ustawiac, dziefki temu mozna serializowac dane
			}
		}

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("license-number", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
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
        [System.Xml.Serialization.XmlElementAttribute("user", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DaneUzytkownika Uzytkownik
        {
            get
            {
                return this.userField;
            }
            set
            {
                this.userField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("dealer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DaneDealera Dealer
        {
            get
            {
                return this.dealerField;
            }
            set
            {
                this.dealerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("survey", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ankieta Ankieta
        {
            get
            {
                return this.surveyField;
            }
            set
            {
                this.surveyField = value;
            }
        }
    }
}
