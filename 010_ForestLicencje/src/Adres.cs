namespace Forest.Licencje
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class Adres
    {
        private string streetField;

        private string postalcodeField;

        private string cityField;

        private string voivodeshipField;

        private string phoneField;

        private string faxField;

        private TypAdresu typeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("street", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Ulica
        {
            get
            {
                return this.streetField;
            }
            set
            {
                this.streetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("postal-code", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KodPocztowy
        {
            get
            {
                return this.postalcodeField;
            }
            set
            {
                this.postalcodeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("city", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Miasto
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("voivodeship", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Wojewodztwo
        {
            get
            {
                return this.voivodeshipField;
            }
            set
            {
                this.voivodeshipField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("phone", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Telefon
        {
            get
            {
                return this.phoneField;
            }
            set
            {
                this.phoneField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("fax", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TypAdresu Typ
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

}
