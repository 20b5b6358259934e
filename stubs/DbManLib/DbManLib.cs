// Stand-in for the trade system's database-manager COM library (DbManLib): its licence manager
// and its password scrambler, the members that 018 calls. The licence manager has no licence
// data: like the licence server stand-in it always refuses (no demo, no registration, no rights,
// unknown ERP state). The scrambler keeps passwords in this stand-in's own reversible form.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DbManLib
{
    public struct LicenseInfo
    {
        public int lProgID;
        public string bstrRightsVer;
    }

    public enum ErpSubjectState
    {
        esUnknown = 0,
        esDemoVersion = 1,
        esFullVersion_NotRegistered = 2,
        esFullVersion_RegisteredOK = 3
    }

    public interface ILicManager
    {
        void GetLicInfo(ADODB.Connection cn, string baza, ref LicenseInfo info);
        void GetLicInfoExt(ADODB.Connection cn, string baza, int idProduktu, out int nDemo, out int nExpired, out int nRegistered, out int nRightsOK, int opcje);
        ErpSubjectState GetErpState(ADODB.Connection cn, string baza);
    }

    public class CoLicManagerClass : ZenleZa.ObiektCOM, ILicManager
    {
        static CoLicManagerClass() { ExtensibleClassFactory.RegisterObjectCreationCallback(ZenleZa.ObiektyCOM.Nieznany); }

        private static void SprawdzPolaczenie(ADODB.Connection cn, string baza)
        {
            if (cn == null || cn.State == 0)
                throw new COMException("Brak otwartego połączenia z bazą " + baza);
        }

        public void GetLicInfo(ADODB.Connection cn, string baza, ref LicenseInfo info)
        {
            SprawdzPolaczenie(cn, baza);
            // No product has a licence here: the refusal that the synchroniser reads as "no licence".
            throw new COMException("Brak licencji produktu " + info.lProgID + ".", -2147217656);
        }

        public void GetLicInfoExt(ADODB.Connection cn, string baza, int idProduktu, out int nDemo, out int nExpired, out int nRegistered, out int nRightsOK, int opcje)
        {
            SprawdzPolaczenie(cn, baza);
            nDemo = 0;
            nExpired = 0;
            nRegistered = 0;
            nRightsOK = 0;
        }

        public ErpSubjectState GetErpState(ADODB.Connection cn, string baza)
        {
            SprawdzPolaczenie(cn, baza);
            return ErpSubjectState.esUnknown;
        }
    }

    public interface IScrambler
    {
        string Encode(string tekst, int opcje);
        string Decode(string tekst, int opcje);
    }

    /// <summary>
    /// Encode writes the text as hex of its UTF-16 bytes, Decode reads that back; it knows no
    /// other system's format.
    /// </summary>
    public class CoScramblerClass : IScrambler
    {
        public string Encode(string tekst, int opcje)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.Unicode.GetBytes(tekst))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public string Decode(string tekst, int opcje)
        {
            var bajty = new byte[tekst.Length / 2];
            for (int i = 0; i < bajty.Length; i++)
                bajty[i] = Convert.ToByte(tekst.Substring(2 * i, 2), 16);
            return Encoding.Unicode.GetString(bajty);
        }
    }
}
