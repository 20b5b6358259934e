// Stand-in for DevExpress.XtraPrinting (report engine's printing system): the document a report
// builds and the printer it goes to. A printer here is a text file per printer name in the
// "wydruki" folder under the temporary folder; each print appends the document's text to it.
using System;
using System.IO;
using System.Text;

namespace DevExpress.XtraPrinting
{
    public class Document
    {
        public float ScaleFactor { get; set; } = 1.0f;

        /// <summary>Text of the built pages.</summary>
        public string Tekst { get; set; } = "";
    }

    public class PrintingSystem
    {
        public bool ShowMarginsWarning { get; set; } = true;
        public bool ShowPrintStatusDialog { get; set; } = true;
        public Document Document { get; } = new Document();

        /// <summary>Sends the built document to the named printer.</summary>
        public void Print(string printerName)
        {
            string plik = PlikDrukarki(printerName);
            Directory.CreateDirectory(Path.GetDirectoryName(plik));
            File.AppendAllText(plik, Document.Tekst + "\f", Encoding.UTF8);
        }

        /// <summary>The file that stands for the named printer.</summary>
        public static string PlikDrukarki(string printerName)
        {
            string nazwa = string.IsNullOrEmpty(printerName) ? "domyslna" : printerName;
            foreach (char c in Path.GetInvalidFileNameChars())
                nazwa = nazwa.Replace(c, '_');
            return Path.Combine(Path.GetTempPath(), "wydruki", nazwa + ".txt");
        }
    }
}
