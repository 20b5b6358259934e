// Stand-in for the text (receipt/matrix) printer device reached through the system print spooler:
// the printer named in the settings is a file of that name (.prn) in the "wydruki" folder under the
// temporary folder, and each printout's raw bytes (control codes included) are appended to it.
// In namespace Forest: its callers (014 WydrukiManager, 016 Presenter) name it plainly while also
// importing Forest.Urzadzenia, whose DrukarkaTekstowa only holds the settings.
using System.IO;

namespace Forest
{
    public class DrukarkaTekstowa
    {
        private readonly string m_drukarka;

        public DrukarkaTekstowa(string drukarka)
        {
            m_drukarka = drukarka;
        }

        public void F_wydrukujTekstowo(byte[] dane)
        {
            string nazwa = string.IsNullOrEmpty(m_drukarka) ? "domyslna" : m_drukarka;
            foreach (char c in Path.GetInvalidFileNameChars())
                nazwa = nazwa.Replace(c, '_');
            string katalog = Path.Combine(Path.GetTempPath(), "wydruki");
            Directory.CreateDirectory(katalog);
            using (FileStream plik = new FileStream(Path.Combine(katalog, nazwa + ".prn"), FileMode.Append))
                plik.Write(dane, 0, dane.Length);
        }
    }
}
