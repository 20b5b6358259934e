// Stand-in for DevExpress.XtraReports.UI (the report engine). A layout here is a small XML file:
//   <XtraReport DataMember="table"><Parameter Name="p" /><Text>header [p] [table.column]</Text><Detail>[column] ...</Detail></XtraReport>
// CreateDocument writes, in the layout's order, each Text line with [parameter] (or [table.column]: the
// table's first row) filled, and each Detail line once per row of its table (its own DataMember, else
// the report's) with [column] filled; Print sends that text to the printer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ParameterCollection : List<Parameter>
    {
        /// <summary>The parameter of that name, or null.</summary>
        public Parameter this[string name]
        {
            get { return Find(p => p.Name == name); }
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : Component
    {
        private XmlDocument m_uklad = new XmlDocument();

        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public bool RequestParameters { get; set; } = true;
        public string[] ScriptReferences { get; set; }
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public PrintingSystem PrintingSystem { get; } = new PrintingSystem();
        /// <summary>The report that shows this one as a subreport.</summary>
        public XtraReport MasterReport { get; internal set; }

        public static XtraReport FromStream(Stream stream, bool loadState)
        {
            XtraReport raport = new XtraReport();
            raport.LoadLayout(stream);
            return raport;
        }

        public void LoadLayout(Stream stream)
        {
            m_uklad.Load(stream);
            XmlElement korzen = m_uklad.DocumentElement;
            if (korzen.HasAttribute("DataMember"))
                DataMember = korzen.GetAttribute("DataMember");
            Parameters.Clear();
            foreach (XmlElement p in korzen.SelectNodes("Parameter"))
                Parameters.Add(new Parameter { Name = p.GetAttribute("Name") });
        }

        protected virtual void BeforeReportPrint()
        {
        }

        public void CreateDocument()
        {
            BeforeReportPrint();
            StringBuilder tekst = new StringBuilder();
            foreach (XmlElement e in m_uklad.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                if (e.Name == "Text")
                    tekst.AppendLine(Regex.Replace(e.InnerText, @"\[(\w+)(?:\.(\w+))?\]", m => m.Groups[2].Success
                        ? Convert.ToString(ZwrocTabele(m.Groups[1].Value)?.Rows.Cast<DataRow>().FirstOrDefault()?[m.Groups[2].Value])
                        : Convert.ToString(Parameters[m.Groups[1].Value]?.Value)));
                else if (e.Name == "Detail")
                {
                    DataTable tabela = ZwrocTabele(e.HasAttribute("DataMember") ? e.GetAttribute("DataMember") : DataMember);
                    if (tabela == null) continue;
                    foreach (DataRow wiersz in tabela.Rows)
                        tekst.AppendLine(Regex.Replace(e.InnerText, @"\[(\w+)\]",
                            m => tabela.Columns.Contains(m.Groups[1].Value) ? Convert.ToString(wiersz[m.Groups[1].Value]) : m.Value));
                }
            }
            PrintingSystem.Document.Tekst = tekst.ToString();
        }

        private DataTable ZwrocTabele(string nazwa)
        {
            DataSet ds = DataSource as DataSet;
            if (ds == null)
                return DataSource as DataTable;
            if (!string.IsNullOrEmpty(nazwa))
                return ds.Tables.Contains(nazwa) ? ds.Tables[nazwa] : null;
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        /// <summary>Builds the document if not yet built and sends it to the named printer.</summary>
        public void Print(string printerName)
        {
            if (PrintingSystem.Document.Tekst.Length == 0)
                CreateDocument();
            PrintingSystem.Print(printerName);
        }
    }

    /// <summary>A control that shows another report inside this one.</summary>
    public class XRSubreport : Component
    {
        private XtraReport m_reportSource;

        public XtraReport ReportSource
        {
            get { return m_reportSource; }
            set { m_reportSource = value; }
        }

        protected virtual void OnReportInitialize()
        {
        }
    }

    /// <summary>Names the designer class of a report control ("Type,Assembly").</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class XRDesignerAttribute : Attribute
    {
        public XRDesignerAttribute(string designerTypeName)
        {
            DesignerTypeName = designerTypeName;
        }

        public string DesignerTypeName { get; }
    }
}
