using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Forest.Licencje
{
    [Serializable]
    [ComVisible(false)]
    public class DaneLicencyjneNavireo : IDaneLicencyjne
    {
        /// <summary>
        /// One serializer for all instances, because building an XmlSerializer is costly.
        /// </summary>
        static XmlSerializer serializer = new XmlSerializer(typeof(DaneLicencyjneNavireo));

        int liczbaStanowisk;
        DateTime? dataWaznosciLicencjiDemo = null;

        public int LiczbaStanowisk
        {
            get { return liczbaStanowisk; }
            set { liczbaStanowisk = value; }
        }

        public DateTime? DataWaznosciLicencjiDemo
        {
            get { return dataWaznosciLicencjiDemo; }
            set { dataWaznosciLicencjiDemo = value; }
        }

        Guid identyfikatorBazyForesta;
        public Guid IdentyfikatorBazyForesta
        {
            get { return identyfikatorBazyForesta; }
            set { identyfikatorBazyForesta = value; }
        }

        /// <summary>
        /// Zwraca liczbę stanowisk dozwoloną przez licencje.
        /// </summary>
        /// <returns>
        /// Liczba stanowisk dozwolona licencją.
        /// </returns>
        public Int32 ZwrocLiczbeStanowisk()
        {
            // Returns the stored value as is; no status check, unlike DaneLicencyjneGT.
            return this.liczbaStanowisk;
        }

        /// <summary>
        /// Zwraca zaszyfrowane dane, które można następnie umieścić w rejestrze w celu przechowywania.
        /// </summary>
        /// <returns>
        /// Zaszyfrowane dane licencyjne.
        /// </returns>
        public Byte[] ZwrocZaszyfrowaneDane()
        {
            using (MemoryStream mem = new MemoryStream())
            {
                using (CryptoStream cs = Szyfrowanie.StrumienSzyfrujacy(mem))
                {
                    serializer.Serialize(cs, this);
                    // The final block must be flushed before ToArray, or the last encrypted block
                    // would be missing from the result.
                    cs.FlushFinalBlock();
                    cs.Flush();
                    return mem.ToArray();
                }
            }
        }

        /// <summary>
        /// Sprawdza licencję i zwraca status jej poprawności.
        /// </summary>
        /// <returns>
        /// Status z wyliczeniu StatusLicencji.
        /// </returns>
        public StatusLicencji SprawdzStatusLicencji()
        {
            // No demo date means no expiry, so the status is always registered. The expiry day
            // itself is still valid, because only dates before today count as expired.
            if (dataWaznosciLicencjiDemo.HasValue)
            {
                if (dataWaznosciLicencjiDemo.Value < DateTime.Today)
                    return StatusLicencji.DemoPoTerminie;
            }

            return StatusLicencji.Zarejestrowany;
        }

        /// <summary>
        /// Odszyfrowuje dane licencyjne z ciągu byte'ów
        /// </summary>
        /// <param name="zaszyfrowaneDaneLicencyjne">Tablica byte-ów zawierająca zaszyfrowane dane licencyjne.</param>
        public static DaneLicencyjneNavireo Odszyfruj(Byte[] zaszyfrowaneDaneLicencyjne)
        {
            using (MemoryStream mem = new MemoryStream(zaszyfrowaneDaneLicencyjne))
            {
                using (CryptoStream cs = Szyfrowanie.StrumienDeszyfrujacy(mem))
                {
                    return (DaneLicencyjneNavireo)serializer.Deserialize(cs);
                }
            }
        }

        public static DaneLicencyjneNavireo TworzNoweDaneLicencyjne()
        {
            return new DaneLicencyjneNavireo()
                   {
                       identyfikatorBazyForesta = Guid.NewGuid()
                   };
        }
    }
}
