// Stand-in for zbieracz, the maker's collector of technical information for error reports
// (outside code that no registry serves): it packs the log files of the program's data folders
// (<ApplicationData>/Vendorix and <CommonApplicationData>/Vendorix) into one ZIP in memory.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace zbieracz
{
    public class Kopia
    {
        private MemoryStream m_kopia;

        /// <summary>False when there is no log file to copy or the copy fails.</summary>
        public bool F_tworzKopie()
        {
            try
            {
                var pliki = new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData }
                    .Select(f => new { Nazwa = f.ToString(), Katalog = Path.Combine(Environment.GetFolderPath(f), "Vendorix") })
                    .Where(k => Directory.Exists(k.Katalog))
                    .SelectMany(k => Directory.GetFiles(k.Katalog, "*", SearchOption.AllDirectories).Select(p => new { k.Nazwa, k.Katalog, Plik = p }))
                    .Where(p => p.Plik.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) || p.Plik.EndsWith(".log", StringComparison.OrdinalIgnoreCase))
                    .ToList();
                if (pliki.Count == 0)
                    return false;

                m_kopia = new MemoryStream();
                using (var zip = new ZipArchive(m_kopia, ZipArchiveMode.Create, true))
                    foreach (var p in pliki)
                        using (var wejscie = new FileStream(p.Plik, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var wyjscie = zip.CreateEntry(p.Nazwa + "/" + p.Plik.Substring(p.Katalog.Length + 1)).Open())
                            wejscie.CopyTo(wyjscie);
                return true;
            }
            catch (Exception)
            {
                m_kopia = null;
                return false;
            }
        }

        public Stream F_zapiszKopie() => m_kopia;
    }
}
