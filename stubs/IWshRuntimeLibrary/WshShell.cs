// Stands in for the Windows Script Host COM library (IWshRuntimeLibrary), of which the code only
// reads the target of a shortcut (.lnk) file. The shortcut is read from the file itself (the
// Shell Link binary format: header, optional item id list, link info with the local base path).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; }
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string m_plik;
        private string m_cel;

        public WshShortcut(string plik)
        {
            m_plik = plik;
        }

        public string FullName { get { return m_plik; } }

        /// <summary>
        /// The target read from the shortcut; empty when the file is missing or has no local path.
        /// </summary>
        public string TargetPath
        {
            get
            {
                if (m_cel == null)
                    m_cel = File.Exists(m_plik) ? CzytajCel(File.ReadAllBytes(m_plik)) : string.Empty;
                return m_cel;
            }
        }

        private static string CzytajCel(byte[] b)
        {
            const int RozmiarNaglowka = 0x4C;
            if (b.Length < RozmiarNaglowka || BitConverter.ToInt32(b, 0) != RozmiarNaglowka)
                return string.Empty;
            int flagi = BitConverter.ToInt32(b, 0x14);
            int poz = RozmiarNaglowka;
            if ((flagi & 0x1) != 0)                         // HasLinkTargetIDList
                poz += 2 + BitConverter.ToUInt16(b, poz);
            if ((flagi & 0x2) == 0 || poz + 0x1C > b.Length) // HasLinkInfo
                return string.Empty;
            int info = poz;
            int flagiInfo = BitConverter.ToInt32(b, info + 0x08);
            if ((flagiInfo & 0x1) == 0)                      // VolumeIDAndLocalBasePath
                return string.Empty;
            string baza = CzytajTekst(b, info + BitConverter.ToInt32(b, info + 0x10));
            string sufiks = CzytajTekst(b, info + BitConverter.ToInt32(b, info + 0x18));
            return baza + sufiks;
        }

        private static string CzytajTekst(byte[] b, int poz)
        {
            int koniec = poz;
            while (koniec < b.Length && b[koniec] != 0)
                koniec++;
            return Encoding.Default.GetString(b, poz, koniec - poz);
        }
    }
}
