/*
 * Abstract base for handlers that read data from an external system's database. It keeps the
 * connection settings, a shared logger and a Translator, and leaves the data-fetching members of
 * ISystemZewnetrznyDbHandler abstract for each concrete system to implement. Settings must be
 * assigned before F_testujPolaczenie can succeed, and Inicjalizuj creates the translator and logs
 * the value returned by the subclass's WersjaBazy. Subclasses can turn exceptions into a critical
 * Wynik with F_ustawDaneBledu, and PozycjeComparer orders document lines by Lp.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Forest.Common.DB;
using Forest.Obiekty;
using log4net;
using Forest.Synchronizacja.Wspolne;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Synchronizator.Interfejsy;


namespace Forest.Synchronizator
{
    public abstract class SystemZewnetrznyDbHandlerBase : ISystemZewnetrznyDbHandler
    {
        #region zmienne

        /// <summary>
        /// The static field initializer runs once per process. GetCurrentMethod there yields this
        /// base class's static constructor, so every subclass logs under the base type's name.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Null until Settings is assigned. If it is still null, F_testujPolaczenie fails inside
        /// its try block, logs the error and returns false.
        /// </summary>
        protected SystemZewnetrznyUstawienia _settings;
        /// <summary>
        /// This class assigns it only in Inicjalizuj, so it is null before that call.
        /// </summary>
        protected Translator m_translator;

        #endregion zmienne

        #region ISystemZewnetrznyDbHandler Members

        public SystemZewnetrznyUstawienia Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }
        /// <summary>
        /// Returns true only when a connection built from the stored connection string opens. Any
        /// exception, such as null settings or a malformed string, is logged and gives false. The
        /// connection is not kept: finally closes and disposes it on both paths.
        /// </summary>
        public bool F_testujPolaczenie(bool krotko)
        {
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(_settings.ConnectionString);
                conn.Open();
                return true;
            }
            catch (Exception e)
            {
                log.Error("testuj polaczenie", e);
                return false;
            }
            finally
            {
                // conn stays null when the SqlConnection constructor throws, and this guard stops
                // finally from raising a second exception.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// An override should call the base, because the translator is created here. WersjaBazy is
        /// abstract, so the derived implementation already runs during initialization.
        /// </summary>
        public virtual void Inicjalizuj(ZapytaniaHandler zapytaniaHandler)
        {
            m_translator = new Translator();
            log.Error($"WERSJA BAZY SYSTEMU ZEWNĘTRZNEGO: {WersjaBazy()}");
        }

        /// <summary>
        /// Each external system implements the members below. Those with an out Wynik parameter
        /// return their status through that object, which F_ustawDaneBledu can build from an
        /// exception.
        /// </summary>
        public abstract void F_aktualizujDaneMagazynuGlownego(Adres adresMagazynu, int idMagazynu, out Wynik wynik);

        public abstract int F_idZewnPodmiotuZNIPem(string NIP);

        public abstract bool F_istniejeKontrahent(int IdZewn);

        public abstract List<Cennik> F_pobierzCennikiPodrzedne(int poziomCeny, out Wynik wynik);

        public abstract Adres F_pobierzDaneAdresuCentrali(out Wynik wynik);

        public abstract Adres F_pobierzDaneAdresuSklepu(int magazyn, out Wynik wynik);

        public abstract Dictionary<int, CechaTowaru> F_pobierzDaneCechTowarow(out Wynik wynik);

        public abstract Dictionary<int, CechaKontrahenta> F_pobierzDaneCechPodmiotow(out Wynik wynik);

        public abstract ParametrySystemu.KontrahenciDlaFSu KontrahenciDlaFSUParametr(out Wynik w);

        public abstract Dictionary<int, Cena> F_pobierzDaneCen(string nazwaZapytaniaSql, out Wynik wynik);

        public abstract Dictionary<int, FormaPlatnosciZewn> F_pobierzDaneFormPlatnosci(out Wynik wynik);

        public abstract Dictionary<int, GrupaKontrahenta> F_pobierzDaneGrupPodmiotow(out Wynik wynik);

        public abstract Dictionary<int, GrupaTowaru> F_pobierzDaneGrupTowarow(out Wynik wynik);

        public abstract Dictionary<string, JednostkaMiary> F_pobierzDaneJednostek(out Wynik wynik);

        public abstract Dictionary<int, Kasa> F_pobierzDaneKas(out Wynik wynik);

        public abstract Dictionary<int, KategoriaDokumentu> F_pobierzDaneKategorii(out Wynik wynik);

        public abstract List<Tuple<string, int, decimal>> F_pobierzDaneKodow(out Wynik wynik);

        public abstract Dictionary<int, Magazyn> F_pobierzDaneMagazynow(out Wynik wynik);

        public abstract List<Tuple<int, int, decimal>> F_pobierzStanyMagazynoweZewn(List<Magazyn> magazyny, int magGlId, out Wynik wynik);

        public abstract Dictionary<int, List<int>> F_pobierzDanePodmiotCecha(out Wynik wynik);

        public abstract Dictionary<int, Podmiot> F_pobierzDanePodmiotow(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik);

        public abstract Podmiot F_pobierzDanePodmiotuGlownego(out Wynik wynik);

        public abstract Dictionary<string, PoziomCen> F_pobierzDanePoziomowCen(out Wynik wynik);

        public abstract Dictionary<int, StawkaVat> F_pobierzDaneStawekVat(out Wynik wynik);

        public abstract Dictionary<int, List<int>> F_pobierzDaneTowarCecha(out Wynik wynik);

        public abstract Dictionary<int, Towar> F_pobierzDaneTowarow(List<int> listaId, bool v120, out Wynik wynik);

        public abstract Dictionary<int, Towar> F_pobierzDaneTowarow(string nazwaZapytaniaSql, out Wynik wynik);

        public abstract Uzytkownik F_pobierzDaneUzytkownika(int? userId, out Wynik wynik);

        public abstract Dictionary<int, Uzytkownik> F_pobierzDaneUzytkownikow(out Wynik wynik);

        public abstract Dictionary<string, Waluta> F_pobierzDaneWalut(out Wynik wynik);

        public abstract List<NumeracjaDokumentu> F_pobierzParametryNumeracji(out Wynik wynik);

        public abstract Dictionary<int, DokumentMagazynowy> F_pobierzDokMagazynowe(SyncDefinicja definicja, int magazyn, out Wynik wynik);

        public abstract List<int> F_pobierzIdAktywnychKh();

        public abstract int? F_pobierzIdCentrum(string nazwaZapytaniaSql, int id, out Wynik wynik);

        public abstract Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(List<int> listaId, out Wynik wynik);

        public abstract Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik);

        public abstract Dictionary<int, Dokument> F_pobierzKorektyZwroty(int magazyn, out Wynik wynik);

        public abstract Dictionary<string, Waluta> F_pobierzKursyWalut(out Wynik wynik);

        public abstract List<DokumentMagazynowyPozycja> F_pobierzPozycjeDokMagazynowych(int dokId, out Wynik wynik);

        public abstract List<Pozycja> F_pobierzPozycjeDokumentu(int dokId, Dokument.TypDokumentuEnum typDok, bool brutto, out Wynik wynik);

        public abstract Dictionary<int, decimal> F_pobierzStanyMagazynowe(int magazyn, out Wynik wynik);

        public abstract object F_pobierzZdjecieTowaru(int id, out Wynik wynik);

        public abstract string F_symbolPodmiotuZNIPem(string NIP);

        public abstract int F_wersjaBazyDanych();

        /// <summary>
        /// The base returns null instead of a tuple. Only subclasses that override it return data.
        /// </summary>
        public virtual Tuple<int?, string, string> PobierzIdPrzejetegoMagazynu(Guid idSklepu) { return null; }

        /// <summary>
        /// The base allows blocking any idMagazynu for any idSklepu, and only an override can
        /// refuse.
        /// </summary>
        public virtual bool CzyMoznaZablokowacMagazyn(int idMagazynu, Guid idSklepu) { return true; }

        public abstract void F_wymusRozszerzenieNrDokumentow(out Wynik wynik);

        public abstract void F_zmienZnacznikMagazynow(List<int> listaMagazynow, out Wynik wynik);

        public abstract SortedDictionary<int, decimal> F_zwrocStanyTowarow(int magazyn);

        public abstract SystemZewnetrzny RodzajSystemu { get; }

        public abstract bool KredytKupieckiDostepny(int khId);

        public abstract int? PobierzIdKasy(int userId);

        public abstract decimal StanNaDzien(int towarId, int magId, DateTime data);

        public abstract string SymbolTowaru(int towId);

        public abstract string WersjaBazy();

        public abstract List<Promocja> F_pobierzDaneNowychPromocji(out Wynik wynik);

        #endregion ISystemZewnetrznyDbHandler Members

        #region Metody

        /// <summary>
        /// Builds a Wynik with critical severity and an empty SQL text. The message joins the given
        /// prefix, the exception message and, if present, the first inner exception's message with
        /// spaces. For example, prefix "towary", message "Timeout" and inner "Socket" give "towary
        /// Timeout Socket". Deeper inner exceptions are dropped. Inside this method the parameter
        /// log hides the static logger.
        /// </summary>
        protected Wynik F_ustawDaneBledu(Exception exception, string log)
        {
            Wynik w = new Wynik();
            w.Komunikat = log + " " + exception.Message;
            if (exception.InnerException != null)
            {
                w.Komunikat += " " + exception.InnerException.Message;
            }

            w.ZapytanieSQL = "";
            w.RodzajBledu = Wynik.TypBledu.Krytyczny;
            return w;
        }

        /// <summary>
        /// Orders Pozycja items by Lp in ascending order. Null items come before any non-null one,
        /// and two nulls compare equal.
        /// </summary>
        public class PozycjeComparer : IComparer<Pozycja>
        {
            public int Compare(Pozycja x, Pozycja y)
            {
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return -1;
                else if (y == null)
                    return 1;
                else
                    return x.Lp.CompareTo(y.Lp);
            }
        }


        /// <summary>
        /// Two overloads: one returns a plain flag, the other the NIP check type together with a
        /// Wynik.
        /// </summary>
        public abstract bool KontrolaNIP();
        public abstract ParametrySystemu.TypKontroliNIP KontrolaNIP(out Wynik w);
        public abstract SuParametr PobierzParametrySystemuHandlowego();

        #endregion Metody
    }
}
