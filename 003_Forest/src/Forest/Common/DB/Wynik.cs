/*
 * Carries the outcome of a database operation: an error kind, a message and the SQL text involved.
 * TypBledu has six distinct values, 0 to 5, and many aliases that share them, so comparing by
 * value treats OK and BezBledu, for instance, as equal. Because several names share a value, the
 * name that ToString or PelnyOpis prints for a kind may be any of its aliases.
 */
namespace Forest.Common.DB
{
    public class Wynik
    {

        public enum TypBledu : int
        {
            BezBledu = 0,
            BrakPolaczenia = 1,
            BladSQL = 2,
            BrakZapytania = 3,
            BladSocketa = 4,
            /// <summary>Any other failure.</summary>
            Blad = 5,
            // The same kinds under the other names that the code uses.
            Brak = BezBledu,
            BRAK = BezBledu,
            brak = BezBledu,
            BrakBledu = BezBledu,
            BRAK_BLEDU = BezBledu,
            BrakBledow = BezBledu,
            OK = BezBledu,
            Ok = BezBledu,
            Poprawny = BezBledu,
            Sukces = BezBledu,
            WSZYSTKO_OK = BezBledu,
            RAPORT = BezBledu,
            komunikat = BezBledu,
            BladPolaczenia = BrakPolaczenia,
            BrakPolaczeniaSQL = BrakPolaczenia,
            ZerwaneLacze = BrakPolaczenia,
            BladZapytaniaSQL = BladSQL,
            Bd = Blad,
            DOWOLNY_BLAD = Blad,
            Krytyczny = Blad,
            BlokowanyWykonywanie = Blad,
        }

        private TypBledu m_rodzajBledu;

        private string m_komunikat;

        private string m_zapytanieSQL;

        public string ZapytanieSQL
        {
            get { return m_zapytanieSQL; }
            set { m_zapytanieSQL = value; }
        }
        public string Komunikat
        {
            get { return m_komunikat; }
            set { m_komunikat = value; }
        }

        public TypBledu RodzajBledu
        {
            get { return m_rodzajBledu; }
            set { m_rodzajBledu = value; }
        }

        public override string ToString()
        {
            return "Typ bledu: " + m_rodzajBledu.ToString();
        }

        public string PelnyOpis
        {
            get
            {
                // A null message or query shows as empty text in the formatted string.
                return string.Format("Typ błędu: {0}, komunikat: {1}, zapytanie: {2}",m_rodzajBledu, m_komunikat, m_zapytanieSQL);
            }
        }
    }
}
