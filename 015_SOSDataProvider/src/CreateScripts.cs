using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SOSDataProvider
{
    /// <summary>
    /// One batch of a script. Komentarz is the text of the batch's first "--" line; a line
    /// "-- obiekt: nazwa typ" names the object the batch modifies (kept in the modification history).
    /// </summary>
    public class Blok
    {
        public string Zawartosc { get; set; }
        public string Komentarz { get; set; }
        public string ModyfikacjaObiekt { get; set; }
        public int ModyfikacjaTyp { get; set; }
    }

    /// <summary>
    /// Reads the database scripts from the script folder:
    /// baza.sql creates the database, obiekty/*.sql create its objects (files whose name holds
    /// "przyklad" only with sample data), aktualizacje/NNNN.sql upgrade it to version NNNN.
    /// Files run in name order; a line holding only GO ends a batch.
    /// </summary>
    public class CreateScripts
    {
        private readonly string m_sciezka;
        private readonly int m_wersjaDo;
        private readonly int m_wersjaBiezaca;
        private readonly string m_nazwaBazy;

        public CreateScripts(string sciezka, int wersjaDo, int wersjaBiezaca, string nazwaBazy)
        {
            m_sciezka = sciezka;
            m_wersjaDo = wersjaDo;
            m_wersjaBiezaca = wersjaBiezaca;
            m_nazwaBazy = nazwaBazy;
        }

        public Skrypt ZwrocSkryptTworzacyBaze()
        {
            return F_wczytaj(Path.Combine(m_sciezka, "baza.sql"), 0);
        }

        public List<Skrypt> ZwrocSkryptyTworzaceObiektyBazy(bool wpiszDanePrzykladowe)
        {
            string katalog = Path.Combine(m_sciezka, "obiekty");
            List<Skrypt> skrypty = new List<Skrypt>();
            foreach (string plik in Directory.GetFiles(katalog, "*.sql").OrderBy(p => Path.GetFileName(p), StringComparer.OrdinalIgnoreCase))
            {
                if (!wpiszDanePrzykladowe && Path.GetFileName(plik).IndexOf("przyklad", StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;
                skrypty.Add(F_wczytaj(plik, skrypty.Count));
            }
            return skrypty;
        }

        /// <summary>
        /// Upgrade scripts with a version above the current one and up to the target, in version order.
        /// </summary>
        public List<Skrypt> ZwrocSkryptyUpgradujace()
        {
            string katalog = Path.Combine(m_sciezka, "aktualizacje");
            List<KeyValuePair<int, string>> pliki = new List<KeyValuePair<int, string>>();
            if (Directory.Exists(katalog))
            {
                foreach (string plik in Directory.GetFiles(katalog, "*.sql"))
                {
                    int wersja;
                    if (int.TryParse(Path.GetFileNameWithoutExtension(plik), out wersja) && wersja > m_wersjaBiezaca && wersja <= m_wersjaDo)
                        pliki.Add(new KeyValuePair<int, string>(wersja, plik));
                }
            }
            List<Skrypt> skrypty = new List<Skrypt>();
            foreach (KeyValuePair<int, string> para in pliki.OrderBy(p => p.Key))
                skrypty.Add(F_wczytaj(para.Value, skrypty.Count));
            return skrypty;
        }

        private Skrypt F_wczytaj(string plik, int numer)
        {
            Skrypt skrypt = new Skrypt { NazwaPliku = plik, NumerWKolejce = numer, Tytul = Path.GetFileNameWithoutExtension(plik) };
            string tekst = File.ReadAllText(plik, Encoding.UTF8);
            foreach (string partia in Regex.Split(tekst, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (partia.Trim().Length == 0) continue;
                Blok blok = new Blok { Zawartosc = partia.Trim() };
                foreach (string linia in partia.Split('\n').Select(l => l.Trim()))
                {
                    Match obiekt = Regex.Match(linia, @"^--\s*obiekt:\s*(\S+)\s+(\d+)");
                    if (obiekt.Success)
                    {
                        blok.ModyfikacjaObiekt = obiekt.Groups[1].Value;
                        blok.ModyfikacjaTyp = int.Parse(obiekt.Groups[2].Value);
                    }
                    else if (blok.Komentarz == null && linia.StartsWith("--"))
                        blok.Komentarz = linia.Substring(2).Trim();
                }
                skrypt.Bloki.Add(blok);
            }
            return skrypt;
        }
    }
}
