/*
 * Pushes customers, sales documents, warehouse documents and cash operations from Forest into an
 * external trading system through the Moria business-object API, and locks or unlocks its
 * warehouses. After each export it writes the new external ids and numbers back onto the Forest
 * objects. Loguj stores the connection settings and operator credentials. The export methods first
 * call UstawOperatora, which reconnects with those stored values into m_sfera before any manager
 * is taken from it. When a sale lacks free stock, an automatic internal receipt can be built:
 * OtworzPW, DodajPozycjeDoPW and ZamknijPW must run in that order, and they share m_autoPwMoria
 * and m_autoPwForest between calls. A failed Zapisz is usually turned into an exception after the
 * object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenleZa.Mox.Runtime.Unity;
using InsERT.Moria.Sfera;
using InsERT.Moria.Uzytkownicy;
using System.Reflection;
using ZenleZa.Mox.ObiektyBiznesowe;
using Forest.Synchronizator.Interfejsy;
using InsERT.Moria.Dokumenty.Logistyka;
using Forest.Obiekty;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.Core;
using InsERT.Moria.API;
using InsERT.Moria.Klienci;
using InsERT.Moria.CennikiICeny;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Kasa;
using InsERT.Moria.Waluty;
using InsERT.Moria.Promocje;
using ZenleZa.Mox.Security;
using ZenleZa.Mox.BusinessObjects;
using System.Data.SqlClient;
using Podmiot = Forest.Obiekty.Podmiot;
using Dokument = Forest.Obiekty.Dokument;
using DokumentMagazynowy = Forest.Obiekty.DokumentMagazynowy;
using KategoriaDokumentu = Forest.Obiekty.KategoriaDokumentu;
using Uzytkownik = InsERT.Moria.ModelDanych.Uzytkownik;

namespace Forest.Synchronizator.Sfera
{
    /// <summary>
    /// Klasa implementująca wspólny interfejs interakcji z systemami Moria za pomocą biblioteki API
    /// </summary>
    public partial class MoriaSferaApi : ISferaAPI
    {
        /// <summary>
        /// Forest-side database access. It supplies the shop GUID, the automatic-receipt setting,
        /// the receipt number extension and the main warehouse id. It also stores the automatic
        /// receipt once ZamknijPW has saved it, and ends customer edits after a successful save.
        /// </summary>
        ForestDB m_forestDB;
        /// <summary>
        /// Moria-specific handler taken from the constructor argument.
        /// SprawdzIPobierzBrakujaceStanyMagazynowe reads stock levels through it, and
        /// PrzepiszProgramLojalnosciowy takes the connection string for its direct SQL from its
        /// settings.
        /// </summary>
        MoriaDbHandler m_SysZewnDB;
        /// <summary>
        /// Connection object that every manager (IPodmioty, IDokumentySprzedazy, IMagazyny and so
        /// on) is requested from. Loguj assigns it, and UstawOperatora replaces it on each call.
        /// Methods that do not call UstawOperatora use whatever connection is current.
        /// </summary>
        private UnityAdapter m_sfera;
        /// <summary>
        /// Automatic internal receipt that is open in the external system. OtworzPW creates and
        /// saves it, DodajPozycjeDoPW adds lines to it, and ZamknijPW saves it again, then disposes
        /// and clears it. The catch block in WystawDokumentSprzedazy also clears it and deletes the
        /// saved receipt when adding lines fails.
        /// </summary>
        private IPrzychodWewnetrzny m_autoPwMoria;
        /// <summary>
        /// Forest-side copy of the open automatic receipt, built next to m_autoPwMoria. Both fields
        /// must be non-null: DodajPozycjeDoPW throws otherwise, and ZamknijPW returns without doing
        /// anything.
        /// </summary>
        private DokumentMagazynowy m_autoPwForest;
        /// <summary>
        /// Connection settings built by Loguj and passed again on every UstawOperatora call.
        /// Zamknij sets this field and both credential fields to null, so Loguj has to run again
        /// before the next export.
        /// </summary>
        Forest.Common.DB.SystemZewnetrznyUstawienia m_sysZewnUst;
        /// <summary>
        /// Operator login and password kept after Loguj so that UstawOperatora can reconnect with
        /// the same operator.
        /// </summary>
        string m_operatorLogin;
        string m_operatorHaslo;
        int? m_magazyn;

        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Parameterised insert of a participation in the basic loyalty program, with points
        /// starting at 0. PrzepiszProgramLojalnosciowy uses it when the saved customer has no
        /// participation in that program yet.
        /// </summary>
        const string SqlDodajProgramLojalnosciowy = "INSERT INTO ModelDanychContainer.UczestnictwaProgramowLojalnosciowych (NumerKarty, Punkty, Podmiot_Id, ProgramLojalnosciowy_Id) VALUES (@nrKarty, 0, @podmiotId, @programId);";
        /// <summary>
        /// Parameterised update that changes only the card number of an existing participation. The
        /// row is identified by customer id and program id together.
        /// </summary>
        const string SqlEdytujProgramLojalnosciowy = "UPDATE ModelDanychContainer.UczestnictwaProgramowLojalnosciowych SET NumerKarty = @nrKarty WHERE Podmiot_Id = @podmiotId AND ProgramLojalnosciowy_Id = @programId;";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="forestDB">Instancja klasy ForestDB</param>
        /// <param name="sysHandl">Instancja klasy "bazodanowej" systemu Moria</param>
        public MoriaSferaApi(ForestDB forestDB, ISystemZewnetrznyDbHandler sysHandl)
        {
            // The handler must be the Moria-specific type, because stock levels and the connection
            // string come from it. A handler of another type, or null, gives null from the 'as'
            // cast and is rejected with ArgumentException before any field is set.
            MoriaDbHandler moriaDbHandler = sysHandl as MoriaDbHandler;
            if (moriaDbHandler == null)
            {
                throw new ArgumentException("sysHandl");
            }
            m_forestDB = forestDB;
            m_SysZewnDB = moriaDbHandler;
        }

        #region ISferaAPI Members

        /// <summary>
        /// Loguje do systemu Moria
        /// </summary>
        /// <param name="server">serwer SQL</param>
        /// <param name="loginSQL">login SQL</param>
        /// <param name="hasloSQL">hasło SQl</param>
        /// <param name="podmiot">baza podmiotu</param>
        /// <param name="userImie">imię operatora</param>
        /// <param name="userNazwisko">nazwisko operatora</param>
        /// <param name="userHaslo">hasło operatora</param>
        /// <param name="userId">id operatora</param>
        /// <param name="autentykacja">czy autentykacja windows</param>
        /// <param name="magazyn">id magazynu wybranego w definicji</param>
        public void Loguj(string server, string loginSQL, string hasloSQL, string podmiot, string userImie, string userNazwisko, string userHaslo, int userId, int autentykacja, int? magazyn)
        {
            // Maps the interface call onto the private overload. autentykacja equal to 1 selects
            // Windows authentication, and userNazwisko is passed on as the operator login together
            // with userHaslo.
            Loguj(server, loginSQL, hasloSQL, autentykacja == 1, podmiot, userNazwisko, userHaslo, magazyn);
        }

        /// <summary>
        /// Zamyka połączenie z systemem Moria
        /// </summary>
        public void Zamknij()
        {
            // Only the stored settings and credentials are dropped here. The current m_sfera and
            // any open automatic receipt are left as they are.
            m_sysZewnUst = null;
            m_operatorLogin = null;
            m_operatorHaslo = null;
        }

        /// <summary>
        /// Aktualizuje kontrahenta w systemie Moria.
        /// </summary>        
        /// <param name="kontrahentForest">obiekt kontrahenta Forest</param>
        /// <param name="uprawnienieKodKarty">Czy kontrahent posiada uprawnienie Kod karty.</param>
        public void AktualizujKontrahenta(Podmiot kontrahentForest, bool uprawnienieKodKarty)
        {
            // Reconnects as the stored operator before the customer manager is taken, as every
            // export method here does.
            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            var podmiotyManager = m_sfera.GetObject<IPodmioty>();
            // Finds the customer by the external id stored on the Forest record, using
            // FirstOrDefault over all customers. A null or unknown id gives null and leads to the
            // log-only branch below.
            InsERT.Moria.ModelDanych.Podmiot podmiotMoria = podmiotyManager.Dane.Wszystkie().FirstOrDefault(pdm => pdm.Id == kontrahentForest.IdZewn);

            if (podmiotMoria != null)
            {
                // Modyfikuje kontrahenta                        
                IPodmiot podmiot = podmiotyManager.Znajdz(podmiotMoria);

                // The result replaces podmiot because PrzepiszDanePodmiotu may return a different
                // object: for a customer with a PESEL stored as a company, it converts the company
                // into a person and returns the new object.
                podmiot = PrzepiszDanePodmiotu(kontrahentForest, podmiot);

                // A false Zapisz becomes an exception. The exception is built from the object
                // while it is still alive, then the object is disposed and the exception is
                // thrown, so the loyalty data and the Forest edit end below are skipped.
                if (!podmiot.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(podmiot);
                    podmiot.Dispose();
                    throw ex;
                }

                // Loyalty data is written only after the customer has been saved, because
                // PrzepiszProgramLojalnosciowy passes the customer's Id to its SQL and saves the
                // object again itself.
                if (uprawnienieKodKarty)
                {
                    PrzepiszProgramLojalnosciowy(kontrahentForest, podmiot);
                }

                // The Forest edit is closed only after every save has succeeded. Any exception
                // above leaves it open, so the customer can be exported again.
                m_forestDB.F_zakonczEdycjeKontrahenta(kontrahentForest);
            }
            else
            {
                // A customer that is missing in the external system is only logged here, not
                // created. The Forest edit also stays open.
                log.Error(string.Format("Nie znaleziono podmiotu do aktualizacji. Szukany podmiot: {0}", kontrahentForest.Symbol));
            }
        }

        /// <summary>
        /// Dodaje kontrahenta do systemu Moria.
        /// </summary>
        /// <param name="uprawnienieKodKarty">Czy kontrahent posiada uprawnienie Kod karty.</param>
        /// <returns>int Id kontrahenta w systemie Mora</returns>
        public int DodajKontrahenta(Podmiot kontrahent, int poziomCeny, bool uprawnienieKodKarty)
        {
            // Reconnects first, as the other export methods do. Unlike AktualizujKontrahenta, this
            // method never looks for an existing customer, so calling it twice creates two
            // customers.
            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            var podmiotyManager = m_sfera.GetObject<IPodmioty>();
            var poziomyCenManager = m_sfera.GetObject<IPoziomyCen>();
            IPodmiot nowyKontrahent = null;
            // An unknown price level id gives null. The new customer then keeps whatever price
            // level it was created with, because the assignment below is skipped.
            InsERT.Moria.ModelDanych.PoziomCen poziomCenMoria = poziomyCenManager.Dane.Wszystkie().FirstOrDefault(pc => pc.Id == poziomCeny);

            // A non-empty PESEL creates a person, otherwise a company. PrzepiszDanePodmiotu uses
            // the same test to decide whether it fills person fields or company fields.
            if (!string.IsNullOrEmpty(kontrahent.PESEL))
            {
                nowyKontrahent = podmiotyManager.UtworzOsobe();
            }
            else
            {
                nowyKontrahent = podmiotyManager.UtworzFirme();
            }

            // Dodaje kontrahenta
            nowyKontrahent = PrzepiszDanePodmiotu(kontrahent, nowyKontrahent);

            if (poziomCenMoria != null)
            {
                // The price level is set after the data is copied and before the first save.
                nowyKontrahent.Dane.PoziomCen = poziomCenMoria;
            }

            // A failed save is turned into an exception and the new object is disposed. Nothing
            // has been stored at that point, and the loyalty step is skipped.
            if (!nowyKontrahent.Zapisz())
            {
                var ex = MoriaKonektor.Instance.StworzWyjatek(nowyKontrahent);
                nowyKontrahent.Dispose();
                throw ex;
            }

            if (uprawnienieKodKarty)
            {
                // The customer is saved before the loyalty SQL runs, so the row can point at the
                // new customer's Id.
                PrzepiszProgramLojalnosciowy(kontrahent, nowyKontrahent);
            }

            // Id assigned by the save. The caller can keep it as the external id that
            // AktualizujKontrahenta later searches for.
            return nowyKontrahent.Dane.Id;
        }

        /// <summary>
        /// Sprawdza czy kontrahent istnieje w Subiekcie.
        /// </summary>        
        /// <param name="NIP">Numer NIP kontrahenta</param>
        public bool SprawdzCzyIstniejeNIP(string NIP)
        {
            // Reads all customers without reconnecting first, so it uses whatever connection Loguj
            // or the last UstawOperatora left.
            var podmioty = m_sfera.GetObject<IPodmioty>().Dane.Wszystkie();
            // True when either the formatted or the raw NIP is exactly equal to the argument. No
            // normalisation is done here, so the caller must pass the form it expects to match,
            // with or without separators.
            return podmioty.Any(pdm => pdm.NIPSformatowany.Equals(NIP) || pdm.NIP.Equals(NIP));
        }

        /// <summary>
        /// Wystawia nowy dokument sprzedaży
        /// </summary>
        /// <param name="definicja">Definicja synchronizacyjna dokumentu</param>
        /// <param name="dokument">Obiekt dokumentu do wystawienia</param>
        /// <param name="miejsceWystawienia">Miejsce wystawienia dokumentu</param>
        /// <param name="magazyn">Magazyn z dokumentu</param>
        /// <param name="kasa">Kasa z dokumentu</param>
        /// <param name="info">Ewentualna Informacja </param>
        public void WystawDokumentSprzedazy(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja, Dokument dokument, string miejsceWystawienia, 
            int magazyn, int? kasa, out string info)
        {
            log.Error(string.Format("Rozpoczęto wysyłanie dokumentu {0} do systemu handlowego.", dokument.NumerPelny));
            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            //Posortowanie pozycji, aby podążać zgodnie z ich kolejnością
            dokument.Pozycje.Sort(new SystemZewnetrznyDbHandlerBase.PozycjeComparer());

            //Reset zmiennej informacji
            info = string.Empty;

            // doc is the object that finally unregisters and disposes. encjaDokumentu is its data
            // entity. encjaDokumentuPowiazanego is the related sales document found by the Forest
            // link. dokumentPowiazanyBO is that related document's business object, taken from the
            // same unit of work in the retail branch.
            IObiektBiznesowy doc = null;
            DokumentHandlowy encjaDokumentu = null;
            DokumentDS encjaDokumentuPowiazanego = null;
            IDokumentSprzedazy dsObiekt = null;
            IDokumentSprzedazy dokumentPowiazanyBO = null;

            //Konfiguracje
            Konfiguracja konfiguracjaDokumentu = PobierzKonFiguracjeDokumentu(
                dokument,
                m_sfera.GetObject<IKonfiguracje>());

            //Menadżery
            var dokSpManager = m_sfera.GetObject<IDokumentySprzedazy>();
            var asortymentyManager = m_sfera.GetObject<IAsortymenty>();
            var magazynyManager = m_sfera.GetObject<IMagazyny>();
            var statusyManager = m_sfera.GetObject<IStatusyDokumentow>();
            var kategorieManager = m_sfera.GetObject<IKategorieDokumentow>();
            var stanowiskaKasoweManager = m_sfera.GetObject<IStanowiskaKasowe>();
            var kasyManager = m_sfera.GetObject<IKasy>();
            var podmiotyManager = m_sfera.GetObject<IPodmioty>();

            //Encje
            IPlatnosciNaDokumencieHandlowym platnosciHandlowe = null;
            // Null for an unknown warehouse id, in which case the new document gets a null
            // warehouse.
            var magazynMoria = magazynyManager.Dane.Wszystkie().FirstOrDefault(mag => mag.Id == magazyn);

            // A linked Forest document must already exist in the external system by its external
            // id. Otherwise the export stops before any business object is created, so finally has
            // nothing to dispose.
            if (dokument.Powiazany != null)
            {
                log.Error(string.Format("Wyszukiwanie dokumentu powiązanego o Id: {0}", dokument.Powiazany.IdZewn));
                encjaDokumentuPowiazanego = dokSpManager.Dane.Wszystkie().FirstOrDefault(dok => dok.Id == dokument.Powiazany.IdZewn);

                if (encjaDokumentuPowiazanego == null)
                {
                    var komunikat = string.Format("Nie znaleziono dokumentu powiązanego z {0}.", dokument.NumerPelny);
                    log.Error(komunikat);
                    throw new Exception(komunikat);
                }
            }

            // From here on, finally turns automatic promotions back on, unregisters the new and
            // the related document, and disposes doc. This happens on success, on an early return
            // and on an exception.
            try
            {
                //Do filtrowania towarów, które przy przeliczeniu na barku trwałości stanu magazynowego będą wymagały utworzenia PW
                var pozycjePwDict = new Dictionary<PozycjaDokumentu, decimal>();

                // Credit notes take a separate path. An already exported note is only cancelled
                // when Forest asks for it. Otherwise a correction is built, either against the
                // related document's quantities still in effect or, with no related document, from
                // data typed in by hand.
                if (dokument.Typ == Dokument.TypDokumentuEnum.NotaKredytowaVAT)
                {
                    IKorektaDokumentuSprzedazy Korekta = null;
                    IKorektyDokumentowSprzedazy korektyDokumentowSprzedazyDaneDomyslne = m_sfera.GetObject<IKorektyDokumentowSprzedazy>();

                    // A document counts as already exported only when it has both a full number
                    // and a positive external id. When the id is found, the document is not
                    // rebuilt: it is cancelled if requested and the method returns.
                    if (!string.IsNullOrEmpty(dokument.NumerPelny) && dokument.IdZewn > 0)
                    {
                        if (korektyDokumentowSprzedazyDaneDomyslne.Dane.Wszystkie().Any(dok => dok.Id == dokument.IdZewn))
                        {
                            log.Error("Dokument jest już utworzony.");
                            // The same id is searched a second time to get the entity that Znajdz
                            // turns into an editable correction.
                            Korekta = korektyDokumentowSprzedazyDaneDomyslne.Znajdz(korektyDokumentowSprzedazyDaneDomyslne.Dane.Wszystkie().First(dok => dok.Id == dokument.IdZewn));

                            if (dokument.StatusUniewaznienia == StatusUniewaznienia.DoUniewaznieniaWForest)
                            {
                                UniewaznijDokument(Korekta, Korekta.Dane, dokument, statusyManager);
                            }

                            log.Error(string.Format("Zakończono edycję dokumentu {0}.", dokument.NumerPelny));

                            // The early return leaves doc null, so finally has nothing to
                            // unregister or dispose for this path.
                            return;
                        }
                    }

                    // Keyed by the line number (LP) of the corrected document. The value pairs the
                    // quantity still in effect after earlier corrections with the original line.
                    Dictionary<int, Tuple<decimal, PozycjaDokumentu>> pozycjeDoKorekty = new Dictionary<int, Tuple<decimal, PozycjaDokumentu>>();

                    // The correction reason is resolved once and set on every line below.
                    var priorzyczynyKorektManager = m_sfera.GetObject<IPrzyczynyKorekt>();

                    // ustawienie przyczyny korekty na podstawie RodzajuZwrotu
                    var przyczynaKorekty = KonwertujPrzyczyneKorekty(
                        priorzyczynyKorektManager,
                        dokument.RodzajZwrotu);

                    // The correction is created with the configuration from
                    // PobierzKonFiguracjeDokumentu and becomes doc, so finally disposes it.
                    Korekta = korektyDokumentowSprzedazyDaneDomyslne.Utworz(konfiguracjaDokumentu);
                    Korekta.ZignorujZwrocCalosc = true;
                    doc = Korekta;
                    encjaDokumentu = Korekta.Dane;
                    encjaDokumentu.Magazyn = magazynMoria;
                    platnosciHandlowe = Korekta.Platnosci;
                    // The receiver name is the Forest customer name, or empty when there is none;
                    // it is never null.
                    Korekta.Dane.Odebral = string.IsNullOrEmpty(dokument.ImieNazwiskoKlienta) ? string.Empty : dokument.ImieNazwiskoKlienta;

                    //tworzenie list pozycji korygowanych (Id, RLp) i ilości do skorygowania
                    if (encjaDokumentuPowiazanego != null)
                    {
                        // Builds the lookup from the related document's original lines only. Each
                        // line's chain of corrections is folded into the quantity below.
                        foreach (PozycjaDokumentu poz in encjaDokumentuPowiazanego.Pozycje)
                        {
                            decimal ilosc = poz.Ilosc;

                            // Walks the chain of earlier corrections. Example: an original 5
                            // corrected by -2 and then by -1 gives 5 + (-2) + (-1) = 2 still in
                            // effect.
                            for (PozycjaKorekty pozKor = poz.PozycjaKorygujaca; pozKor != null; pozKor = pozKor.PozycjaKorygujaca)
                            {
                                ilosc += pozKor.IloscRoznica;
                            }

                            // Dictionary.Add throws ArgumentException on a repeated LP, so the
                            // related document's line numbers must be unique.
                            pozycjeDoKorekty.Add(poz.LP, new Tuple<decimal, PozycjaDokumentu>(ilosc, poz));
                        }

                        // Linking the corrected document and its trade transaction ties this
                        // correction to the original sale instead of to typed-in data.
                        Korekta.Dane.DokumentKorygowany = encjaDokumentuPowiazanego;
                        Korekta.Dane.TransakcjaHandlowa = encjaDokumentuPowiazanego.TransakcjaHandlowa;
                    }
                    else
                    {
                        //Wypełnienie parametrów korygowanego dokumentu
                        Korekta.Dane.DaneKorygowanego.DataKorygowanego = dokument.DataSprzedazyPowiazanego != null ? dokument.DataSprzedazyPowiazanego.Value.Date : DateTime.Today;
                        // Without a related document, the corrected document's number is taken
                        // from the Forest remarks field, its date from the related sale date (or
                        // today), and its place of issue from the argument.
                        Korekta.Dane.DaneKorygowanego.NumerKorygowanego = dokument.Uwagi;
                        Korekta.Dane.DaneKorygowanego.MiejsceWystawieniaKorygowanego = miejsceWystawienia;
                    }

                    // The customer is set only for an individual Forest customer, and only while
                    // the correction has no corrected document id; see UstawKontrahenta.
                    UstawKontrahenta(podmiotyManager, dokument, encjaDokumentu);
                    log.Error("Dodawanie pozycji dokumentu zwrotu.");
                    foreach (var pozForest in dokument.Pozycje)
                    {
                        // KorygujeLp links a Forest line to a line of the related document.
                        // Without a related document the map is empty, so every line goes to the
                        // free-standing branch.
                        Tuple<decimal, PozycjaDokumentu> tup = pozycjeDoKorekty.ContainsKey(pozForest.KorygujeLp) ? pozycjeDoKorekty[pozForest.KorygujeLp] : null;
                        PozycjaDokumentu pozycjaKorygowana = tup != null ? tup.Item2 : null;
                        PozycjaKorekty poz = null;

                        if (pozycjaKorygowana != null)
                        {
                            // The second argument is the quantity in effect minus the Forest
                            // returned quantity. With 2 still in effect and 1 returned in Forest,
                            // 2 - 1 = 1 is passed.
                            poz = Korekta.Pozycje.Dodaj(pozycjaKorygowana, tup.Item1 - pozForest.Ilosc);
                        }
                        else
                        {
                            var asortyment = ZnajdzAsortyment(asortymentyManager, pozForest);
                            // A line with no corrected counterpart is added with quantity 0 in the
                            // item's base unit. IloscOriginalna gets the Forest quantity, so
                            // before is Ilosc and after is 0.
                            poz = Korekta.Pozycje.Dodaj(asortyment, decimal.Zero, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                            poz.IloscOryginalna = pozForest.Ilosc;
                            poz.Ilosc = decimal.Zero;
                        }

                        // Every line of the correction gets the same reason, derived from
                        // RodzajZwrotu.
                        poz.PrzyczynaKorekty = przyczynaKorekty;

                        // A unit stock cost is copied from Forest (0 when Forest has none) only
                        // for free-standing corrections of items that keep stock levels, have a
                        // known subtype and that subtype is not 1.
                        if (encjaDokumentuPowiazanego == null
                            && poz.AsortymentAktualny != null
                            && poz.AsortymentAktualny.Rodzaj != null
                            && poz.AsortymentAktualny.Rodzaj.StanyMagazynowe
                            && poz.AsortymentAktualny.Rodzaj.Podrodzaj != null
                            && poz.AsortymentAktualny.Rodzaj.Podrodzaj.Value != 1)
                        {
                            poz.JednostkowyKosztMagazynowy = pozForest.Koszt ?? pozForest.Koszt ?? decimal.Zero;
                        }
                    }
                }
                else if (dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT
                    || dokument.Typ == Dokument.TypDokumentuEnum.FakturaUproszczona
                    || dokument.Typ == Dokument.TypDokumentuEnum.ParagonFiskalny
                    || dokument.Typ == Dokument.TypDokumentuEnum.ParagonFiskalnyImienny
                    || dokument.Typ == Dokument.TypDokumentuEnum.SprzedazDetaliczna)
                {
                    // Invoices, receipts and retail sales. An exported document only gets its
                    // fiscal status updated, or is cancelled. Otherwise a new sales document is
                    // created, filled with lines and payments, optionally backed by an automatic
                    // receipt, saved, and its id and number go back to Forest.
                    dsObiekt = null;

                    // Same existence rule as for credit notes: both a full number and a positive
                    // external id are needed.
                    if (!string.IsNullOrEmpty(dokument.NumerPelny) && dokument.IdZewn > 0)
                    {
                        if (dokSpManager.Dane.Wszystkie().Any(dok => dok.Id == dokument.IdZewn))
                        {
                            log.Error("Dokument jest już utworzony.");
                            dsObiekt = dokSpManager.Znajdz(dokSpManager.Dane.Wszystkie().First(dok => dok.Id == dokument.IdZewn));

                            if (dokument.StatusUniewaznienia == StatusUniewaznienia.DoUniewaznieniaWForest)
                            {
                                UniewaznijDokument(dsObiekt, dsObiekt.Dane, dokument, statusyManager);
                            }
                            else
                            {
                                //aktualizacja znacznika wysłania do systemu uczciwych kas
                                dsObiekt.Dane.StatusFiskalizacji = (byte)KonwertujStatusFiskalizacji(dokument);

                                // For an existing document only the updated fiscalisation status
                                // is saved; the lines and payments stay as they are.
                                if (!dsObiekt.Zapisz())
                                {
                                    var ex = MoriaKonektor.Instance.StworzWyjatek(dsObiekt);
                                    dsObiekt.Dispose();
                                    throw ex;
                                }
                            }

                            log.Error(string.Format("Zakończono edycję dokumentu {0}.", dokument.NumerPelny));

                            // doc is still null on this return, so finally skips unregistering and
                            // disposing.
                            return;
                        }
                    }

                    // The new sales document becomes doc, so finally handles it on every path from
                    // here on.
                    dsObiekt = dokSpManager.Utworz(konfiguracjaDokumentu);
                    doc = dsObiekt;
                    (doc as IDokumentBlokowanySubiektSprint).Zarejestruj_SubiektSprint(m_forestDB.F_zwrocGuidSklepu().Item2);
                    (doc as IZastosowaniePromocji).WylaczAutoPromocje = true;
                    // Just before this, the document was registered with the shop GUID from Forest
                    // and automatic promotions were turned off, so the lines keep Forest prices.
                    // Finally reverses both.
                    encjaDokumentu = dsObiekt.Dane;
                    encjaDokumentu.Magazyn = magazynMoria;
                    platnosciHandlowe = dsObiekt.Platnosci;
                    // A retail sale either copies a related receipt and edits the copied lines, or
                    // adds the positive Forest lines to a blank document. Lines marked for removal
                    // are removed after the loop.
                    if (dokument.Typ == Dokument.TypDokumentuEnum.SprzedazDetaliczna)
                    {
                        List<PozycjaDokumentu> pozycjeDoUsuniecia = new List<PozycjaDokumentu>();
                        UstawKontrahenta(podmiotyManager, dokument, encjaDokumentu);
                        // The same recalculation mode constant is set for the invoice branch
                        // below.
                        encjaDokumentu.OperacjePrzeliczaniaPozycji = MoriaDbHandler.VAT_BRUTTO;
                        if (encjaDokumentuPowiazanego != null)
                        {
                            // Fills the new document from the related receipt. The receipt's
                            // business object is then found among the participants of the same
                            // unit of work by its id.
                            dsObiekt.WypelnijNaPodstawieDS(encjaDokumentuPowiazanego);
                            dokumentPowiazanyBO = (dsObiekt as IGetUnitOfWork).UnitOfWork.Participants.OfType<DokumentSprzedazyBO>().FirstOrDefault(b => b.Dane.Id == encjaDokumentuPowiazanego.Id);
                            if (dokumentPowiazanyBO != null)
                            {
                                // Reflection reads a non-public instance field by name. If no such
                                // field exists, fieldInfo is null and the warehouse checks below
                                // are skipped without an error.
                                var fieldInfo = dokumentPowiazanyBO.GetType().GetField("_subiektSprintWalidator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                                (dokumentPowiazanyBO as IDokumentBlokowanySubiektSprint).Zarejestruj_SubiektSprint(m_forestDB.F_zwrocGuidSklepu().Item2);
                                if (fieldInfo != null)
                                {
                                    // After the related document is registered with the shop GUID,
                                    // the validator checks its warehouse and then the warehouse of
                                    // each line that has one set.
                                    var walidatorSSF = fieldInfo.GetValue(dokumentPowiazanyBO) as WalidatorSubiektaSprinta;
                                    walidatorSSF.WalidujMagazyn(dokumentPowiazanyBO.Dane, dokumentPowiazanyBO.Dane.Magazyn, false, false);
                                    foreach (var poz in dokumentPowiazanyBO.Dane.Pozycje.Where(p => p.Magazyn != null))
                                    {
                                        walidatorSSF.WalidujMagazyn(poz, poz.Magazyn, false, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a related receipt, the Forest remarks become the external
                            // number and the argument becomes the place of issue.
                            encjaDokumentu.NumerZewnetrzny = dokument.Uwagi;
                            encjaDokumentu.MiejsceWydaniaWystawienia = miejsceWystawienia;
                        }

                        if (encjaDokumentuPowiazanego == null)
                        {
                            log.Error("Dodawanie pozycji faktury detalicznej do nieistniejącego paragonu.");
                            // Lines with zero or negative quantity are not added. Example: Forest
                            // lines of 2, 0 and -1 give a single line of 2.
                            foreach (var pozForest in dokument.Pozycje.Where(poz => poz.Ilosc > 0))
                            {
                                var asortyment = ZnajdzAsortyment(asortymentyManager, pozForest);
                                dsObiekt.Pozycje.Dodaj(asortyment, pozForest.Ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                            }
                        }
                        else
                        {
                            log.Error("Edycja pozycji faktury detalicznej powiązanej z istniejącym paragonem.");
                            // Each copied line is matched to the Forest line for the same item
                            // whose KorygujeLp equals the copied LP; when several match, the
                            // highest Forest Lp wins. No match, or a quantity of 0 or below, marks
                            // the copied line for removal; otherwise its quantity is overwritten.
                            foreach (PozycjaDokumentu pozFsd in dsObiekt.Dane.Pozycje)
                            {
                                var pozForest = dokument.Pozycje
                                    .Where(poz => poz.Towar.Id == pozFsd.AsortymentAktualnyId && poz.KorygujeLp == pozFsd.LP)
                                    .OrderByDescending(poz => poz.Lp)
                                    .FirstOrDefault();
                                if (pozForest != null)
                                {
                                    if (pozForest.Ilosc <= 0)
                                    {
                                        pozycjeDoUsuniecia.Add(pozFsd);
                                    }
                                    else
                                    {
                                        pozFsd.Ilosc = pozForest.Ilosc;
                                    }
                                }
                                else if (pozForest == null)
                                {
                                    pozycjeDoUsuniecia.Add(pozFsd);
                                }
                            }
                        }

                        // Removal happens after the loop so the collection being enumerated above
                        // is not changed during enumeration.
                        foreach (var pozFsdDoUsuniecia in pozycjeDoUsuniecia)
                        {
                            dsObiekt.Dane.Pozycje.Remove(pozFsdDoUsuniecia);
                        }
                    }
                    else
                    {
                        //aktualizacja znacznika wysłania do systemu uczciwych kas
                        dsObiekt.Dane.StatusFiskalizacji = (byte)KonwertujStatusFiskalizacji(dokument);

                        // A buyer id is copied only for VAT invoices whose id type is neither none
                        // nor receipt and whose number is not empty. KonwertujRodzajIdNabywcy maps
                        // NIP and VAT to Indywidualnie and PESEL to Inny.
                        if (dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT &&
                            dokument.TypNrIdentNabywcy != TypNumeruIdNabywcy.Brak &&
                            dokument.TypNrIdentNabywcy != TypNumeruIdNabywcy.Paragon &&
                            !string.IsNullOrEmpty(dokument.NrIdentNabywcy))
                        {
                            encjaDokumentu.IdentyfikatorKontrahenta = dokument.NrIdentNabywcy;
                            encjaDokumentu.SposobWskazaniaKontrahenta = (byte)KonwertujRodzajIdNabywcy(dokument.TypNrIdentNabywcy);
                        }

                        // When automatic receipts are off, a line short of stock puts the document
                        // into deferred execution instead of being reported for a receipt.
                        bool generujPW = m_forestDB.CzyGenerowacPW();

                        UstawKontrahenta(podmiotyManager, dokument, encjaDokumentu);
                        encjaDokumentu.OperacjePrzeliczaniaPozycji = MoriaDbHandler.VAT_BRUTTO;

                        // Entry and sale dates take the Forest opening date with the time cut off.
                        // The values are assigned only when they differ.
                        if (encjaDokumentu.DataWprowadzenia != dokument.DataOtwarcia.Date) encjaDokumentu.DataWprowadzenia = dokument.DataOtwarcia.Date;
                        if (encjaDokumentu.DataSprzedazy != dokument.DataOtwarcia.Date) encjaDokumentu.DataSprzedazy = dokument.DataOtwarcia.Date;

                        log.Error("Dodawanie pozycji dokumentu sprzedaży.");
                        foreach (var pozForest in dokument.Pozycje)
                        {
                            // Each call adds one line. It returns that line with its missing
                            // quantity only when a receipt should cover it. Keys are the lines
                            // just added, so Add does not see repeats.
                            KeyValuePair<PozycjaDokumentu, decimal>? temp = DodajPozycjeDokumentuSprzedazy(dsObiekt, pozForest, asortymentyManager, statusyManager, dokument.CennikNettoBrutto, generujPW);
                            if (temp.HasValue)
                            {
                                pozycjePwDict.Add(temp.Value.Key, temp.Value.Value);
                            }
                        }
                    }

                    encjaDokumentu.SposobSortowaniaPozycji = 0;
                    //przez to, że dodawane były wszystkie pozycje - nie używając funkcji DodajRabatiRealizacjeDoDs to sortowanie nie działa - jest w tej funkcji
                    //sortowanie było z jakiś względów bardzo przydatne - brzmi ono: w pierwszej kolejności pokazuj rabaty
                    if (dokument.Kategoria != null)
                    {
                        // Brak maps to no category. Any other category is looked up by id and
                        // becomes null when it is not found.
                        encjaDokumentu.KategoriaDokumentu = (dokument.Kategoria == KategoriaDokumentu.Brak)
                            ? null : kategorieManager.Dane.Wszystkie().FirstOrDefault(k => k.Id == dokument.Kategoria.Id);
                    }
                    else
                    {
                        encjaDokumentu.KategoriaDokumentu = null;
                    }

                    // Setup StanowiskoKasowe
                    if (dokument.Typ != Dokument.TypDokumentuEnum.SprzedazDetaliczna)
                    {
                        // Non-retail documents get the first stand of the given cash register. An
                        // unknown register, or one without stands, leaves the stand unset.
                        if (kasa != null)
                        {
                            var kasaMoria = kasyManager.Dane.Wszystkie().FirstOrDefault(k => k.Id == kasa.Value);
                            if (kasaMoria != null)
                            {
                                var stanowisko = kasaMoria.Stanowiska.FirstOrDefault();

                                if (stanowisko != null)
                                {
                                    encjaDokumentu.StanowiskoKasowe = stanowisko;
                                }
                            }
                        }
                    }

                    // Invoice remarks always carry the Forest id: with id 42, empty remarks become
                    // 'Id: 42' and remarks 'ABC' become 'ABC; Id: 42'. For other types the remarks
                    // are copied unchanged.
                    string uwagi = dokument.Uwagi;
                    if ((dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT
                         || dokument.Typ == Dokument.TypDokumentuEnum.FakturaUproszczona
                         || dokument.Typ == Dokument.TypDokumentuEnum.FakturaKorektaVAT)
                        && string.IsNullOrEmpty(uwagi))
                    {
                        uwagi = string.Format("Id: {0}", dokument.Id);
                    }
                    else if (dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT
                             || dokument.Typ == Dokument.TypDokumentuEnum.FakturaUproszczona
                             || dokument.Typ == Dokument.TypDokumentuEnum.FakturaKorektaVAT)
                    {
                        uwagi = string.Format("{0}; Id: {1}", uwagi, dokument.Id);
                    }
                    encjaDokumentu.Uwagi = uwagi;


                    //lokalizacja
                    var przeliczalneDsObiekt = doc as IPrzelicz;
                    // Recalculates only when the object reports that it needs it, before staff,
                    // places, numbers and payments are set.
                    if (przeliczalneDsObiekt != null)
                        if (przeliczalneDsObiekt.WymagaPrzeliczenia)
                            przeliczalneDsObiekt.Przelicz();

                    //WYSTAWIL
                    var uzytkownicyManager = m_sfera.GetObject<IUzytkownicy>();
                    // The Forest user is mapped by id through the hash rule in ZnajdzUzytkownika.
                    // The person is set only when the matched user has one, and that user's
                    // default branch becomes the candidate place of entry.
                    var wystawil = ZnajdzUzytkownika(dokument.Wystawil.Id, uzytkownicyManager);
                    JednostkaOrganizacyjna defaultJednOrg = null;
                    if (wystawil != null && wystawil.Osoba != null) // Match
                    {
                        encjaDokumentu.WystawilaOsoba = wystawil.Osoba;
                        if (wystawil.DomyslnyOddzial != null)
                        {
                            defaultJednOrg = wystawil.DomyslnyOddzial;
                        }
                    }
                    // With no branch from the issuing user, the default branch of the logged-in
                    // operator is used when an operator is present.
                    if (defaultJednOrg == null)
                    {
                        JednostkaOrganizacyjna operatorDomyslnyOddzial = m_sfera.GetObject<ILoginContext>().Operator != null ? ZnajdzUzytkownika(m_sfera.GetObject<ILoginContext>().Operator.Id, uzytkownicyManager).DomyslnyOddzial : null;
                        if (operatorDomyslnyOddzial != null)
                        {
                            defaultJednOrg = operatorDomyslnyOddzial;
                        }
                    }
                    // While the place of entry and the branch's first sale point are assigned, the
                    // flags named for not setting price and discount are raised. Finally clears
                    // them even if an assignment throws.
                    if (defaultJednOrg != null)
                    {
                        var bObiektCena = doc as ICena;
                        var bObiektRabat = doc as IRabat;
                        //fix do MOKG-3295 - Blokujemy ceny i rabaty za pomocą odpowiednich marker-interfejsów
                        if (bObiektCena != null)
                            bObiektCena.NieUstawiajCeny = true;
                        if (bObiektRabat != null)
                            bObiektRabat.NieUstawiajRabatu = true;
                        try
                        {
                            encjaDokumentu.MiejsceWprowadzenia = defaultJednOrg;
                            encjaDokumentu.MiejsceSprzedazy = defaultJednOrg.MiejscaSprzedazy.FirstOrDefault();
                        }
                        finally
                        {
                            if (bObiektCena != null)
                                bObiektCena.NieUstawiajCeny = false;
                            if (bObiektRabat != null)
                                bObiektRabat.NieUstawiajRabatu = false;
                        }
                    }

                    // The number and its extension come from Forest. An undetermined document type
                    // keeps the number the document already has.
                    encjaDokumentu.NumerWewnetrzny.RozszerzenieNumeru = dokument.NumerRozszerzenie;

                    if (dokument.Typ != Dokument.TypDokumentuEnum.NieokreslonyDokumentHandlowy)
                        encjaDokumentu.NumerWewnetrzny.Numer = dokument.Numer;


                    //musi być po ustawieniu numeru
                    if (encjaDokumentu.DataWprowadzenia != dokument.DataOtwarcia.Date) encjaDokumentu.DataWprowadzenia = dokument.DataOtwarcia.Date;

                    // Everything in this block is skipped only for a correction invoice with a
                    // related document. All other documents get their place and date of issue, the
                    // sale-date sync flag, a sale date and their payments.
                    if (!(dokument.Typ == Dokument.TypDokumentuEnum.FakturaKorektaVAT &&
                        encjaDokumentuPowiazanego != null))
                    {
                        encjaDokumentu.MiejsceWydaniaWystawienia = miejsceWystawienia;
                        // The issue date is the Forest opening date. For a correction invoice it
                        // is the related sale date, or the opening date when that is unknown.
                        encjaDokumentu.DataWydaniaWystawienia = (dokument.Typ != Dokument.TypDokumentuEnum.FakturaKorektaVAT) ? dokument.DataOtwarcia.Date : (dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia).Date;
                        encjaDokumentu.SynchronizacjaDatySprzedazy = 1;
                        // VAT invoices and correction invoices with a related sale date use that
                        // date as sale date; other documents use the opening date.
                        if ((dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT || dokument.Typ == Dokument.TypDokumentuEnum.FakturaKorektaVAT) &&
                            dokument.DataSprzedazyPowiazanego != null)
                        {
                            encjaDokumentu.DataSprzedazy = dokument.DataSprzedazyPowiazanego.Value.Date;
                        }
                        else if (encjaDokumentu.DataSprzedazy != dokument.DataOtwarcia.Date) encjaDokumentu.DataSprzedazy = dokument.DataOtwarcia.Date;


                        if (platnosciHandlowe != null)
                        {
                            var formyPlatnosciManager = m_sfera.GetObject<InsERT.Moria.Kasa.IFormyPlatnosci>();
                            var typyPlatnosciManager = m_sfera.GetObject<InsERT.Moria.Kasa.ITypyPlatnosci>();

                            // Card payment. With a linked form id that exact form is used.
                            // Otherwise the first sales form is used whose type has Odroczony
                            // false, Gotowkowy false, Cesyjny true and Kasowy true.
                            if (dokument.Karta > 0)
                            {
                                if (dokument.PowiazanaKarta.HasValue)
                                {
                                    DodajPlatnosc(formyPlatnosciManager, platnosciHandlowe, dokument.Karta, dokument.PowiazanaKarta.Value, "Karta płatnicza");
                                }
                                else
                                {
                                    DodajPlatnosc(formyPlatnosciManager, platnosciHandlowe, null, dokument.Karta, false, false, true, true, "Karta płatnicza");
                                }
                            }

                            // Instalments follow the same rule as card payments, but the fallback
                            // requires Kasowy false.
                            if (dokument.RatyEksport > 0)
                            {
                                if (dokument.PowiazanaRaty.HasValue)
                                {
                                    DodajPlatnosc(formyPlatnosciManager, platnosciHandlowe, dokument.RatyEksport, dokument.PowiazanaRaty.Value, "Kredyt");
                                }
                                else
                                {
                                    DodajPlatnosc(formyPlatnosciManager, platnosciHandlowe, null, dokument.RatyEksport, false, false, true, false, "Kredyt");
                                }
                            }

                            // Trade credit. With a day count, the deferred payment is added by
                            // amount and days. Otherwise the first deferred, non-cash sales form
                            // with Cesyjny and Kasowy false is used, and when none is found the
                            // export stops.
                            if (dokument.Kredyt > 0)
                            {
                                if (dokument.KredytDni.HasValue)
                                {
                                    platnosciHandlowe.DodajPlatnoscOdroczona(dokument.Kredyt, dokument.KredytDni.Value);
                                }
                                else
                                {
                                    var formaPlatnosci = formyPlatnosciManager.Dane.Wszystkie().FirstOrDefault(fp => fp.TypPlatnosci.Odroczony == true && fp.TypPlatnosci.Gotowkowy == false && fp.TypPlatnosci.Cesyjny == false && fp.TypPlatnosci.Kasowy == false && fp.TypPlatnosci.Sprzedazy == true);

                                    if (formaPlatnosci != null)
                                    {
                                        platnosciHandlowe.DodajPlatnoscOdroczona(formaPlatnosci, dokument.Kredyt);
                                    }
                                    else
                                    {
                                        throw new Exception("Nie znaleziono formy płatności odroczonej.");
                                    }
                                }
                            }

                            // Cash uses the first immediate sales form with Gotowkowy true,
                            // Cesyjny false and Kasowy true.
                            if (dokument.GotowkaEksport > 0)
                            {
                                DodajPlatnosc(formyPlatnosciManager, platnosciHandlowe, null, dokument.GotowkaEksport, false, true, false, true, "Gotówka");
                            }

                            // A transfer needs a form whose type is the default 'paid by transfer'
                            // type; when no such form exists the export stops.
                            if (dokument.Przelew > 0)
                            {
                                var formaPlatnosci = formyPlatnosciManager.Dane.Wszystkie().FirstOrDefault(fp => fp.TypPlatnosci.Id == typyPlatnosciManager.DaneDomyslne.ZaplaconoPrzelewem.Id);

                                if (formaPlatnosci != null)
                                {
                                    platnosciHandlowe.DodajPlatnoscNatychmiastowa(formaPlatnosci, dokument.Przelew);
                                }
                                else
                                {
                                    throw new Exception("Nie znaleziono w systemie handlowym formy płatności typu \"Zapłacono przelewem\". Należy dodać taką formę płatności w słowniku form płatności Subiekta nexo");
                                }
                            }

                            // The absolute sum of the payments added above, compared below with
                            // the document value to absorb rounding differences.
                            decimal sumaPlatnosci = Math.Abs(encjaDokumentu.PlatnosciDokumentow.Sum(pl => pl.KwotaDokumentu));
                            // When the document value is negative, all the payments just added are
                            // dropped and replaced by one default immediate payment for the
                            // document amount.
                            if ((encjaDokumentu.Wartosc.BruttoPoRabacie +
                                encjaDokumentu.WartoscNPONettoPoRabacie) < 0)
                            {
                                encjaDokumentu.PlatnosciDokumentow.Clear();

                                platnosciHandlowe.DodajDomyslnaPlatnoscNatychmiastowaNaKwoteDokumentu();
                            }
                            else
                            {
                                // The target value is gross after discount plus untaxed extra
                                // charges plus packaging issued minus packaging received, taken as
                                // an absolute value. When untaxed items are not included in the
                                // value, their net minus the packaging balance is added in
                                // absolute terms.
                                decimal wartoscDokZwrotu = Math.Abs(encjaDokumentu.Wartosc.BruttoPoRabacie +
                                                            encjaDokumentu.WartoscDodatkowychOplatNieopodatkowanych +
                                                            encjaDokumentu.WartoscOpakowanWydanych -
                                                            encjaDokumentu.WartoscOpakowanPrzyjetych);
                                if (!encjaDokumentu.DodajNieopDoWartosci)
                                {
                                    wartoscDokZwrotu +=
                                        Math.Abs(encjaDokumentu.WartoscNPONettoPoRabacie -
                                        (encjaDokumentu.WartoscOpakowanWydanych - encjaDokumentu.WartoscOpakowanPrzyjetych));
                                }

                                string info2 = string.Empty;
                                // The difference goes onto the first payment and the others stay
                                // as they are. Example: payments 100.00 and 50.00 against a value
                                // of 150.01 turn the first into 100.01; against 149.99 into 99.99.
                                // A first payment that falls to zero or below is removed.
                                var platnoscNaPoczatku = encjaDokumentu.PlatnosciDokumentow.FirstOrDefault();
                                //Należy zmniejszyć bądź zwiększyć kwotę pierwszej płatności o różnicę jeżeli jest jakaś konieczna przy zachowaniu pozostałych
                                if (sumaPlatnosci < wartoscDokZwrotu)
                                {
                                    platnoscNaPoczatku.KwotaDokumentu += wartoscDokZwrotu - sumaPlatnosci;
                                    platnoscNaPoczatku.KwotaPlatnosci = platnoscNaPoczatku.KwotaDokumentu;
                                    info2 = string.Format("Ze względu na różnice w zaokrągleniu wartość dokumentu nie zgadzała się z sumą płatności na dokumencie. Skorygowano kwotę płatności {0}.", platnoscNaPoczatku.FormaPlatnosci != null ? platnoscNaPoczatku.FormaPlatnosci.Nazwa : "odroczonej");
                                }
                                else if (sumaPlatnosci > wartoscDokZwrotu)
                                {
                                    platnoscNaPoczatku.KwotaDokumentu -= sumaPlatnosci - wartoscDokZwrotu;
                                    platnoscNaPoczatku.KwotaPlatnosci = platnoscNaPoczatku.KwotaDokumentu;
                                    info2 = string.Format("Ze względu na różnice w zaokrągleniu wartość dokumentu nie zgadzała się z sumą płatności na dokumencie. Skorygowano kwotę płatności {0}.", platnoscNaPoczatku.FormaPlatnosci != null ? platnoscNaPoczatku.FormaPlatnosci.Nazwa : "odroczonej");
                                    if (platnoscNaPoczatku.KwotaDokumentu <= 0)
                                    {
                                        encjaDokumentu.PlatnosciDokumentow.Remove(platnoscNaPoczatku);
                                    }
                                }

                                // The correction message is logged, and it is returned through
                                // info only when info is still empty.
                                if (!string.IsNullOrEmpty(info2))
                                {
                                    log.Error(info2);
                                    if (string.IsNullOrEmpty(info))
                                    {
                                        info = info2;
                                    }
                                }
                            }
                        }
                    }

                    // When lines lacked stock, an automatic receipt dated on the opening date gets
                    // one line per short item with the missing quantity and is then closed. The
                    // sales document is set to deferred execution.
                    if (pozycjePwDict.Count > 0)
                    {
                        string msg = string.Empty;
                        Forest.Obiekty.NumeracjaDokumentu autoPwNum = null;
                        OtworzPW(definicja, dokument.DataOtwarcia.Date, ref msg, out autoPwNum);
                        // If adding lines fails, the receipt is dropped: the Forest copy is
                        // cleared, the external object is disposed, and the receipt that OtworzPW
                        // already saved is deleted by id before the exception is rethrown.
                        try
                        {
                            foreach (var kvp in pozycjePwDict)
                            {
                                PozycjaDokumentu pozycjaSprzedaz = kvp.Key;
                                decimal ilosc = kvp.Value;

                                // The item symbol, the missing quantity and the base unit symbol
                                // match the string, decimal and string types that DodajPozycjeDoPW
                                // checks at run time.
                                DodajPozycjeDoPW(pozycjaSprzedaz.AsortymentAktualny.Symbol, ilosc, pozycjaSprzedaz.AsortymentAktualny.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Symbol);
                            }
                        }
                        catch
                        {
                            m_autoPwForest = null;
                            if (m_autoPwMoria != null)
                            {
                                int autoPwId = m_autoPwMoria.Dane.Id;
                                m_autoPwMoria.Dispose();
                                m_autoPwMoria = null;
                                UsunDokument(autoPwId);
                            }
                            throw;
                        }

                        // ZamknijPW saves the receipt and records it in Forest before the sales
                        // document itself is saved.
                        ZamknijPW(definicja);

                        encjaDokumentu.StatusDokumentu = statusyManager.DaneDomyslne.Sprzedaz_OdlozoneWykonanie;
                    }

                    // An invalid Forest document is saved as cancelled; this overrides the
                    // deferred status set just above.
                    if (!dokument.Waznosc)
                    {
                        encjaDokumentu.StatusDokumentu = statusyManager.DaneDomyslne.Sprzedaz_Uniewazniona;
                    }

                    if (!doc.Zapisz())
                    {
                        var ex = MoriaKonektor.Instance.StworzWyjatek(doc);
                        doc.Dispose();
                        throw ex;
                    }

                    // After the receipt has supplied the stock, the saved document is found again
                    // and its status is set to issued and executed, then doc is saved a second
                    // time. This runs only for DokumentDS entities.
                    if (pozycjePwDict.Count > 0 && encjaDokumentu is DokumentDS)
                    {
                        var dokumentDs = (DokumentDS)encjaDokumentu;

                        dokumentDs = dokSpManager.Znajdz(dokumentDs).Dane;
                        dokumentDs.StatusDokumentu = statusyManager.DaneDomyslne.Sprzedaz_WydanoWykonano;

                        if (!doc.Zapisz())
                        {
                            var ex = MoriaKonektor.Instance.StworzWyjatek(doc);
                            doc.Dispose();
                            throw ex;
                        }
                    }

                    log.Error(string.Format("Poprawnie zakończono wysyłanie dokumentu {0} do systemu handlowego.", dokument.NumerPelny));
                    // The external id goes back to Forest. VAT invoices also take the number and
                    // full signature given on save, replacing the Forest ones.
                    dokument.IdZewn = encjaDokumentu.Id;
                    if (dokument.Typ == Dokument.TypDokumentuEnum.FakturaVAT && encjaDokumentu != null && encjaDokumentu.NumerWewnetrzny != null && encjaDokumentu.NumerWewnetrzny.Numer.HasValue)
                    {
                        dokument.Numer = encjaDokumentu.NumerWewnetrzny.Numer.Value;
                        dokument.NumerPelny = encjaDokumentu.NumerWewnetrzny.PelnaSygnatura;
                    }
                }
            }
            finally
            {
                // Turns automatic promotions back on, unregisters both documents and disposes doc,
                // whether the method returned early, finished or threw.
                if (doc is IZastosowaniePromocji)
                {
                    (doc as IZastosowaniePromocji).WylaczAutoPromocje = false;
                }

                if (doc is IDokumentBlokowanySubiektSprint)
                {
                    (doc as IDokumentBlokowanySubiektSprint).Wyrejestruj_SubiektSprint();
                }

                if (dokumentPowiazanyBO is IDokumentBlokowanySubiektSprint)
                {
                    (dokumentPowiazanyBO as IDokumentBlokowanySubiektSprint).Wyrejestruj_SubiektSprint();
                }

                if (doc != null)
                {
                    doc.Dispose();
                }
            }
        }

        /// <summary>
        /// Wystawia nowy dokument magazynowy w Subiekcie.
        /// </summary>
        /// <param name="definicja">Definicja synchronizacyjna</param>
        /// <param name="dokument">Obiekt dokumentu</param>
        /// <param name="miejsceWystawienia">Miejsce wystawienia dokumentu</param>
        /// <param name="magazyn">Id magazynu</param>
        /// <param name="licencjaPLUS">Czy licencja PLUS</param>
        /// <param name="info">Ewentualna informacja</param>
        public void WystawDokMagazynowy(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja, DokumentMagazynowy dokument, string miejsceWystawienia, int magazyn, bool licencjaPLUS, out string info)
        {
            // info1 and info2 hold the messages of the two possible passes; they are joined at the
            // end.
            string info1 = string.Empty;
            string info2 = string.Empty;
            info = string.Empty;

            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            // A Forest warehouse document can produce two external documents. The own document
            // builds the receipt side (zwrot false, Przychod fields). A non-consistent document
            // also builds the discrepancy side (zwrot true, Rozchod fields).
            if (dokument.Wlasny) //generowanie dokumentu własnego synchronizowanego
            {
                WystawDokMagazynowy(definicja, dokument, miejsceWystawienia, false, magazyn, out info1);
            }

            if (!dokument.Zgodny) //generowanie dokumentu niezgodnego
            {
                WystawDokMagazynowy(definicja, dokument, miejsceWystawienia, true, magazyn, out info2);
            }

            #region RW i kwit z niezgodności kwituje PW
            // For an inventory surplus or shortage with both sides exported, the receipt and the
            // issue are cross-referenced. Each gets the other's full number appended to its
            // remarks, e.g. ' Powiązany rozchód IW: ' followed by the number.
            if ((dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNadwyzka || dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNiedobor)
                && dokument.IdZewnetrznePrzychod != null && dokument.IdZewnetrzneRozchod != null)
            {
                // The 'NoTracking' repository is used only to find both documents by id; Znajdz
                // then gives editable objects for them.
                var daneDomyslne = m_sfera.GetNamedObject<IDokumentRepository>("NoTracking");
                var dokumentPw = daneDomyslne.StoreQuery().FirstOrDefault(dok => dok.Id == dokument.IdZewnetrznePrzychod.Value) as DokumentPW;
                var dokumentRw = daneDomyslne.StoreQuery().FirstOrDefault(dok => dok.Id == dokument.IdZewnetrzneRozchod.Value) as DokumentRW;

                if (dokumentPw != null && dokumentRw != null)
                {
                    var obiektyPw = m_sfera.GetObject<IPrzychodyWewnetrzne>();
                    var obiektyRw = m_sfera.GetObject<IRozchodyWewnetrzne>();

                    IPrzychodWewnetrzny przychod = obiektyPw.Znajdz(dokumentPw);
                    IRozchodWewnetrzny rozchod = obiektyRw.Znajdz(dokumentRw);
                    try
                    {
                        if (przychod != null && rozchod != null)
                        {
                            // The label is IW for a surplus and PR for a shortage.
                            string s = (dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNadwyzka) ? "IW" : "PR";
                            przychod.Dane.Uwagi += string.Format(" Powiązany {0} {1}: {2}", "rozchód", s, rozchod.Dane.NumerWewnetrzny.PelnaSygnatura);
                            rozchod.Dane.Uwagi += string.Format(" Powiązany {0} {1}: {2}", "przychód", s, przychod.Dane.NumerWewnetrzny.PelnaSygnatura);

                            rozchod.Zapisz();
                            przychod.Zapisz();
                        }
                    }
                    finally
                    {
                        // Both objects are disposed even when saving throws.
                        if (przychod != null) przychod.Dispose();
                        if (rozchod != null) rozchod.Dispose();
                    }
                }
            }
            #endregion RW i kwit z niezgodności kwituje PW

            // Messages are joined with a newline only when both exist: 'A' and 'B' give 'A\nB',
            // and 'A' alone stays 'A'.
            if (!string.IsNullOrEmpty(info1)) info += info1;
            if (!string.IsNullOrEmpty(info2)) info += (string.IsNullOrEmpty(info1) ? info2 : "\n" + info2);
        }

        /// <summary>
        /// Usuwa dokument o podanym Id z systemu Moria.
        /// </summary>
        /// <param name="id">Id dokumentu</param>
        public void UsunDokument(int id)
        {
            // Tries the document kinds in this order and stops at the first TryUsunDokument that
            // returns true, because || short-circuits. When no kind deletes the id, the failure is
            // only logged and nothing is thrown.
            bool usunieto =
                TryUsunDokument<IDokumentSprzedazy, DokumentDS, IDokumentySprzedazyDane>(m_sfera.GetObject<IDokumentySprzedazy>(), id)
                || TryUsunDokument<IPrzyjecieMiedzymagazynowe, DokumentMMP, IPrzyjeciaMiedzymagazynoweDane>(m_sfera.GetObject<IPrzyjeciaMiedzymagazynowe>(), id)
                || TryUsunDokument<IWydanieMiedzymagazynowe, DokumentMMW, IWydaniaMiedzymagazynoweDane>(m_sfera.GetObject<IWydaniaMiedzymagazynowe>(), id)
                || TryUsunDokument<IPrzyjecieZewnetrzne, DokumentPZ, IPrzyjeciaZewnetrzneDane>(m_sfera.GetObject<IPrzyjeciaZewnetrzne>(), id)
                || TryUsunDokument<IWydanieZewnetrzne, DokumentWZ, IWydaniaZewnetrzneDane>(m_sfera.GetObject<IWydaniaZewnetrzne>(), id)
                || TryUsunDokument<IPrzychodWewnetrzny, DokumentPW, IPrzychodyWewnetrzneDane>(m_sfera.GetObject<IPrzychodyWewnetrzne>(), id)
                || TryUsunDokument<IRozchodWewnetrzny, DokumentRW, IRozchodyWewnetrzneDane>(m_sfera.GetObject<IRozchodyWewnetrzne>(), id);

            if (!usunieto)
            {
                log.Error(string.Format("Nie udało się usunąć dokumentu o Id: {0}", id));
            }
        }

        /// <summary>
        /// Wystawia nowy dokument magazynowy w Subiekcie.
        /// </summary>
        /// <param name="definicja">Definicja synchronizacyjna</param>
        /// <param name="dokument">Obiekt dokumentu</param>
        /// <param name="miejsceWystawienia">Miejsce wystawienia dokumentu</param>
        /// <param name="zwrot">Czy generowany jest dokument niezgodności</param>
        /// <param name="magazynId">Id magazynu</param>
        /// <param name="info">Ewentualna informacja</param>
        private void WystawDokMagazynowy(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja, DokumentMagazynowy dokument, string miejsceWystawienia, bool zwrot, int magazynId, out string info)
        {
            log.Error(string.Format("Rozpoczęto wysyłanie dokumentu magazynowego {0} do systemu handlowego.", dokument.NumerDokumentu));
            info = string.Empty;

            //Konfiguracja
            Konfiguracja konfiguracjaDokumentu;

            //Menedżery
            IKonfiguracje konfiguracjeManager = m_sfera.GetObject<IKonfiguracje>();
            IKategorieDokumentow kategorieDokumentowManager = m_sfera.GetObject<IKategorieDokumentow>();
            IAsortymenty asortymentyManager = m_sfera.GetObject<IAsortymenty>();
            IStatusyDokumentow statusyDokumentowManager = m_sfera.GetObject<IStatusyDokumentow>();
            // The 'NoTracking' repository is used for the id lookups below: the existence check
            // and the PZ that a correction is based on.
            IDokumentRepository namedObject = m_sfera.GetNamedObject<IDokumentRepository>("NoTracking");
            //Encje
            IObiektBiznesowy obiektBiznesowy = null;
            InsERT.Moria.ModelDanych.DokumentMagazynowy encjaDokument = null;
            try
            {
                var magazynyManager = m_sfera.GetObject<IMagazyny>();

                var magazynMoria = magazynyManager.Dane.Wszystkie().FirstOrDefault(mag => mag.Id == magazynId);

                // An unknown warehouse stops the export before any object is created, so finally
                // has nothing to dispose.
                if (magazynMoria == null)
                {
                    throw new Exception(string.Format("Nie znaleziono magazynu o Id {0}", magazynId));
                }

                // zwrot selects the side. True reads and later writes the Rozchod id and numbers,
                // false the Przychod ones.
                var idZewn = zwrot ? dokument.IdZewnetrzneRozchod : dokument.IdZewnetrznePrzychod;

                // A side whose external id already exists in the system is skipped and reported
                // through info, so running this again does not duplicate it.
                if (idZewn != null && namedObject.FindById(idZewn.Value) != null)
                {
                    info = string.Format("Dokument o takim numerze Id istnieje już w systemie handlowym.", idZewn.Value);
                    return;
                }

                // The price-function GUID is looked up for every case except a PZ correction.
                // Inventory uses the definition's inventory price setting, everything else the PZ
                // price setting. An id missing from the map leaves the document's function as
                // created.
                Guid? functionGuid = null;
                if (!(((dokument.Typ == DokumentMagazynowyEnum.PrzyjecieZewnetrzne) || (dokument.Typ == DokumentMagazynowyEnum.PrzyjecieZewnetrzneZVAT)) && zwrot))
                {
                    CenaZakupu zakupCena = null;
                    if (dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNadwyzka ||
                        dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNiedobor)
                    {
                        zakupCena = definicja.InwentaryzacjaCena;
                    }
                    else
                    {
                        zakupCena = definicja.Przyjecia.CenaPZ;
                    }

                    functionGuid = ZnajdzFunkcjeWyliczaniaCenyBazowej(zakupCena.Id);
                }

                switch (dokument.Typ)
                {
                    #region Przyjęcie zewnętrzne
                    case DokumentMagazynowyEnum.PrzyjecieZewnetrzne:
                    case DokumentMagazynowyEnum.PrzyjecieZewnetrzneZVAT:
                        {
                            // Plain PZ and PZ with VAT each use their own default configuration,
                            // for both the receipt and its correction.
                            konfiguracjaDokumentu = dokument.Typ == DokumentMagazynowyEnum.PrzyjecieZewnetrzne
                                ? konfiguracjeManager.DaneDomyslne.PrzyjecieZewnetrzne
                                : konfiguracjeManager.DaneDomyslne.PrzyjecieZewnetrzneZVAT;

                            // The discrepancy side of a receipt is a correction of the PZ already
                            // exported for the receipt side, found by the receipt-side id.
                            if (zwrot)
                            {
                                List<PozycjaDokumentu> pozycje = new List<PozycjaDokumentu>();
                                idZewn = dokument.IdZewnetrznePrzychod;
                                DokumentPZ dokDS = namedObject.FindById(idZewn.Value) as DokumentPZ;

                                if (dokDS != null)
                                {
                                    var dokKManager = m_sfera.GetObject<IKorektyPrzyjecZewnetrznych>();
                                    var korektaPz = dokKManager.Utworz(konfiguracjaDokumentu);
                                    korektaPz.WypelnijNaPodstawiePZ(dokDS);
                                    // pozycje holds the PZ lines not yet matched. Each matched
                                    // line is removed, so two Forest lines cannot correct the same
                                    // PZ line.
                                    pozycje.AddRange(dokDS.Pozycje);

                                    obiektBiznesowy = korektaPz;
                                    encjaDokument = korektaPz.Dane;
                                    encjaDokument.Magazyn = magazynMoria;
                                    if (functionGuid.HasValue)
                                    {
                                        encjaDokument.FunkcjaWyliczaniaCenyZeStanami =
                                            functionGuid.Value;
                                    }

                                    foreach (DokumentMagazynowyPozycja dokMagPoz in dokument.Pozycje)
                                    {
                                        // The actual quantity is used when it exists, otherwise
                                        // the ordered quantity.
                                        decimal ilosc = dokMagPoz.IloscFaktyczna ?? dokMagPoz.Ilosc;
                                        var asortyment = ZnajdzAsortyment(asortymentyManager, dokMagPoz);

                                        // A PZ line matches on the same item and a base-unit
                                        // quantity equal to the Forest ordered quantity.
                                        var poz = pozycje.FirstOrDefault(p => p.AsortymentAktualnyId == asortyment.Id
                                            && p.IloscWJednostceBazowej == dokMagPoz.Ilosc);

                                        if (poz != null)
                                        {
                                            var pk = korektaPz.Pozycje.Dodaj(poz, ilosc);
                                            decimal iloscOdrzucona = dokMagPoz.IloscOdrzucona ?? decimal.Zero;

                                            // The difference produced by the correction must equal
                                            // the rejected quantity with the opposite sign; for
                                            // example, 2 rejected requires -2. Any other
                                            // difference stops the export with a message that
                                            // names the item.
                                            if (pk.IloscRoznica != -iloscOdrzucona)
                                            {
                                                throw new Exception(string.Format("Dokument nie został zapisany.\n" + "Nie udało się dodać towaru {0} (najprawdopodobniej do danego dokumentu PZ został już wystawiony zwrot).", dokMagPoz.Towar.Nazwa));
                                            }

                                            pk.Opis = string.IsNullOrEmpty(dokMagPoz.Uwagi) ? string.Empty : dokMagPoz.Uwagi;
                                            pozycje.Remove(poz);
                                        }
                                        else
                                        {
                                            // An unmatched Forest line becomes a new correction
                                            // line, passing the actual quantity and then the
                                            // ordered quantity, both in the item's base unit.
                                            korektaPz.Pozycje.Dodaj(asortyment, ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu, dokMagPoz.Ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                                        }
                                    }
                                }
                                else
                                {
                                    // A missing PZ returns with a message instead of throwing.
                                    // obiektBiznesowy is still null, so finally does nothing.
                                    info = "Nie znaleziono dokumentu PZ przeznaczonego do skorygowania.";
                                    return;
                                }
                            }
                            else
                            {
                                var podmioty = m_sfera.GetObject<IPodmioty>();

                                // The supplier must be set and exported, and it must then be found
                                // by its external id; each missing step throws with the document
                                // number.
                                if (dokument.Dostawca == null || !dokument.Dostawca.IdZewn.HasValue)
                                {
                                    throw new Exception(string.Format("Nie ustawiono dostawcy na dokumencie {0} lub dostawca nie został wyeksportowany do systemu handlowego.", dokument.NumerDokumentu));
                                }

                                var dostawca = podmioty.Dane.Wszystkie().FirstOrDefault(pdm => dokument.Dostawca.IdZewn.Value == pdm.Id);

                                if (dostawca == null)
                                {
                                    throw new Exception(string.Format("Nie znaleziono dostawcy ustawionego na dokumencie {0}.", dokument.NumerDokumentu));
                                }

                                var dokPzManager = m_sfera.GetObject<IPrzyjeciaZewnetrzne>();
                                var przyjecieZewn = dokPzManager.Utworz(konfiguracjaDokumentu);

                                obiektBiznesowy = przyjecieZewn;

                                encjaDokument = przyjecieZewn.Dane;
                                encjaDokument.Podmiot = dostawca;
                                encjaDokument.Magazyn = magazynMoria;
                                if (functionGuid.HasValue)
                                {
                                    encjaDokument.FunkcjaWyliczaniaCenyZeStanami =
                                        functionGuid.Value;
                                }

                                foreach (DokumentMagazynowyPozycja dokMagPoz in dokument.Pozycje)
                                {
                                    var ilosc = (decimal?)dokMagPoz.Ilosc;

                                    // Lines with zero quantity are not added to the PZ.
                                    if (ilosc.HasValue && !ilosc.Value.Equals(decimal.Zero))
                                    {
                                        var asortyment = ZnajdzAsortyment(asortymentyManager, dokMagPoz);

                                        var poz = przyjecieZewn.Pozycje.Dodaj(asortyment, ilosc.Value, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                                        poz.Opis = string.IsNullOrEmpty(dokMagPoz.Uwagi) ? string.Empty : dokMagPoz.Uwagi;
                                    }
                                }
                            }
                            break;
                        }
                    #endregion

                    #region Wydanie wewnętrzne
                    case DokumentMagazynowyEnum.WydanieWewnetrzne:
                    case DokumentMagazynowyEnum.PrzyjecieWewnetrzne:
                        {
                            // An internal issue is handled only as a discrepancy; an internal
                            // receipt is handled for both sides. Both become an inter-warehouse
                            // issue to the warehouse in MagazynZrodlowyDocelowy.
                            if (dokument.Typ == DokumentMagazynowyEnum.WydanieWewnetrzne && !zwrot)
                            {
                                throw new NotImplementedException("Dany typ dokumentu jest nieobsłużony.");
                            }

                            var dokWmManager = m_sfera.GetObject<IWydaniaMiedzymagazynowe>();
                            var magazynDocelowyWydanieWewnetrzne = magazynyManager.Dane.Wszystkie().FirstOrDefault(mag => mag.Id == dokument.MagazynZrodlowyDocelowy.Id);

                            if (magazynDocelowyWydanieWewnetrzne != null)
                            {
                                konfiguracjaDokumentu = konfiguracjeManager.DaneDomyslne.WydanieMiedzymagazynowe;

                                var wdMm = dokWmManager.Utworz(konfiguracjaDokumentu);

                                obiektBiznesowy = wdMm;
                                encjaDokument = wdMm.Dane;

                                wdMm.Dane.MagazynDocelowy = magazynDocelowyWydanieWewnetrzne;
                                encjaDokument.Magazyn = magazynMoria;
                                if (functionGuid.HasValue)
                                {
                                    encjaDokument.FunkcjaWyliczaniaCenyZeStanami =
                                        functionGuid.Value;
                                }
                                foreach (DokumentMagazynowyPozycja dokMagPoz in dokument.Pozycje)
                                {
                                    // An internal receipt uses its full quantity. An issue uses
                                    // the rejected quantity, and null skips the line.
                                    decimal? ilosc = dokument.Typ == DokumentMagazynowyEnum.PrzyjecieWewnetrzne ? (decimal?)dokMagPoz.Ilosc : dokMagPoz.IloscOdrzucona;

                                    // An issue line whose rejected quantity is null is skipped; an
                                    // internal receipt always uses its ordered quantity.
                                    if (ilosc.HasValue)
                                    {
                                        var asortyment = ZnajdzAsortyment(
                                            asortymentyManager,
                                            dokMagPoz);

                                        var poz = wdMm.Pozycje.Dodaj(asortyment, ilosc.Value, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                                        poz.Opis = string.IsNullOrEmpty(dokMagPoz.Uwagi) ? string.Empty : dokMagPoz.Uwagi;
                                    }
                                }

                                //Ustawianie statusu dokumentu na dokumencie
                                if (SprawdzIPobierzBrakujaceStanyMagazynowe(dokument, magazynId, ref info))
                                {
                                    encjaDokument.StatusDokumentu = dokument.Typ == DokumentMagazynowyEnum.WydanieWewnetrzne
                                        ? statusyDokumentowManager.DaneDomyslne.WydanieMiedzymagazynowe_Odlozone
                                        : statusyDokumentowManager.DaneDomyslne.WydanieMiedzymagazynowe_Odlozone;
                                }
                            }
                            else
                            {
                                throw new Exception(string.Format("Nie znaleziono magazynu docelowego dla dokumentu {0}", dokument.NumerDokumentu));
                            }

                            break;
                        }
                    #endregion

                    #region Rozchody zewnętrzne

                    case DokumentMagazynowyEnum.RozchodZewnetrzny:
                        {
                            // The external issue uses the Dostawca field as its party. That party
                            // must be exported and found, like the PZ supplier.
                            var dokWzManager = m_sfera.GetObject<IWydaniaZewnetrzne>();
                            var podmioty = m_sfera.GetObject<IPodmioty>();

                            if (dokument.Dostawca == null || !dokument.Dostawca.IdZewn.HasValue)
                            {
                                throw new Exception(string.Format("Nie ustawiono dostawcy na dokumencie {0} lub dostawca nie został wyeksportowany do systemu handlowego.", dokument.NumerDokumentu));
                            }

                            var dostawca = podmioty.Dane.Wszystkie().FirstOrDefault(pdm => dokument.Dostawca.IdZewn.Value == pdm.Id);

                            if (dostawca == null)
                            {
                                throw new Exception(string.Format("Nie znaleziono dostawcy ustawionego na dokumencie {0}.", dokument.NumerDokumentu));
                            }

                            var priceLevelsMgr = m_sfera.GetObject<IPoziomyCen>();
                            konfiguracjaDokumentu = konfiguracjeManager.DaneDomyslne.WydanieZewnetrzne;

                            var wzm = dokWzManager.Utworz(konfiguracjaDokumentu);
                            // The new issue is registered with the shop GUID; finally unregisters
                            // it.
                            obiektBiznesowy = wzm;
                            (obiektBiznesowy as IDokumentBlokowanySubiektSprint).Zarejestruj_SubiektSprint(m_forestDB.F_zwrocGuidSklepu().Item2);
                            encjaDokument = wzm.Dane;

                            encjaDokument.Podmiot = dostawca;
                            // The party's own price level is used, or the first price level in the
                            // system when the party has none.
                            encjaDokument.PoziomCen = dostawca.PoziomCen ?? priceLevelsMgr.Dane.Wszystkie().FirstOrDefault();
                            encjaDokument.Magazyn = magazynMoria;
                            if (functionGuid.HasValue)
                            {
                                encjaDokument.FunkcjaWyliczaniaCenyZeStanami =
                                    functionGuid.Value;
                            }
                            foreach (DokumentMagazynowyPozycja dokMagPoz in dokument.Pozycje)
                            {
                                // Every Forest line is copied with its ordered quantity; zero
                                // quantities are not filtered out here.
                                decimal ilosc = dokMagPoz.Ilosc;
                                var asortyment = ZnajdzAsortyment(
                                    asortymentyManager,
                                    dokMagPoz);

                                var poz = wzm.Pozycje.Dodaj(asortyment, ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                                poz.Opis = string.IsNullOrEmpty(dokMagPoz.Uwagi) ? string.Empty : dokMagPoz.Uwagi;
                            }

                            break;
                        }
                    #endregion
                    #region Przychód i rozchód wewnątrzmagazynowy (Inwentaryzacja nadwyżka, niedobór)

                    case DokumentMagazynowyEnum.InwentaryzacjaNiedobor:
                    case DokumentMagazynowyEnum.InwentaryzacjaNadwyzka:
                        {
                            // Nothing is created when no line has a non-zero amount for this side:
                            // the rejected quantity for the issue side, Przychod for the receipt
                            // side.
                            if (!dokument.Pozycje.Any(poz => zwrot ? (poz.IloscOdrzucona.HasValue && poz.IloscOdrzucona.Value != 0) : (poz.Przychod.HasValue && poz.Przychod.Value != 0)))
                            {
                                return;
                            }

                            Konfiguracja configuration = null;
                            IPozycjeDokumentu docPositions = null;

                            // The issue side becomes an internal issue and the receipt side an
                            // internal receipt. Both are filled by the same loop through
                            // docPositions.
                            if (zwrot)
                            {
                                var rwInwManager = m_sfera.GetObject<IRozchodyWewnetrzne>();
                                configuration = konfiguracjeManager.DaneDomyslne.RozchodWewnetrzny;
                                var rw = rwInwManager.Utworz(configuration);

                                obiektBiznesowy = rw;
                                encjaDokument = rw.Dane;

                                docPositions = rw.Pozycje;
                            }
                            else
                            {
                                var pwInwManager = m_sfera.GetObject<IPrzychodyWewnetrzne>();
                                configuration = konfiguracjeManager.DaneDomyslne.PrzychodWewnetrzny;
                                var pw = pwInwManager.Utworz(configuration);

                                obiektBiznesowy = pw;
                                encjaDokument = pw.Dane;

                                docPositions = pw.Pozycje;
                            }


                            encjaDokument.Magazyn = magazynMoria;
                            if (functionGuid.HasValue)
                            {
                                encjaDokument.FunkcjaWyliczaniaCenyZeStanami =
                                    functionGuid.Value;
                            }
                            foreach (DokumentMagazynowyPozycja dokMagPoz in dokument.Pozycje)
                            {
                                // The same field that the check above tested decides each line's
                                // quantity; null or zero lines are skipped.
                                decimal? ilosc = zwrot ? dokMagPoz.IloscOdrzucona : dokMagPoz.Przychod;

                                if (ilosc.HasValue && ilosc.Value != 0)
                                {
                                    var asortyment = ZnajdzAsortyment(
                                        asortymentyManager,
                                        dokMagPoz);

                                    var pw = docPositions.Dodaj(asortyment, ilosc.Value, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                                    pw.Opis = string.IsNullOrEmpty(dokMagPoz.Uwagi) ? string.Empty : dokMagPoz.Uwagi;
                                }
                            }

                            break;
                        }

                    #endregion

                    default:
                        throw new NotImplementedException("Dany typ dokumentu magazynowego jest nieobsłużony.");
                }

                //Wystawil
                var uzytkownicyManager = m_sfera.GetObject<IUzytkownicy>();
                Uzytkownik wystawilMoria = null;
                string wystawilString = string.Empty;
                // Issued-by for internal and inventory documents is the approver, set as a system
                // person when the mapping finds one. Other types only get the Dostawca's main
                // employee as text.
                if (dokument.Typ == DokumentMagazynowyEnum.WydanieWewnetrzne ||
                    dokument.Typ == DokumentMagazynowyEnum.PrzyjecieWewnetrzne ||
                    dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNiedobor ||
                    dokument.Typ == DokumentMagazynowyEnum.InwentaryzacjaNadwyzka)
                {
                    wystawilString = dokument.Zatwierdzil != null
                        ? dokument.Zatwierdzil.ImieNazwisko
                        : string.Empty;

                    if (dokument.Zatwierdzil != null)
                    {
                        wystawilMoria = ZnajdzUzytkownika(dokument.Zatwierdzil.Id, uzytkownicyManager);
                        // ZnajdzUzytkownika can return null, in which case no person is set.
                        encjaDokument.WystawilaOsoba = wystawilMoria != null ? wystawilMoria.Osoba : null;
                    }
                }
                else
                {
                    wystawilString = dokument.Dostawca != null
                        ? dokument.Dostawca.PracownikPodstawowy
                        : string.Empty;
                }

                //WYSTAWIL
                if (encjaDokument.WystawilaOsoba == null) //Match nie udał się to używamy RAW stringa
                    encjaDokument.Wystawil = wystawilString.Length > 128 ? wystawilString.Substring(0, 128) : wystawilString;



                //ODEBRAL
                string odebralString = string.Empty;
                // Received-by is the Dostawca's main employee for discrepancy documents other than
                // internal issue and PZ, and for every external issue. All other cases use the
                // approver, and wystawilMoria is resolved again from the approver so it can feed
                // the branch defaults below.
                if ((zwrot &&
                    dokument.Typ != DokumentMagazynowyEnum.WydanieWewnetrzne &&
                    dokument.Typ != DokumentMagazynowyEnum.PrzyjecieZewnetrzne &&
                    dokument.Typ != DokumentMagazynowyEnum.PrzyjecieZewnetrzneZVAT) ||
                    dokument.Typ == DokumentMagazynowyEnum.RozchodZewnetrzny)
                {
                    odebralString = dokument.Dostawca != null ? dokument.Dostawca.PracownikPodstawowy : string.Empty;
                }
                else
                {
                    odebralString = dokument.Zatwierdzil != null
                        ? dokument.Zatwierdzil.ImieNazwisko
                        : string.Empty;
                    wystawilMoria = null;

                    if (dokument.Zatwierdzil != null)
                    {
                        wystawilMoria = ZnajdzUzytkownika(dokument.Zatwierdzil.Id, uzytkownicyManager);
                        encjaDokument.OdebralaOsoba = wystawilMoria != null ? wystawilMoria.Osoba : null;
                    }
                }


                // When no person was matched, the text form is stored, cut to 128 characters.
                if (encjaDokument.OdebralaOsoba == null) //Match nie udał się to używamy RAW stringa
                    encjaDokument.Odebral = odebralString.Length > 128 ? odebralString.Substring(0, 128) : odebralString;


                JednostkaOrganizacyjna defaultJednOrg = null;
                StanowiskoKasowe defaultStanowiskoKasowe = null;

                // The branch and the cash stand come from the matched user when that user has a
                // person and a default branch. A value still missing falls back to the logged-in
                // operator's default, one by one.
                if (wystawilMoria != null && wystawilMoria.Osoba != null && wystawilMoria.DomyslnyOddzial != null)
                {
                    defaultJednOrg = wystawilMoria.DomyslnyOddzial;
                    defaultStanowiskoKasowe = wystawilMoria.DomyslneStanowiskoKasowe;
                }

                if (defaultJednOrg == null || defaultStanowiskoKasowe == null)
                {
                    Uzytkownik operatorMoria = m_sfera.GetObject<ILoginContext>().Operator;
                    Uzytkownik operatorDefAll = operatorMoria != null ? ZnajdzUzytkownika(operatorMoria.Id, uzytkownicyManager) : null;
                    JednostkaOrganizacyjna operatorDomyslnyOddzial = operatorDefAll != null ? operatorDefAll.DomyslnyOddzial : null;
                    StanowiskoKasowe operatorDomyslneStanowiskoKasowe = operatorDefAll != null ? operatorDefAll.DomyslneStanowiskoKasowe : null;

                    if (operatorDomyslnyOddzial != null && defaultJednOrg == null)
                    {
                        defaultJednOrg = operatorDomyslnyOddzial;
                    }

                    if (operatorDomyslneStanowiskoKasowe != null && defaultStanowiskoKasowe == null)
                    {
                        defaultStanowiskoKasowe = operatorDomyslneStanowiskoKasowe;
                    }
                }

                if (defaultJednOrg != null)
                {
                    encjaDokument.MiejsceWprowadzenia = defaultJednOrg;
                }

                // Inter-warehouse documents and internal receipts and issues do not get a cash
                // stand.
                if (defaultStanowiskoKasowe != null &&
                    !(encjaDokument is DokumentMMW) &&
                    !(encjaDokument is DokumentMMP) &&
                    !(encjaDokument is DokumentPW) &&
                    !(encjaDokument is DokumentRW))
                {
                    encjaDokument.StanowiskoKasowe = defaultStanowiskoKasowe;
                }


                // Both place fields get the same text, cut to 64 characters; null or empty input
                // gives empty text.
                encjaDokument.MiejsceWprowadzeniaTekst = encjaDokument.MiejsceWydaniaWystawienia =
                    string.IsNullOrEmpty(miejsceWystawienia)
                    ? string.Empty
                    : (miejsceWystawienia.Length > 64 ? miejsceWystawienia.Substring(0, 64) : miejsceWystawienia);

                // The approval date becomes both the entry date and the issue date; without it the
                // dates stay as created.
                if (dokument.DataZatwierdzenia.HasValue)
                {
                    encjaDokument.DataWprowadzenia = dokument.DataZatwierdzenia.Value;
                    encjaDokument.DataWydaniaWystawienia = dokument.DataZatwierdzenia.Value;
                }
                encjaDokument.Uwagi = dokument.Uwagi;


                // Brak clears the category. Any other category is looked up by id and becomes null
                // when it is not found.
                if (dokument.Kategoria == KategoriaDokumentu.Brak)
                {
                    encjaDokument.KategoriaDokumentu = null;
                }
                else
                {
                    encjaDokument.KategoriaDokumentu = kategorieDokumentowManager.Dane.Wszystkie().FirstOrDefault(k => k.Id == dokument.Kategoria.Id);
                }

                // Numbering comes from Forest for the side being built: the Rozchod fields for the
                // discrepancy side, the Przychod fields otherwise.
                if (zwrot)
                {
                    encjaDokument.NumerWewnetrzny.RozszerzenieNumeru = dokument.NrRozRozchod;
                    encjaDokument.NumerWewnetrzny.Numer = dokument.NrRozchod;
                }
                else
                {
                    encjaDokument.NumerWewnetrzny.RozszerzenieNumeru = dokument.NrRozPrzychod;
                    encjaDokument.NumerWewnetrzny.Numer = dokument.NrPrzychod;
                }

                if (!obiektBiznesowy.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(obiektBiznesowy);
                    obiektBiznesowy.Dispose();
                    throw ex;
                }

                log.Error(string.Format("Poprawnie zakończono wysyłanie dokumentu magazynowego {0} do systemu handlowego.", dokument.NumerDokumentu));

                // The full signature and the external id go back to the matching side of the
                // Forest document, which the existence check at the start relies on next time.
                if (zwrot)
                {
                    dokument.NumerRozchod = encjaDokument.NumerWewnetrzny.PelnaSygnatura;
                    dokument.IdZewnetrzneRozchod = encjaDokument.Id;
                }
                else
                {
                    dokument.NumerPrzychod = encjaDokument.NumerWewnetrzny.PelnaSygnatura;
                    dokument.IdZewnetrznePrzychod = encjaDokument.Id;
                }
            }
            finally
            {
                // Unregisters a registered document and disposes the business object on every path
                // after it was created.
                if (obiektBiznesowy is IDokumentBlokowanySubiektSprint)
                {
                    (obiektBiznesowy as IDokumentBlokowanySubiektSprint).Wyrejestruj_SubiektSprint();
                }

                if (obiektBiznesowy != null)
                {
                    obiektBiznesowy.Dispose();
                }
            }
        }
        /// <summary>
        /// Funkcja wyszukuje towar po id (w encji DokumentMagazynowyPozycja), dla braku towaru zwraca odpowiedni wyjątek
        /// </summary>
        /// <param name="asortymentyManager"></param>
        /// <param name="pozycja"></param>
        private Asortyment ZnajdzAsortyment(IAsortymenty asortymentyManager, DokumentMagazynowyPozycja pozycja)
        {
            // Scans all items for the Forest line's item id. A miss is logged and thrown with the
            // item name and line number.
            var asortyment = asortymentyManager.Dane.Wszystkie().FirstOrDefault(a => a.Id == pozycja.TowarId);

            if (asortyment != null)
            {
                return asortyment;
            }
            else
            {
                var komunikat = string.Format("Nie znaleziono asortymentu {0} na pozycji dokumentu nr {1}.", pozycja.TowarNazwa, pozycja.Lp);

                log.Error(komunikat);
                throw new Exception(komunikat);
            }
        }

        /// <summary>
        /// Funkcja pobiera stany magazynowe i porównuje je do ilości na pozycjach dokumentu - informacje o brakach dopisuje do info
        /// </summary>
        /// <param name="dokument"></param>
        /// <param name="magazynId"></param>
        /// <param name="info"></param>
        /// <returns>Czy wystąpiły braki stanów magazynowych</returns>
        private bool SprawdzIPobierzBrakujaceStanyMagazynowe(DokumentMagazynowy dokument, int magazynId, ref string info)
        {
            // Returns true when at least one item lacks stock. Shortfalls are appended to info
            // under a header line, and info is left unchanged when there are none.
            bool wystarczajacyStan = false;

            Forest.Common.DB.Wynik infoStanowMagazynowych;
            var stanyMagazynowe = m_SysZewnDB.F_pobierzStanyMagazynowe(magazynId, out infoStanowMagazynowych);
            List<string> brakujaceStanyInformacje = new List<string>();

            // Only items present both in the stock list and on the document are checked; an item
            // with no stock entry is not reported.
            foreach (var kvp in stanyMagazynowe.Where(i => dokument.Pozycje.Select(p => p.TowarId).ToList().Contains(i.Key)))
            {
                var docPositions = dokument.Pozycje.Where(i => i.TowarId == kvp.Key).ToList();

                if (docPositions.Count() > 0)
                {
                    // All lines of the same item are summed. Lines of 3 and 4 against a stock of 5
                    // give 7 > 5 and report 'Brakuje: 2'.
                    var ilosc = docPositions.Sum(i => i.Ilosc);

                    if (ilosc > kvp.Value)
                    {
                        wystarczajacyStan = true;
                        brakujaceStanyInformacje.Add((docPositions.First().TowarSymbol) + " " + docPositions.First().TowarNazwa + " Brakuje: " + (ilosc - kvp.Value).ToString());
                    }
                }
            }

            if (brakujaceStanyInformacje.Any()) info += ("Dokument zapisany z odłożonym skutkiem magazynowym." + Environment.NewLine);

            info += (string.Join(Environment.NewLine, brakujaceStanyInformacje));

            return wystarczajacyStan;
        }

        /// <summary>
        /// Find Towar Moria to Towar Forest 
        /// </summary>
        /// <param name="asortymentyManager"></param>
        /// <param name="pozycja"></param>
        /// <returns></returns>
        private Asortyment ZnajdzAsortyment(IAsortymenty asortymentyManager, Pozycja pozycja)
        {
            // Same lookup as the overload above, but for sales lines through pozycja.Towar.Id.
            var asortyment = asortymentyManager.Dane.Wszystkie().FirstOrDefault(a => a.Id == pozycja.Towar.Id);

            if (asortyment != null)
            {
                return asortyment;
            }
            else
            {
                var komunikat = string.Format("Nie znaleziono asortymentu {0} na pozycji dokumentu nr {1}.", pozycja.TowarNazwa, pozycja.Lp);

                log.Error(komunikat);
                throw new Exception(komunikat);
            }
        }

        /// <summary>
        /// Finds Moria Uzytkownik based on Forest User Id
        /// </summary>
        /// <param name="idForest"></param>
        /// <param name="uzytkownicyManager"></param>
        /// <returns></returns>
        private Uzytkownik ZnajdzUzytkownika(int idForest, IUzytkownicy uzytkownicyManager)
        {
            // Maps a Forest user id to a system user. Forest id 1 matches the user whose Id equals
            // GuidSzefa; otherwise a user matches when its Guid.GetHashCode equals the id. The
            // first match in enumeration order wins, and null means no match.
            var uzytkownicy = uzytkownicyManager.Dane.Wszystkie();
            Uzytkownik uzytkownik = null;
            foreach (Uzytkownik user in uzytkownicy)
            {
                if (user.Id == MoriaDbHandler.GuidSzefa && idForest == 1)
                {
                    uzytkownik = user;
                }
                else if (user.Id.GetHashCode() == idForest)
                {
                    uzytkownik = user;
                }

                if (uzytkownik != null)
                {
                    break;
                }
            }

            return uzytkownik;
        }

        private Uzytkownik ZnajdzUzytkownika(Guid idMoria, IUzytkownicy uzytkownicyManager)
        {
            // Direct lookup by the system user's own GUID, used for the logged-in operator.
            return uzytkownicyManager.Dane.Wszystkie().FirstOrDefault(uz => uz.Id == idMoria);
        }

        /// <summary>
        /// Zwraca konfigurację dokumentu, w którym wystąpiła operacja
        /// </summary>
        /// <param name = "dokument">Dokument</param>
        /// <param name="konfiguracjeManager"></param>
        /// <returns>Konfiguracja</returns>
        private Konfiguracja PobierzKonFiguracjeDokumentu(Dokument dokument, IKonfiguracje konfiguracjeManager)
        {
            Konfiguracja konfiguracjaDokumentu = null;

            // Chooses the default configuration for the sales type. Any type not listed here
            // throws NotImplementedException.
            switch (dokument.Typ)
            {
                case Dokument.TypDokumentuEnum.FakturaVAT:
                case Dokument.TypDokumentuEnum.FakturaUproszczona:
                    // A simplified invoice is an invoice with the simplified flag, or one kept under its own kind.
                    konfiguracjaDokumentu = dokument.CzyUproszczona || dokument.Typ == Dokument.TypDokumentuEnum.FakturaUproszczona
                        ? konfiguracjeManager.DaneDomyslne.FakturaUproszczona
                        : konfiguracjeManager.DaneDomyslne.FakturaVAT;
                    break;

                case Dokument.TypDokumentuEnum.SprzedazDetaliczna:
                    konfiguracjaDokumentu = konfiguracjeManager.DaneDomyslne.FakturaDetaliczna;
                    break;

                case Dokument.TypDokumentuEnum.ParagonFiskalny:
                case Dokument.TypDokumentuEnum.ParagonFiskalnyImienny:
                    // Both receipt types become a named receipt when the customer is individual,
                    // and a plain receipt otherwise, whichever receipt type Forest sent.
                    konfiguracjaDokumentu = (dokument.Kontrahent != null && dokument.Kontrahent.Indywidualny == true)
                        ? konfiguracjeManager.DaneDomyslne.ParagonImienny
                        : konfiguracjeManager.DaneDomyslne.Paragon;
                    break;

                default:
                    throw new NotImplementedException("Dany typ dokumentu sprzedaży jest nieobsłużony.");
            }

            return konfiguracjaDokumentu;
        }

        private void DodajPlatnosc(InsERT.Moria.Kasa.IFormyPlatnosci formyPlatnosci, IPlatnosciNaDokumencieHandlowym platnosciDokumentu, decimal kwota, int idFormy, string nazwaFormy)
        {
            // Uses the payment form with exactly this id as an immediate payment; a missing id
            // throws with the given form name.
            var formaPlatnosci = formyPlatnosci.Dane.Wszystkie().FirstOrDefault(fp => fp.Id == idFormy);

            if (formaPlatnosci != null)
            {
                platnosciDokumentu.DodajPlatnoscNatychmiastowa(formaPlatnosci, kwota);
            }
            else
            {
                throw new Exception(string.Format("W systemie zewnętrznym nie znaleziono formy płatności dla formy: {0}.", nazwaFormy));
            }
        }

        private void DodajPlatnosc(InsERT.Moria.Kasa.IFormyPlatnosci formyPlatnosci, IPlatnosciNaDokumencieHandlowym platnosciDokumentu, InsERT.Moria.ModelDanych.Podmiot podmiotCesyjny, decimal kwota, bool odroczony, bool gotowkowy, bool cesyjny, bool kasowy, string nazwaFormy)
        {
            var formyPlatnosciData = formyPlatnosci.Dane;
            // Keeps only sales forms whose type flags equal all four requested values.
            var wszysktieFormyPlatnosci = formyPlatnosciData.Wszystkie().Where(fp => fp.TypPlatnosci.Odroczony == odroczony
                                                                    && fp.TypPlatnosci.Gotowkowy == gotowkowy
                                                                    && fp.TypPlatnosci.Cesyjny == cesyjny
                                                                    && fp.TypPlatnosci.Kasowy == kasowy
                                                                    && fp.TypPlatnosci.Sprzedazy == true);
            InsERT.Moria.ModelDanych.FormaPlatnosci formaPlatnosci = null;

            // With an assignee entity only forms tied to that entity qualify; otherwise the first
            // candidate is taken. odroczony decides between a deferred and an immediate payment.
            if (podmiotCesyjny != null)
            {
                formaPlatnosci = wszysktieFormyPlatnosci.FirstOrDefault(fp => fp.PodmiotCesyjny != null && fp.PodmiotCesyjny.Id == podmiotCesyjny.Id);
            }
            else
            {
                formaPlatnosci = wszysktieFormyPlatnosci.FirstOrDefault();
            }

            if (formaPlatnosci != null)
            {
                if (odroczony)
                {
                    platnosciDokumentu.DodajPlatnoscOdroczona(formaPlatnosci, kwota);
                }
                else
                {
                    platnosciDokumentu.DodajPlatnoscNatychmiastowa(formaPlatnosci, kwota);
                }
            }
            else
            {
                throw new Exception(string.Format("W systemie zewnętrznym nie znaleziono formy płatności dla formy: {0}.", nazwaFormy));
            }
        }

        private StatusFiskalizacji KonwertujStatusFiskalizacji(Dokument dokument)
        {
            // Not fiscalised and pending both become DoWyslania, done becomes Wyslany, and any
            // other value keeps the DoWyslania default.
            StatusFiskalizacji stanFiskalizacji = StatusFiskalizacji.DoWyslania;
            switch (dokument.StanFiskalizacji)
            {
                case Dokument.StanFiskalizacjiDokumentuEnum.BrakFiskalizacji:
                case Dokument.StanFiskalizacjiDokumentuEnum.FiskalizacjaOczekujaca:
                    stanFiskalizacji = StatusFiskalizacji.DoWyslania;
                    break;
                case Dokument.StanFiskalizacjiDokumentuEnum.FiskalizacjaPrzeprowadzona:
                    stanFiskalizacji = StatusFiskalizacji.Wyslany;
                    break;
            }
            return stanFiskalizacji;
        }

        /// <summary>
        /// Metoda dodaje pozycję do dokumentu Sprzedaży (w systemie Moria).
        /// </summary>        
        /// <param name="dsObiekt">Obiekt Sprzedaży (poprzez Unity)</param>
        /// <param name="pozForest">Obiekt Forest</param>
        /// <param name="generujPw">Czy auto generować PW</param>
        /// <returns>Informacje dla PW</returns>
        private KeyValuePair<PozycjaDokumentu, decimal>? DodajPozycjeDokumentuSprzedazy(IDokumentSprzedazy dsObiekt, Pozycja pozForest, IAsortymenty asortymenty, IStatusyDokumentow statusy, bool odNetto, bool generujPw)
        {
            // Adds one Forest line, aligns its discount and price with Forest, and returns the
            // line with its missing quantity when an automatic receipt should cover it, or null
            // otherwise.
            var asortyment = ZnajdzAsortyment(asortymenty, pozForest);
            PozycjaDokumentu pozycjaPw = null;
            bool wygenerujPw = false;
            decimal wolneStanyMagazynowe = 0;
            //stany magazynowe:
            if (asortyment.Rodzaj.StanyMagazynowe && pozForest.Ilosc > 0)
            {
                // Free quantity minus the requested quantity, checked only for stock-tracked items
                // with a positive quantity. Free 3 and requested 5 gives -2, so 2 are missing.
                wolneStanyMagazynowe =
                    (dsObiekt as IDokumentRozchodujacy).PodajWolnaIloscAsortymentu(asortyment,
                                                                                dsObiekt.Dane.Magazyn,
                                                                                true) - pozForest.Ilosc;

                if (wolneStanyMagazynowe < 0)
                {
                    wolneStanyMagazynowe = Math.Abs(wolneStanyMagazynowe);

                    // With automatic receipts the line is reported with the missing amount.
                    // Without them the whole document is switched to deferred execution once.
                    if (generujPw)
                    {
                        wygenerujPw = true;
                    }
                    else
                    {
                        if (dsObiekt.Dane.StatusDokumentu.Id != statusy.DaneDomyslne.Sprzedaz_OdlozoneWykonanie.Id)
                        {
                            dsObiekt.Dane.StatusDokumentu = statusy.DaneDomyslne.Sprzedaz_OdlozoneWykonanie;
                        }

                    }

                }
            }

            var pozycjaDok = dsObiekt.Pozycje.Dodaj(asortyment, pozForest.Ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu);
            if (wygenerujPw)
            {
                pozycjaPw = pozycjaDok;
            }
            // The discount percent is forced to the Forest stored percent whenever they differ.
            if (!pozycjaDok.Cena.RabatProcent.Equals(pozForest.RabatBazodanowy))
            {
                pozycjaDok.Cena.RodzajRabatu = (byte)RodzajRabatu.Procentowy;
                pozycjaDok.Cena.RabatProcent = pozForest.RabatBazodanowy;
            }
            // When the Forest pre-discount price differs from its price and there is no percent
            // discount, the Forest price becomes the pre-discount price. Otherwise the price after
            // discount is set directly as an amount discount, if it differs. Net or gross is
            // chosen by the Forest price list.
            if (odNetto)
            {
                if (pozForest.CenaNettoPR != pozForest.CenaNetto && pozForest.RabatBazodanowy == 0)
                {
                    pozycjaDok.Cena.NettoPrzedRabatem = pozForest.CenaNetto;
                }
                else
                {
                    //szt.cena netto
                    if (!pozycjaDok.Cena.NettoPoRabacie.Equals(pozForest.CenaNetto))
                    {
                        pozycjaDok.Cena.RodzajRabatu = (byte)RodzajRabatu.Kwotowy;
                        pozycjaDok.Cena.NettoPoRabacie = pozForest.CenaNetto;
                    }
                }
            }
            else
            {
                if (pozForest.CenaBruttoPR != pozForest.CenaBrutto && pozForest.RabatBazodanowy == 0)
                {
                    pozycjaDok.Cena.BruttoPrzedRabatem = pozForest.CenaBrutto;
                }
                else
                {
                    //szt.cena brutto
                    if (!pozycjaDok.Cena.BruttoPoRabacie.Equals(pozForest.CenaBrutto))
                    {
                        pozycjaDok.Cena.RodzajRabatu = (byte)RodzajRabatu.Kwotowy;
                        pozycjaDok.Cena.BruttoPoRabacie = pozForest.CenaBrutto;
                    }
                }
            }

            pozycjaDok.Opis = string.IsNullOrEmpty(pozForest.Opis) ? string.Empty : pozForest.Opis;

            return pozycjaPw != null ? new KeyValuePair<PozycjaDokumentu, decimal>(pozycjaPw, wolneStanyMagazynowe) : (KeyValuePair<PozycjaDokumentu, decimal>?)null;
        }

        /// <summary>
        /// Ustawia kontrahenta na dokumencie sprzedaży w systemie Moria.
        /// </summary>        
        /// <param name="encjaDokumentu">Obiekt Dokumentu z systemu Moria</param>
        /// <param name="dokument">Obiekt Dokumentu Forest</param>
        /// <param name="podmioty">Obiekt Kontrahentów (systemu Moria)</param>
        private void UstawKontrahenta(IPodmioty podmioty, Dokument dokument, DokumentHandlowy encjaDokumentu)
        {
            //JEŻELI KORYGUJEMY TO PODMIOT USTAWIAMY NA INNANYM POZIOMIE NIŻ WYSTAWIENIE ŚWIEŻEGO DOKUMENTU
            if (!(encjaDokumentu.DokumentKorygowanyId.HasValue) && dokument.Kontrahent != null && dokument.Kontrahent.Indywidualny == true)
            {
                // Only individual customers are attached. They must be exported and then found by
                // external id, or the export stops. Their own discount becomes the document's
                // default discount source.
                InsERT.Moria.ModelDanych.Podmiot podmioty1 = null;

                if (dokument.Kontrahent.IdZewn.HasValue)
                {
                    podmioty1 = podmioty.Dane.Wszystkie().FirstOrDefault(pdm => dokument.Kontrahent.IdZewn.Value == pdm.Id);
                }
                else
                {
                    throw new Exception("Kontrahent ustawiony na dokumencie nie został wyeksportowany do systemu handlowego.");
                }

                if (podmioty1 == null)
                {
                    throw new Exception("Kontrahent ustawiony na dokumencie nie został znaleziony w systemie handlowym.");
                }

                encjaDokumentu.Podmiot = podmioty1;
                encjaDokumentu.DomyslneZrodloRabatu = (byte)DomyslneZrodloRabatu.RabatPodmiotu;
            }
        }

        private InsERT.Moria.ModelDanych.PrzyczynaKorekty KonwertujPrzyczyneKorekty(IPrzyczynyKorekt przyczyny, RodzajZwrotuEnum rodzajZwrotu)
        {
            // No return kind maps to OczywistaPomylka, and complaint and sale return map to their
            // own reasons. Any other value keeps Brak.
            PrzyczynaKorekty przyczynaKorekty = przyczyny.DaneDomyslne.Brak;

            switch (rodzajZwrotu)
            {
                case RodzajZwrotuEnum.Brak:
                    przyczynaKorekty = przyczyny.DaneDomyslne.OczywistaPomylka;
                    break;

                case RodzajZwrotuEnum.Reklamacja:
                    przyczynaKorekty = przyczyny.DaneDomyslne.Reklamacja;
                    break;

                case RodzajZwrotuEnum.ZwrotZeSprzedazy:
                    przyczynaKorekty = przyczyny.DaneDomyslne.ZwrotZeSprzedazy;
                    break;
            }

            return przyczynaKorekty;
        }

        private SposobWskazaniaKontrahenta KonwertujRodzajIdNabywcy(TypNumeruIdNabywcy typNr)
        {
            // NIP and VAT map to Indywidualnie and PESEL to Inny; every other type stays
            // NieWskazany.
            SposobWskazaniaKontrahenta sposobWsKont = SposobWskazaniaKontrahenta.NieWskazany;

            switch (typNr)
            {
                case TypNumeruIdNabywcy.NIP:
                    sposobWsKont = SposobWskazaniaKontrahenta.Indywidualnie;
                    break;

                case TypNumeruIdNabywcy.PESEL:
                    sposobWsKont = SposobWskazaniaKontrahenta.Inny;
                    break;

                case TypNumeruIdNabywcy.VAT:
                    sposobWsKont = SposobWskazaniaKontrahenta.Indywidualnie;
                    break;
            }

            return sposobWsKont;
        }

        private void UniewaznijDokument(IObiektBiznesowy obiektBiznesowy, InsERT.Moria.ModelDanych.Dokument dokumentMoria, Dokument dokumentForest, IStatusyDokumentow statusy)
        {
            // Saves the external document as cancelled first. Only after that succeeds is a Forest
            // document that was waiting for cancellation marked as cancelled.
            dokumentMoria.StatusDokumentu = statusy.DaneDomyslne.Sprzedaz_Uniewazniona;
            if (!obiektBiznesowy.Zapisz())
            {
                var ex = MoriaKonektor.Instance.StworzWyjatek(obiektBiznesowy);
                obiektBiznesowy.Dispose();
                throw ex;
            }

            if (dokumentForest.StatusUniewaznienia == StatusUniewaznienia.DoUniewaznieniaWForest)
            {
                dokumentForest.StatusUniewaznienia = StatusUniewaznienia.UniewaznioneWForest;
            }
        }

        private Guid? ZnajdzFunkcjeWyliczaniaCenyBazowej(int idForest)
        {
            // Looks up the GUID that MoriaDbHandler's map holds for a Forest price-setting id;
            // null when the id is not in the map.
            if (MoriaDbHandler.FunkcjeWyliczaniaCenyBazowej.ContainsKey(idForest))
            {
                return MoriaDbHandler.FunkcjeWyliczaniaCenyBazowej[idForest];
            }

            return null;
        }

        private InsERT.Moria.CennikiICeny.IFunkcjaWyliczaniaCenyBazowej ZnajdzFunkcjeWyliczaniaCenyBazowej(InsERT.Moria.CennikiICeny.IFabrykaFunkcjiWyliczaniaCenyBazowej fabrykaFunkcji, CenaZakupu funkcjaForest)
        {
            InsERT.Moria.CennikiICeny.IFunkcjaWyliczaniaCenyBazowej funkcja = null;
            // Matches a factory function whose GetHashCode equals the Forest id; the first match
            // wins and null means none.
            foreach (InsERT.Moria.CennikiICeny.IFunkcjaWyliczaniaCenyBazowej kandydat in fabrykaFunkcji.Wszystkie())
            {
                if (kandydat.GetHashCode() == funkcjaForest.Id)
                {
                    funkcja = kandydat;
                }

                if (funkcja != null)
                {
                    break;
                }
            }
            return funkcja;
        }

        private string GuidToString(Guid guid)
        {
            // Gives the braced, upper-case text form of a GUID.
            return ("{" + guid.ToString() + "}").ToUpper();
        }

        #region PW
        /// <summary>
        /// Otwiera dokument przychodu wewnętrznego.
        /// </summary>
        /// <param name="nrDok">Numer dokumentu</param>
        /// <returns>Pełna sygnatura dokumentu</returns>
        public string OtworzPW(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja, DateTime dataOtwarcia, ref string info, out Forest.Obiekty.NumeracjaDokumentu nrDok)
        {
            // nrDok is assigned first so the out value exists even if a later step throws.
            nrDok = new Forest.Obiekty.NumeracjaDokumentu();

            log.Error("Rozpoczęto otwieranie nowego automatycznego przychodu wewnętrznego.");
            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            string rozszerzenieNumeru = string.Empty;
            string pelnaSygnaturaDokumentu = string.Empty;

            Forest.Common.DB.Wynik wynik = new Forest.Common.DB.Wynik();
            // A main warehouse in the sync definition is required. The number extension comes from
            // the Forest synchronisation settings.
            int? idMag = m_forestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
            if (idMag == null)
            {
                throw new Exception("Należy ustawić magazyn do synchronizacji.");
            }

            rozszerzenieNumeru = m_forestDB.Synchronizacja_RozszerzenieDlaPW();

            var przychodyWewnetrzneManager = m_sfera.GetObject<IPrzychodyWewnetrzne>();
            var konfiguracjeManager = m_sfera.GetObject<IKonfiguracje>();
            var magazynyManager = m_sfera.GetObject<IMagazyny>();
            var magazynMoria = magazynyManager.Dane.Wszystkie().FirstOrDefault(mag => mag.Id == idMag.Value);

            //Zakładka Ogólne
            var przychodWewnetrzny = przychodyWewnetrzneManager.Utworz(konfiguracjeManager.DaneDomyslne.PrzychodWewnetrzny);
            przychodWewnetrzny.Dane.DataWprowadzenia = dataOtwarcia.Date;
            przychodWewnetrzny.Dane.DataWydaniaWystawienia = dataOtwarcia.Date;
            przychodWewnetrzny.Dane.NumerWewnetrzny.RozszerzenieNumeru = rozszerzenieNumeru;
            przychodWewnetrzny.Dane.Magazyn = magazynMoria;
            // The price function comes from the sales export setting for receipts; an unmapped id
            // leaves the function as created.
            Forest.Obiekty.CenaZakupu funkcjaForest = definicja.EksportSprzedazy.CenaPW;
            Guid? functionGuid = ZnajdzFunkcjeWyliczaniaCenyBazowej(funkcjaForest.Id);
            if (functionGuid.HasValue)
            {
                przychodWewnetrzny.Dane.FunkcjaWyliczaniaCenyZeStanami = functionGuid.Value;
            }

            // The receipt is saved at once so the system assigns a number. A number that is still
            // null after saving stops the operation.
            if (!przychodWewnetrzny.Zapisz())
            {
                var ex = MoriaKonektor.Instance.StworzWyjatek(przychodWewnetrzny);
                przychodWewnetrzny.Dispose();
                throw ex;
            }

            if (przychodWewnetrzny.Dane.NumerWewnetrzny.Numer == null)
                throw new Exception("Nie nadano numeru dla automatycznego przychodu wewnętrznego.");

            nrDok = new Forest.Obiekty.NumeracjaDokumentu();
            nrDok.Magazynowy = true;
            nrDok.Rozszerzenie = rozszerzenieNumeru;
            nrDok.NumerBiezacy = przychodWewnetrzny.Dane.NumerWewnetrzny.Numer;
            pelnaSygnaturaDokumentu = przychodWewnetrzny.Dane.NumerWewnetrzny.PelnaSygnatura;

            // State shared with DodajPozycjeDoPW and ZamknijPW. The Forest copy has creator id -1,
            // status Gotowy, type PrzychodWewnetrzny, Wlasny false, and the system's number and
            // signature.
            m_autoPwMoria = przychodWewnetrzny;
            m_autoPwForest = new DokumentMagazynowy();
            m_autoPwForest.DataUtworzenia = dataOtwarcia.Date;
            m_autoPwForest.Utworzyl = new Forest.Obiekty.Uzytkownik();
            m_autoPwForest.Utworzyl.Id = -1;
            m_autoPwForest.Uwagi = "Przyjęcie wewnętrzne automatyczne.";
            m_autoPwForest.NrPrzychod = nrDok.NumerBiezacy.Value;
            m_autoPwForest.NrRozPrzychod = rozszerzenieNumeru;
            m_autoPwForest.NumerPrzychod = pelnaSygnaturaDokumentu;
            m_autoPwForest.Status = DokumentMagazynowy.SyncStatusEnum.Gotowy;
            m_autoPwForest.Typ = DokumentMagazynowyEnum.PrzychodWewnetrzny;
            m_autoPwForest.Wlasny = false;
            log.Error(string.Format("Poprawnie otwarto nowy automatyczny przychód wewnętrzny o nr {0}.", przychodWewnetrzny.Dane.NumerWewnetrzny.PelnaSygnatura));

            return przychodWewnetrzny.Dane.NumerWewnetrzny.PelnaSygnatura;
        }

        /// <summary>
        /// Dodaje pozycję do utworzonego wcześniej PW.
        /// </summary>
        /// <param name="towarId">Id towaru</param>
        /// <param name="ilosc">Ilość</param>
        public void DodajPozycjeDoPW(object towarId, object ilosc, object jm)
        {
            // Requires a receipt opened by OtworzPW. The object-typed arguments are checked at run
            // time: symbol string, quantity decimal, unit string, or ArgumentException.
            if (m_autoPwMoria == null || m_autoPwForest == null)
            {
                throw new InvalidOperationException("Dokument automatycznego PW nie został otwarty.");
            }

            if (!(towarId is string))
            {
                throw new ArgumentException("towarId");
            }
            if (!(ilosc is decimal))
            {
                throw new ArgumentException("ilosc");
            }
            if (!(jm is string))
            {
                throw new ArgumentException("jm");
            }

            log.Error(string.Format("Rozpoczęto dodawanie pozycji do dokumentu auto PW. Towar: {0}, ilość: {1}, jednostka miary: {2}", towarId, ilosc, jm));
            UstawOperatora(m_operatorLogin, m_operatorHaslo);
            var jednostkiMiaryManager = m_sfera.GetObject<IJednostkiMiar>();
            var asortymentManager = m_sfera.GetObject<IAsortymenty>();
            // The unit and the item are matched by symbol, ignoring case through ToLower. The unit
            // must also be one of the item's own units.
            var jednostkaMoria = jednostkiMiaryManager.Dane.Wszystkie().FirstOrDefault(jednostka => jednostka.Symbol.ToLower().Equals(((string)jm).ToLower()));

            if (jednostkaMoria == null)
            {
                throw new Exception(string.Format("Nie znaleziono jednostki miary {0} przy dodawaniu pozycji do automatycznego PW.", jm));
            }

            var asortymentMoria = asortymentManager.Dane.Wszystkie().FirstOrDefault(aso => aso.Symbol.ToLower().Equals(((string)towarId).ToLower()));

            if (asortymentMoria == null)
            {
                throw new Exception(string.Format("Nie znaleziono asortymentu {0} przy dodawaniu pozycji do automatycznego PW.", towarId));
            }

            var jmAso = asortymentMoria.JednostkiMiar.FirstOrDefault(jma => jma.JednostkaMiary.Symbol.ToLower().Equals(jednostkaMoria.Symbol.ToLower()));

            if (jmAso == null)
            {
                throw new Exception(string.Format("Nie znaleziono jednostki miary asortymentu {0} przy dodawaniu pozycji do automatycznego PW.", jm));
            }

            // Items without stock levels are skipped with a log entry. Tracked items go both to
            // the system receipt and to the Forest copy, with the Forest item found by symbol.
            if (asortymentMoria.Rodzaj.StanyMagazynowe)
            {
                m_autoPwMoria.Pozycje.Dodaj(asortymentMoria, (decimal)ilosc, jmAso);

                DokumentMagazynowyPozycja wydPozForest = new DokumentMagazynowyPozycja();
                wydPozForest.Ilosc = (decimal)ilosc;
                wydPozForest.Towar = m_forestDB.ZwrocTowar((string)towarId);
                m_autoPwForest.Pozycje.Add(wydPozForest);
                log.Error("Zakończono dodawanie pozycji do automatycznego PW.");
            }
            else
            {
                log.Error(string.Format("Wyszukany asortyment {0} nie posiada stanów magazynowych, nie zostanie on dodany do autoPW.", asortymentMoria.Symbol));
            }
        }

        /// <summary>
        /// Zamyka utworzony wcześniej dokument PW.
        /// </summary>
        public void ZamknijPW(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja)
        {
            // Does nothing when no receipt is open, so a second call after closing is harmless.
            if (m_autoPwMoria == null || m_autoPwForest == null) return;

            try
            {
                log.Error("Zamykanie dokumentu automatycznego przychodu wewnętrznego.");
                UstawOperatora(m_operatorLogin, m_operatorHaslo);

                // Recalculates before saving, and only when the receipt reports that it needs it.
                if (m_autoPwMoria.WymagaPrzeliczenia)
                {
                    m_autoPwMoria.Przelicz();
                }

                if (!m_autoPwMoria.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(m_autoPwMoria);
                    m_autoPwMoria.Dispose();
                    throw ex;
                }

                // After the save, the Forest copy gets the external id and is stored through
                // F_wstawDokumentyMagazynowe. An unknown main warehouse is passed as -1.
                var autoPwLista = new List<DokumentMagazynowy>();
                autoPwLista.Add(m_autoPwForest);
                m_autoPwForest.IdZewnetrznePrzychod = m_autoPwMoria.Dane.Id;

                Forest.Common.DB.Wynik wynik;
                int? idMag = m_forestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                m_forestDB.F_wstawDokumentyMagazynowe(autoPwLista, idMag != null ? idMag.Value : -1, null, null, out wynik);

                log.Error("Poprawnie zamknięto dokument automatycznego przychodu wewnętrznego.");
            }
            finally
            {
                // The shared state is cleared whether closing succeeded or not, so the next
                // OtworzPW starts from empty fields.
                m_autoPwForest = null;
                if (m_autoPwMoria != null)
                {
                    m_autoPwMoria.Dispose();
                    m_autoPwMoria = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Zapisuje dokument kasowy.
        /// </summary>
        /// <param name="pobranieKasowe">Pobranie kasowe</param>
        public void ZapiszDokumentKasowy(PobranieKasowe pobranieKasowe, decimal kurs, int idKasy, out int idZewn)
        {
            IOperacjaKasowa operacjaKasowa = null;

            try
            {
                log.Error(string.Format("Rozpoczęto dodawanie operacji kasowej na kwotę {0}", pobranieKasowe.Kwota));
                UstawOperatora(m_operatorLogin, m_operatorHaslo);
                // idZewn stays 0 unless the cash operation is saved.
                idZewn = 0;

                
                var operacjeKasoweManager = m_sfera.GetObject<IOperacjeKasowe>();
                var walutyManager = m_sfera.GetObject<IWaluty>();
                var kasaManager = m_sfera.GetObject<IKasy>();

                // The register must exist and have at least one stand; its first stand is used for
                // the operation.
                var kasa = kasaManager.Dane.Wszystkie().FirstOrDefault(k => k.Id == idKasy); //MOKG-2699
               
                if (kasa != null) 
                {
                    if (!kasa.Stanowiska.Any()) 
                    {
                        throw new Exception("Kasa nie zawiera żadnego stanowiska kasowego - nie można wystawić na nią operacji kasowej.");
                    }

                    var formyPlatnosciManager = m_sfera.GetObject<InsERT.Moria.Kasa.IFormyPlatnosci>();

                    // The cash form is found by a currency symbol equal to the Forest payment form
                    // text, among cash payment types.
                    var formaPlatnosci = formyPlatnosciManager.Dane.Wszystkie().FirstOrDefault(fp => fp.Waluta.Symbol == pobranieKasowe.FormaPlatnosci && fp.TypPlatnosci.Gotowkowy == true);

                    if (formaPlatnosci != null)
                    {
                        operacjaKasowa = operacjeKasoweManager.Utworz();
                        // The sign of the amount picks inflow or outflow, and the stored amount is
                        // absolute: -20 gives an outflow of 20, 20 an inflow of 20.
                        operacjaKasowa.Dane.Wplyw = pobranieKasowe.Kwota > 0;
                        operacjaKasowa.Dane.Gotowkowa = true;
                        operacjaKasowa.Dane.Kwota = Math.Abs(pobranieKasowe.Kwota);
                        operacjaKasowa.Dane.Data = pobranieKasowe.DataPobrania;
                        operacjaKasowa.Dane.Stanowisko = kasa.Stanowiska.FirstOrDefault();
                        operacjaKasowa.Dane.FormaPlatnosci = formaPlatnosci;
                        operacjaKasowa.Rozrachunkowa = false;
                        operacjaKasowa.Dane.Podmiot = null;

                        // The title is the Forest remarks cut to 144 characters.
                        string uwagi = pobranieKasowe.Uwagi.Length > 144 ? pobranieKasowe.Uwagi.Substring(0, 144) : pobranieKasowe.Uwagi;
                        operacjaKasowa.Dane.Tytul = uwagi;

                        if (!operacjaKasowa.Zapisz())
                        {
                            var ex = MoriaKonektor.Instance.StworzWyjatek(operacjaKasowa);
                            operacjaKasowa.Dispose();
                            throw ex;
                        }

                        idZewn = operacjaKasowa.Dane.Id;

                        log.Error("Zakończono dodawanie operacji kasowej.");
                    }
                    else
                    {
                        throw new Exception(string.Format("Nie znaleziono formy płatności gotówkowej dla waluty {0}", pobranieKasowe.FormaPlatnosci));
                    }
                }
                else
                {
                    throw new Exception("Nie znaleziono stanowiska kasowego do wystawienia operacji kasowej.");
                }
            }
            finally
            {
                // The operation object is disposed on every path once it exists.
                if (operacjaKasowa != null) operacjaKasowa.Dispose();
            }
        }

        #endregion

        private void Loguj(string server, string loginSql, string hasloSql, bool autentykacjaWin, string podmiot, string opLogin, string opHaslo, int? magazyn)
        {
            // Builds the settings, connects once, and keeps the credentials for later reconnects
            // by UstawOperatora. The warehouse argument is stored in m_magazyn.
            m_sysZewnUst = new Forest.Common.DB.SystemZewnetrznyUstawienia();
            m_sysZewnUst.Serwer = server;
            m_sysZewnUst.Uzytkownik = loginSql;
            m_sysZewnUst.Haslo = hasloSql;
            m_sysZewnUst.Baza = podmiot;
            m_sysZewnUst.AutentykacjaWindows = autentykacjaWin;
            m_magazyn = magazyn;
            m_sfera = MoriaKonektor.Instance.PolaczZeSfera(m_sysZewnUst, opLogin, opHaslo);

            m_operatorLogin = opLogin;
            m_operatorHaslo = opHaslo;
        }

        private void UstawOperatora(string opLogin, string opHaslo)
        {
            // Replaces m_sfera with a fresh connection. m_sysZewnUst must have been set by Loguj.
            m_sfera = MoriaKonektor.Instance.PolaczZeSfera(m_sysZewnUst, opLogin, opHaslo);
        }

        /// <summary>
        /// Ustawia właściwości kontrahenta
        /// </summary>
        /// <param name="podmiotForest">Kontrahent forest</param>
        /// <param name="podmiotMoria">Kontrahent Moria</param>
        private IPodmiot PrzepiszDanePodmiotu(Podmiot podmiotForest, IPodmiot podmiotMoria)
        {
            var myPodmiot = podmiotMoria;

            var wojewodztwaManager = m_sfera.GetObject<IWojewodztwa>();
            var gminaManager = m_sfera.GetObject<IGminy>();
            var grupyManager = m_sfera.GetObject<IGrupy>();
            var cechyManager = m_sfera.GetObject<ICechy>();
            var rodzajeKontaktuManager = m_sfera.GetObject<IRodzajeKontaktu>();
            var podmiotyManager = m_sfera.GetObject<IPodmioty>();

            // With a PESEL, a customer stored as a company is converted into a person and
            // unlocked. The name is split on spaces and the last word becomes the surname: 'A B C'
            // gives first name 'A B' and surname 'C', and a single word fills both.
            if (!string.IsNullOrEmpty(podmiotForest.PESEL))
            {
                if (podmiotMoria.Dane.Osoba == null)
                {
                    podmiotMoria = podmiotyManager.PrzeksztalcFirmeNaOsobe(myPodmiot.Dane, false);
                    podmiotMoria.Odblokuj();
                }

                podmiotMoria.Dane.Osoba.PESEL = podmiotForest.PESEL;

                var fullName = new List<string>(podmiotForest.Nazwa.Split(' '));

                if (fullName.Count > 1)
                {
                    podmiotMoria.Dane.Osoba.Nazwisko = fullName[fullName.Count - 1];
                    fullName.RemoveAt(fullName.Count - 1);
                    podmiotMoria.Dane.Osoba.Imie = string.Join(" ", fullName.ToArray());
                }
                else
                {
                    podmiotMoria.Dane.Osoba.Imie = podmiotForest.Nazwa;
                    podmiotMoria.Dane.Osoba.Nazwisko = podmiotForest.Nazwa;
                }
            }
            else
            {
                // Without a PESEL, the company fields are filled; this branch expects Firma to
                // exist on the customer.
                podmiotMoria.Dane.Firma.REGON = podmiotForest.REGON;
                podmiotMoria.Dane.Firma.Nazwa = podmiotForest.Nazwa;
                podmiotMoria.Dane.NazwaSkrocona = podmiotForest.Akronim;
            }

            // A missing signature is numbered first, so that the Forest symbol can then overwrite
            // the full signature.
            if (podmiotMoria.Dane.Sygnatura == null)
            {
                podmiotMoria.NadajNumer();
            }
            if (podmiotMoria.Dane.Sygnatura != null)
            {
                podmiotMoria.Dane.Sygnatura.PelnaSygnatura = podmiotForest.Symbol;
            }

            // A null NIP is stored as empty text.
            podmiotMoria.Dane.NIP = podmiotForest.NIP ?? String.Empty;

            // Groups are only added, never removed: the group named in Forest and the group whose
            // id equals the program value.
            if (podmiotForest.Grupa != null && !string.IsNullOrEmpty(podmiotForest.Grupa.Nazwa))
            {
                var gr = grupyManager.Znajdz(podmiotForest.Grupa.Nazwa);
                if (gr != null && !podmiotMoria.Dane.Grupy.Contains(gr.Dane))
                {
                    podmiotMoria.Dane.Grupy.Add(gr.Dane);
                }
            }

            if (podmiotForest.Program > 0)
            {
                var program = grupyManager.Dane.Wszystkie().FirstOrDefault(gr => gr.Id == podmiotForest.Program);

                if (program != null && !podmiotMoria.Dane.Grupy.Contains(program))
                {
                    podmiotMoria.Dane.Grupy.Add(program);
                }
            }

            // When Forest sends a feature list, it replaces the existing features completely;
            // names not found in the system are dropped.
            if (podmiotForest.Cechy != null)
            {
                podmiotMoria.Dane.Cechy.Clear();
                foreach (var cecha in podmiotForest.Cechy)
                {
                    if (!string.IsNullOrEmpty(cecha.Nazwa))
                    {
                        var tag = cechyManager.Znajdz(cecha.Nazwa);

                        if (tag != null)
                        {
                            podmiotMoria.Dane.Cechy.Add(tag.Dane);
                        }
                    }
                }
            }

            // Remarks are overwritten only with non-empty text.
            if (!string.IsNullOrEmpty(podmiotForest.Opis))
            {
                podmiotMoria.Dane.Uwagi = podmiotForest.Opis;
            }

            // Contacts are synced by kind name: a value updates or adds the contact, and an empty
            // value removes it. Phone and fax are handled only when Forest has an address.
            if (!string.IsNullOrEmpty(podmiotForest.WWW))
            {
                DodajKontakt(podmiotMoria, "strona internetowa", podmiotForest.WWW, rodzajeKontaktuManager);
            }
            else
            {
                UsunKontakt(podmiotMoria, "strona internetowa");
            }

            if (!string.IsNullOrEmpty(podmiotForest.Email))
            {
                DodajKontakt(podmiotMoria, "e-mail", podmiotForest.Email, rodzajeKontaktuManager);
            }
            else
            {
                UsunKontakt(podmiotMoria, "e-mail");
            }

            if (podmiotForest.Adres != null)
            {
                // A new address is added and made the primary one. The previous primary address
                // first gets empty details, then all fields are filled from Forest.
                AdresPodmiotu adres = podmiotMoria.DodajAdres(null);

                //czyszczenie starego adresu
                podmiotMoria.Dane.AdresPodstawowy.Szczegoly = new AdresSzczegoly();

                podmiotMoria.Dane.AdresPodstawowy = adres;

                var adresSzczegoly = podmiotMoria.Dane.AdresPodstawowy.Szczegoly;
                var adresForest = podmiotForest.Adres;

                adresSzczegoly.Ulica = adresForest.Ulica;
                adresSzczegoly.NrDomu = adresForest.NrDomu;
                adresSzczegoly.NrLokalu = adresForest.NrLokalu;
                adresSzczegoly.Miejscowosc = adresForest.Miejscowosc;
                adresSzczegoly.KodPocztowy = adresForest.Kod;
                adresSzczegoly.Poczta = adresForest.Poczta;

                if (!string.IsNullOrEmpty(adresForest.Gmina))
                {
                    // The municipality is matched by exact name; when it is not found, this is
                    // only logged.
                    var gmina = gminaManager.Dane.Wszystkie().Where(gm => gm.Nazwa.Equals(adresForest.Gmina)).FirstOrDefault();

                    if (gmina != null)
                    {
                        adresSzczegoly.Gmina = gmina;
                    }
                    else
                    {
                        log.Error(string.Format("Nie udało się znaleźć gminy o nazwie {0}", adresForest.Gmina));
                    }
                }

                if (adresForest.Wojewodztwo != null)
                {
                    if (adresForest.Wojewodztwo.Id.HasValue)
                    {
                        // The voivodeship is found by id, then the first one with the same name is
                        // assigned.
                        var wojewodztwo = wojewodztwaManager.Dane.Wszystkie().FirstOrDefault(w => w.Id == adresForest.Wojewodztwo.Id.Value);

                        if (wojewodztwo != null)
                        {
                            adresSzczegoly.Wojewodztwo = wojewodztwaManager.Dane.Wszystkie().Where(gm => gm.Nazwa.Equals(wojewodztwo.Nazwa)).FirstOrDefault();
                        }
                        else
                        {
                            log.Error(string.Format("Nie udało się znaleźć województwa o id {0}", adresForest.Wojewodztwo.Id.Value));
                        }
                    }
                }

                if (!string.IsNullOrEmpty(adresForest.Telefon))
                {
                    DodajKontakt(podmiotMoria, "telefon", adresForest.Telefon, rodzajeKontaktuManager);
                }
                else
                {
                    UsunKontakt(podmiotMoria, "telefon");
                }

                if (!string.IsNullOrEmpty(adresForest.Faks))
                {
                    DodajKontakt(podmiotMoria, "fax", adresForest.Faks, rodzajeKontaktuManager);
                }
                else
                {
                    UsunKontakt(podmiotMoria, "fax");
                }
            }
            // Price negotiation is always allowed; trade credit follows the Forest flag.
            podmiotMoria.Dane.MozliwoscNegocjacjiCeny = true;
            podmiotMoria.Dane.ZezwalajNaKredytKupiecki = podmiotForest.KredytKupiecki;

            return podmiotMoria;
        }

        private void DodajKontakt(IPodmiot podmiotMoria, string nazwaKontaktu, string wartoscKontaktu, IRodzajeKontaktu rodzajeKontaktu)
        {
            // A new contact gets the kind found by name and becomes primary. An existing contact
            // only gets the new value.
            var kontakt = podmiotMoria.Dane.Kontakty.FirstOrDefault(k => k.Rodzaj.Nazwa == nazwaKontaktu);
            if (kontakt == null)
            {
                kontakt = new Kontakt();
                var kontaktForest = rodzajeKontaktu.Znajdz(nazwaKontaktu);
                podmiotMoria.Dane.Kontakty.Add(kontakt);
                kontakt.Rodzaj = kontaktForest.Dane;
                kontakt.Wartosc = wartoscKontaktu;
                kontakt.Podstawowy = true;
            }
            else
            {
                kontakt.Wartosc = wartoscKontaktu;
            }
        }

        private void UsunKontakt(IPodmiot podmiotMoria, string nazwaKontaktu)
        {
            // Removes only the first contact of that kind.
            var kontakt = podmiotMoria.Dane.Kontakty.FirstOrDefault(k => k.Rodzaj.Nazwa == nazwaKontaktu);

            if (kontakt != null)
                podmiotMoria.Dane.Kontakty.Remove(kontakt);
        }

        private void PrzepiszProgramLojalnosciowy(Podmiot kontrahent, IPodmiot podmiotMoria)
        {
            // No card code clears every loyalty participation and the participant flag, then
            // saves.
            if (string.IsNullOrEmpty(kontrahent.KodKarty))
            {
                podmiotMoria.Dane.UczestnictwaProgramowLojalnosciowych.Clear();
                podmiotMoria.Dane.UczestnikProgramuLojalnosciowego = false;
                if (!podmiotMoria.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(podmiotMoria);
                    podmiotMoria.Dispose();
                    throw ex;
                }
            }
            else
            {
                // Card codes longer than 128 characters stop the export before anything is saved.
                if (kontrahent.KodKarty.Length > 128)
                {
                    throw new Exception("Długość kodu karty kontrahenta w Subiekcie nexo nie może przekroczyć 128 znaków.");
                }
                // The basic program is read through the 'NoTracking' data; a missing program stops
                // the export.
                var programyLojalnosciowed = (IProgramyLojalnoscioweDaneDomyslne)m_sfera.GetNamedObject<IProgramyLojalnoscioweData>("NoTracking");
                var programLojalnosciowy = programyLojalnosciowed.PodstawowyProgramLojalnosciowy;
                if (programLojalnosciowy == null)
                {
                    throw new Exception("Brak podstawowego programu lojalnościowego.");
                }

                //ustawienie flag na obiekcie podmiotu
                podmiotMoria.Dane.UczestnikProgramuLojalnosciowego = true;
                // The participant flag is saved before the SQL, so the row refers to a stored
                // customer.
                if (!podmiotMoria.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(podmiotMoria);
                    podmiotMoria.Dispose();
                    throw ex;
                }

                //bezpośredni dostęp do bazy danych
                var uczestnictwaProgramuLojalnosciowego =
                    podmiotMoria.Dane.UczestnictwaProgramowLojalnosciowych.FirstOrDefault(
                        u => u.ProgramLojalnosciowy.Id == programLojalnosciowy.Id);

                // The card number is written with direct SQL: an insert when the saved customer
                // has no participation in the basic program, an update of NumerKarty otherwise.
                // The command and the connection are closed in finally.
                SqlConnection conn = new SqlConnection(m_SysZewnDB.Settings.ConnectionString);
                SqlCommand comand = null;
                try
                {
                    conn.Open();

                    comand = new SqlCommand(
                        uczestnictwaProgramuLojalnosciowego == null
                            ? SqlDodajProgramLojalnosciowy
                            : SqlEdytujProgramLojalnosciowy, conn);
                    comand.Parameters.AddWithValue("@nrKarty", kontrahent.KodKarty);
                    comand.Parameters.AddWithValue("@podmiotId", podmiotMoria.Dane.Id);
                    comand.Parameters.AddWithValue("@programId", programLojalnosciowy.Id);

                    comand.ExecuteNonQuery();
                }
                finally
                {
                    if (comand != null) comand.Dispose();
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
        }
        public void ZablokujMagazyn(int magazynPos, Guid idSklepu, string nazwaSklepu, string adresSklepu)
        {
            var magazynyMgr = m_sfera.GetObject<IMagazyny>();
            // Locks the warehouse for the given shop only when it exists and the sync definition
            // requires warehouse exclusivity; a failed save throws.
            var magazynMoria = magazynyMgr.Dane.Wszystkie().FirstOrDefault(m => m.Id == magazynPos);
            if(magazynMoria != null && Forest.Synchronizacja.Wspolne.SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu){
                var magazyn = magazynyMgr.Znajdz(magazynMoria);
                magazyn.SubiektSprint_ZablokujMagazyn(idSklepu, nazwaSklepu, adresSklepu); 
                
                if (!magazyn.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(magazyn);
                    magazyn.Dispose();
                    throw ex;
                }
            }
        }

        public void OdblokujMagazyn(int magazynPos)
        {
            var magazynyMgr = m_sfera.GetObject<IMagazyny>();
            var magazynMoria = magazynyMgr.Dane.Wszystkie().FirstOrDefault(m => m.Id == magazynPos);
            // Unlocks without checking exclusivity; an unknown warehouse is ignored.
            if (magazynMoria != null)
            {
                var magazyn = magazynyMgr.Znajdz(magazynMoria);
                magazyn.SubiektSprint_OdblokujMagazyn();
                if (!magazyn.Zapisz())
                {
                    var ex = MoriaKonektor.Instance.StworzWyjatek(magazyn);
                    magazyn.Dispose();
                    throw ex;
                }
            }
        }

        public void Zarejestruj(Guid idSklepu)
        {
            
        }

        public void Wyrejestruj()
        {
            
        }
    }
}
