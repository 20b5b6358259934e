/*
 * Remembers a subreport template name and a data member. When the report initializes, it looks
 * that template up through ManagerRaportow, builds a subreport from it, and binds it to the named
 * list of the main report's data source.
 */
using DevExpress.XtraReports.UI;
using System.ComponentModel;

namespace EdytorRaportow
{
  [XRDesigner("EdytorRaportow.CustomSubReportDesigner,Wydruki2")]
  public class CustomSubReportControl : XRSubreport
  {
    string subReportName;
    string reportSourceDataMember;

    /// <summary>
    /// Reprezentuje nazwę szablonu podraportu
    /// </summary>
    [Browsable(false)]
    public string SubReportName
    {
      get { return subReportName; }
      set { subReportName = value; }
    }

    /// <summary>
    /// Reprezentuje nazwę listy w zrodle danych z DataSource załadowanym do raportu głównego
    /// </summary>
    [Browsable(false)]
    public string ReportSourceDataMember
    {
      get { return reportSourceDataMember; }
      set { this.reportSourceDataMember = value; }
    }

    protected override void OnReportInitialize()
    {
      base.OnReportInitialize();
      // With no template name, the control keeps whatever ReportSource it already has.
      // ManagerRaportow's DAO factory must be assigned before this runs, because the lookup goes
      // through it.
      if (subReportName != null)
      {
        var szablon = SOS.Forms.EdytorWydrukow.ManagerRaportow.ZwrocSzablonWydrukuPoNazwie(subReportName);
        this.ReportSource = SOS.Forms.EdytorWydrukow.ManagerRaportow.ZwrocPodraport(szablon);
        this.ReportSource.DataMember = reportSourceDataMember;
      }
    }
  }
}
