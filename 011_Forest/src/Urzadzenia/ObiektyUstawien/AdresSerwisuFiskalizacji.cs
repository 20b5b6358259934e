/*
 * Holds a network address made of an optional protocol, a host and an optional port, and builds
 * two service endpoints from it. Parsuj splits text into these parts and ToString joins back only
 * the parts that are set, so a parsed address prints as it was read. Url alone fills in defaults.
 * Ordering compares the ToString forms.
 */
using System;
using System.Text;

using Forest.Ustawienia;
using System.Text.RegularExpressions;

namespace Forest.Urzadzenia.ObiektyUstawien
    {
    public class AdresSerwisuFiskalizacji : IComparable<AdresSerwisuFiskalizacji>
        {
        /// <summary>
        /// Unanchored pattern: an optional protocol (a run without a colon) followed by ://, then a
        /// host that stops at the first colon, caret or slash, then an optional colon and digits
        /// for the port.
        /// </summary>
        private static readonly Regex szablonAdresu = new Regex(@"(?:(?<protokol>[^:]+)://)?(?<adres>[^:^/]+)(?::(?<port>\d+))?");
        private string protokol;
        private string adresSieciowyKomputera;
        private int? port;

        /// <summary>
        /// Pobiera lub ustawia protokół komunikacji (TCP/NET.TCP/HTTP).
        /// </summary>
        public string Protokol
            {
            get { return protokol; }
            set { protokol = value; }
            }
        /// <summary>
        /// Pobiera lub ustawia adres sieciowy komputera.
        /// </summary>
        public string AdresSieciowyKomputera
            {
            get { return adresSieciowyKomputera; }
            set { adresSieciowyKomputera = value; }
            }
        /// <summary>
        /// Pobiera lub ustawia port (do komunikacji TCP) komputera.
        /// </summary>
        public int? Port
            {
            get { return port; }
            set { port = value; }
            }

        public AdresSerwisuFiskalizacji()
            {
            }

        public AdresSerwisuFiskalizacji(string protokol, string adresSieciowyKomputera, int? port)
            {
            this.protokol = protokol;
            this.adresSieciowyKomputera = adresSieciowyKomputera;
            this.port = port;
            }

        public string AdresSerweraFiskalizacji
            {
            get { return string.Format("{0}/SerwerFiskalizacji", Url); }
            }

        public string AdresKontroleraSerweraFiskalizacji
            {
            get { return string.Format("{0}/KontrolerSerweraFiskalizacji", Url); }
            }

        private string Url
            {
            get
                {
                return string.Format("{0}://{1}:{2}", protokol ?? "tcp", this.adresSieciowyKomputera, this.port ?? 3542);
                }
            }

        public static AdresSerwisuFiskalizacji Parsuj(string adresString)
            {
            var match = szablonAdresu.Match(adresString);
            if (match.Success)
                {
                string protokol = null;
                if (match.Groups["protokol"].Success)
                    protokol = match.Groups["protokol"].Value;
                var adres = match.Groups["adres"].Value;
                int? port = null;
                if (match.Groups["port"].Success)
                    port = int.Parse(match.Groups["port"].Value);
                return new AdresSerwisuFiskalizacji(protokol, adres, port);
                }
            throw new FormatException("adresString");
            }

        /// <inheritdoc />
        public override string ToString()
            {
            var sb = new StringBuilder();
            if (protokol != null)
                {
                sb.AppendFormat("{0}://", protokol);
                }
            sb.Append(adresSieciowyKomputera);
            if (port.HasValue)
                {
                sb.AppendFormat(":{0}", port);
                }
            return sb.ToString();
            }

        public int CompareTo(AdresSerwisuFiskalizacji other)
            {
            // A null other sorts before this instance. Otherwise the culture-sensitive comparison
            // of the two ToString forms decides, so equal parts give zero.
            if (other == null) return 1;
            return ToString().CompareTo(other.ToString());
            }
        }
    }
