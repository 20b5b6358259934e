namespace Forest.Licencje
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class DaneUzytkownika
    {

        private string nameField;

		private string nipField;

		private string regonField;

		private string emailField;

		private UprawnieniaUzytkownika permissionsField;

		private Adres[] addressesField;

		private Pracownik[] employeesField;

		private bool accountancyfirmField;

        public DaneUzytkownika()
        {
            this.accountancyfirmField = false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("NIP", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("REGON", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Regon
        {
            get
            {
                return this.regonField;
            }
            set
            {
                this.regonField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("email", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("permissions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UprawnieniaUzytkownika Uprawnienia
        {
            get
            {
                return this.permissionsField;
            }
            set
            {
                this.permissionsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("addresses", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("address", IsNullable=false)]
        public Adres[] Adresy
        {
            get
            {
                return this.addressesField;
            }
            set
            {
                this.addressesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("employees", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("employee", IsNullable=false)]
        public Pracownik[] Pracownicy
        {
            get
            {
                return this.employeesField;
            }
            set
            {
                this.employeesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("accountancy-firm")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CzyFirmaRachunkowa
        {
            get
            {
                return this.accountancyfirmField;
            }
            set
            {
                this.accountancyfirmField = value;
            }
        }
    }
}
