/*
 * Wraps a COM-based external accounting API behind Interfejsy.ISferaAPI: Loguj opens a session and
 * caches its managers, the other methods use them, and Zamknij ends the session. Loguj must run
 * before UsunDokument or ZapiszDokumentKasowy, because they read the suDokumenty and finManager
 * fields that only it fills. The login path depends on the licence: one path fills kontrahenciMgr,
 * the other fills kontrahenci, so code using either field must know which path ran. COM objects
 * created per call are released with Marshal.ReleaseComObject.
 */
using log4net;
using System;
using System.Runtime.InteropServices;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : Interfejsy.ISferaAPI
    {
        private ZenleZa.Subiekt sgt;
        private ZenleZa.Kontrahenci kontrahenci;
        private ZenleZa.KontrahenciManager kontrahenciMgr;
        private ZenleZa.SuDokumentyManager suDokumenty;
        private ZenleZa.FinManager finManager;

        private ForestDB m_forestDB;

        // Czy stan klasy nie jest zniszczony
        bool notDisposed;

        private ZenleZa.SuDokument m_PW;
        private Forest.Obiekty.DokumentMagazynowy m_PW_forest;
        GtNavireoDbHandler m_SysZewnDB;
        private static readonly ILog log = LogManager.GetLogger(typeof(GtNavireoSferaApi));

        public GtNavireoSferaApi(ForestDB forestDB, Interfejsy.ISystemZewnetrznyDbHandler sysHandl)
        {
            // Only a GtNavireoDbHandler is accepted; any other handler type, or null, gives an
            // ArgumentException.
            var gtDB = sysHandl as GtNavireoDbHandler;
            if (gtDB == null)
            {
                throw new ArgumentException("sysHandl");
            }

            m_forestDB = forestDB;
            m_SysZewnDB = gtDB;
        }

        public void Loguj(string server, string loginSQL, string hasloSQL, string podmiot, string userImie, string userNazwisko,
            string userHaslo, int userId, int autentykacja, int? magazyn)
        {
            notDisposed = true;
            // The licence manager's WersjaSprinta picks the login path: the ZenleZa.Navireo path
            // for the Navireo value, the ZenleZa.GT path for any other value.
            if (Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.Navireo)
            {
                try
                {
                    log.Info("Logowanie do Sfery Navireo");
                    var navireo = new ZenleZa.Navireo();
                    var dodatki = new ZenleZa.Dodatki();
                    // The user password arrives RC4-encrypted and is decrypted here. The GT path
                    // below passes userHaslo as is and encrypts only the SQL password.
                    navireo.Zaloguj(server, (ZenleZa.AutentykacjaEnum)autentykacja, loginSQL, hasloSQL, podmiot, "", "",
                        ZenleZa.AutentykacjaEnum.gtaAutentykacjaMieszana, userId, Tools.decryptRC4(userHaslo));
                    sgt = navireo as ZenleZa.Subiekt;
                    log.Error($"WERSJA BINARIÓW SYSTEMU ZEWNĘTRZNEGO: {sgt.WersjaTekst}");
                    // Two characters from index 2 of the version text are read as a number. For
                    // example, text "1.19..." yields "19", which is below 20, so login fails.
                    // Non-digit text throws a FormatException, which is not a COMException, so it
                    // passes through unwrapped, as does this version Exception.
                    if (Int32.Parse(sgt.WersjaTekst.Substring(2, 2)) < 20)
                    {
                        throw new Exception("Nie współpracujemy z wersją Navireo niższą niż 1.04");
                    }

                    kontrahenciMgr = sgt.KontrahenciManager;
                    if (magazyn.HasValue)
                    {
                        // The warehouse is set only when one is given; otherwise the session keeps
                        // its own setting.
                        sgt.MagazynId = magazyn;
                    }
                    suDokumenty = sgt.SuDokumentyManager;
                    finManager = sgt.FinManager;
                }
                catch (COMException ex)
                {
                    // The COM error gets a translated message but keeps its ErrorCode; the
                    // original exception is not attached as inner.
                    throw new COMException(TlumaczCOMException(ex), ex.ErrorCode);
                }
            }
            else
            {
                log.Info("Logowanie do Sfery GT");
                ZenleZa.GT gt = new ZenleZa.GT();
                ZenleZa.Dodatki dodatki = new ZenleZa.Dodatki();
                gt.Produkt = ZenleZa.ProduktEnum.gtaProduktSubiekt;
                gt.Autentykacja = (ZenleZa.AutentykacjaEnum)autentykacja;
                gt.Serwer = server;
                gt.Uzytkownik = loginSQL;
                gt.UzytkownikHaslo = dodatki.Szyfruj(hasloSQL);
                gt.Baza = podmiot;
                // The operator name is the surname alone when the first name is null or empty,
                // otherwise "surname first-name".
                if ((userImie == null) || (userImie.Length == 0))
                {
                    gt.Operator = userNazwisko;
                }
                else
                {
                    gt.Operator = userNazwisko + " " + userImie;
                }
                gt.OperatorHaslo = userHaslo;

                try
                {
                    sgt = gt.Uruchom(2, 6) as ZenleZa.Subiekt;
                    log.Error($"WERSJA BINARIÓW SYSTEMU ZEWNĘTRZNEGO: {sgt.WersjaTekst}");
                    if (Int32.Parse(sgt.WersjaTekst.Substring(2, 2)) < 20)
                    {
                        throw new Exception("Nie współpracujemy z wersją bazy danych niższą niż 1.20");
                    }
                    kontrahenci = SferaTool.getKontrahenci(sgt);
                    // On this path the warehouse is passed to SferaTool rather than set on the
                    // session object.
                    suDokumenty = SferaTool.getSuDokumenty(sgt, magazyn);
                    finManager = SferaTool.getFinManager(sgt);
                }
                catch (COMException ex)
                {
                    throw new COMException(TlumaczCOMException(ex), ex.ErrorCode);
                }
            }


        }

        public void Zamknij()
        {
            // Any failure while ending the session is swallowed, so closing never throws.
            try
            {
                if (notDisposed)
                {
                    if (sgt != null)
                    {
                        sgt.Zakoncz();
                        sgt = null;
                    }
                    notDisposed = false;
                }
            }
            catch
            { }
        }

        public void UsunDokument(int id)
        {
            try
            {
                // Loads the document by id, deletes it and releases the COM object. Any error,
                // such as an unknown id, is silently ignored.
                var dok = (ZenleZa.SuDokument)suDokumenty.Wczytaj(id);
                dok.Usun(false);
                if (dok != null)
                {
                    Marshal.ReleaseComObject(dok); dok = null;
                }
            }
            catch
            {

            }
        }

        public void ZapiszDokumentKasowy(Forest.Obiekty.PobranieKasowe pobranieKasowe, decimal kurs, Int32 idKasy, out int idZewn)
        {
            ZenleZa.FinDokument dok = null;
            try
            {
                idZewn = 0;
                ZenleZa.DokFinTypEnum rodzaj;
                // A positive amount makes a cash receipt and zero or a negative amount makes a
                // cash payout. The amount itself is stored as its absolute value, so -50 becomes a
                // payout of 50.
                if (pobranieKasowe.Kwota > 0)
                    rodzaj = ZenleZa.DokFinTypEnum.gtaDokKasPrzychodowyGotowka;
                else
                    rodzaj = ZenleZa.DokFinTypEnum.gtaDokKasRozchodowyGotowka;

                dok = finManager.DodajDokumentKasowy(rodzaj, idKasy);
                dok.Data = pobranieKasowe.DataPobrania;
                dok.Waluta = pobranieKasowe.FormaPlatnosci;
                // Remarks longer than 144 characters are cut to the first 144, so 200 characters
                // become 144.
                var tytulem = pobranieKasowe.Uwagi.Length > 144 ? pobranieKasowe.Uwagi.Substring(0, 144) : pobranieKasowe.Uwagi;
                dok.Tytulem = tytulem;
                dok.WartoscPoczatkowaWaluta = Math.Abs(pobranieKasowe.Kwota);
                dok.WalutaKurs = kurs;
                dok.DokKasBezDanychKh = true;
                dok.Zapisz();
                // idZewn stays 0 unless the saved document's identifier is a boxed Int32.
                if (dok.Identyfikator is Int32)
                {
                    idZewn = (int)dok.Identyfikator;
                }
            }
            finally
            {
                // Runs even when saving fails, so the COM document is always released.
                if (dok != null)
                {
                    Marshal.ReleaseComObject(dok); dok = null;
                }
            }
        }
    }
}
