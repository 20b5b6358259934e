namespace Forest.Licencje
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Runtime.InteropServices.ComVisible(false)]
    public class Ankieta
    {
        private string numberOfEmployeesField;

        private SurveyProfile profileField;

        private string numberOfComputersField;

        private string numberOfComputersWithProgramField;

        private string softwareMaintenanceField;

        private string[] tradeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string numberOfEmployees
        {
            get
            {
                return this.numberOfEmployeesField;
            }
            set
            {
                this.numberOfEmployeesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SurveyProfile profile
        {
            get
            {
                return this.profileField;
            }
            set
            {
                this.profileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string numberOfComputers
        {
            get
            {
                return this.numberOfComputersField;
            }
            set
            {
                this.numberOfComputersField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string numberOfComputersWithProgram
        {
            get
            {
                return this.numberOfComputersWithProgramField;
            }
            set
            {
                this.numberOfComputersWithProgramField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string softwareMaintenance
        {
            get
            {
                return this.softwareMaintenanceField;
            }
            set
            {
                this.softwareMaintenanceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("item", IsNullable=false)]
        public string[] trade
        {
            get
            {
                return this.tradeField;
            }
            set
            {
                this.tradeField = value;
            }
        }
    }
}
