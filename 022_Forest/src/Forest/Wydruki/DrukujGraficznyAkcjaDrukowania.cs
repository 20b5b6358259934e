/*
 * Prints a graphic template. It loads an XtraReport from the template bytes, binds the DataSet,
 * and turns off the margin warning, the parameter prompt and the print-status dialog. It adds the
 * assembly holding CustomSubReportControl to the report's script references, then prints
 * LiczbaKopii times to the configured printer.
 */
using Forest.Obiekty;
using System.Data;
using System.IO;
using DevExpress.XtraReports.UI;
using System.Reflection;
using SOS.Forms.EdytorWydrukow;

namespace Forest.Wydruki
{
  public class DrukujGraficznyAkcjaDrukowania : AbstrakcyjnaAkcjaDrukowania
  {
    private int liczbaKopii;

    public DrukujGraficznyAkcjaDrukowania(IWydrukInformacje wydrukInformacje)
      : base(wydrukInformacje)
    {
    }

    public override void Wykonaj(DataSet dane)
    {  

      XtraReport raport;
      using (MemoryStream stream = new MemoryStream(wydrukInformacje.Szablon.Dane))
      {
        raport = XtraReport.FromStream(stream, true);
      }
    
      raport.DataSource = dane;
      raport.PrintingSystem.ShowMarginsWarning = false;
      raport.RequestParameters = false;
      raport.PrintingSystem.ShowPrintStatusDialog = false;

      Assembly customSubReportControlAssembly = Assembly.GetAssembly(typeof(EdytorRaportow.CustomSubReportControl));

      // Report scripts compile against these references, so scripts can use types from the
      // assembly that holds CustomSubReportControl.
      raport.ScriptReferences=new string[] { customSubReportControlAssembly.Location };

      for(int i=0; i<wydrukInformacje.LiczbaKopii; i++) {
        // Only the first two passes rebuild the document, setting oryginalKopia to "oryginał" and
        // then "kopia". For example, with LiczbaKopii 3, copy 0 prints "oryginał", and copies 1
        // and 2 both print the "kopia" document. The scale is reset to 1.0 before each rebuild and
        // set to 0.95 after it.
        if (i < 2 && raport.Parameters["oryginalKopia"] != null) {
          raport.PrintingSystem.Document.ScaleFactor = 1.0f;

          raport.Parameters["oryginalKopia"].Value = i == 0 ? "oryginał" : "kopia";

          raport.CreateDocument();
          raport.PrintingSystem.Document.ScaleFactor = 0.95f;
        }
        raport.Print(wydrukInformacje.Drukarka);
      }
    }
  }
}
