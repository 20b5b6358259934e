/*
 * Base type for subreports: just before printing, a subreport placed in a master report takes the
 * master's DataSource.
 */
using DevExpress.XtraReports.UI;

namespace SOS.Forms.EdytorWydrukow
{
  public class Podraport: XtraReport
  {
    protected override void BeforeReportPrint()
    {
      base.BeforeReportPrint();
      if(this.MasterReport != null) {
        DataSource = this.MasterReport.DataSource;
      }
      
    }
  }
}
