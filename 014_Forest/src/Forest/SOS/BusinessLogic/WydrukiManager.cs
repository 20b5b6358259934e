/*
 * Builds and sends printouts for sales documents, warehouse documents, cash-session balances,
 * returnable-packaging reports and cash deposits or withdrawals, and passes print-definition
 * records straight through to the data layer. There are two print paths. The text path picks a
 * WzorzecTekstowy template for the current workstation, turns the document into raw bytes through
 * WzorzecHandler and sends them to the workstation's text printer. The dictionary path fills a
 * string-keyed dictionary with named values and hands it, with a TypWydruku, to a ManagerWydrukow
 * created from the database connection string. Text templates are read from the database on first
 * use and kept in an in-memory list. WydrukiTekstoweZmiana is raised when that list is loaded or
 * changed.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using Forest.WydrukiTekstowe;
using System.Net;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Windows.Forms;
using Forest.Wydruki;

namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// Each instance keeps its own cache of text templates, so two instances can hold different
    /// copies of the same records.
    /// </summary>
    public class WydrukiManager
    {

        /// <summary>
        /// Raised after the template cache is first loaded, and after each add or delete. It is
        /// also raised after a modify, but only when the cache already exists. The sender is this
        /// manager and the arguments are empty.
        /// </summary>
        public event System.EventHandler WydrukiTekstoweZmiana;

        /// <summary>
        /// Database access used for text templates, the current workstation, print-definition DAOs
        /// and the connection string for the print manager.
        /// </summary>
        private SOSDataProvider.DbAPI m_dbapi;
        /// <summary>
        /// Supplies shop data, the main currency, sales-document queries, dictionaries and the list
        /// of configured text printers.
        /// </summary>
        private SubiektSprintZarzadzanie m_zarzadzanie;

        /// <summary>
        /// Stays null until ZwrocWydrukiTekstowe or an add or delete loads it from the database.
        /// After that, add, modify and delete update it in place instead of reloading it.
        /// </summary>
        private List<Forest.Obiekty.WzorzecTekstowy> m_wzorceTekstowe;

        /// <summary>
        /// Builds the document text and the printer-ready byte array for the text print path.
        /// </summary>
        private WzorzecHandler m_wzorzecHandler;

        public WydrukiManager(SOSDataProvider.DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            m_wzorzecHandler = new WzorzecHandler();
            m_zarzadzanie = zarzadzanie;
            m_dbapi = dbapi;
        }

        /// <summary>
        /// Invokes the event only when it has subscribers, so raising it with no handlers attached
        /// does nothing.
        /// </summary>
        private void OdpalWzorceTekstoweZmienione()
        {
            if (WydrukiTekstoweZmiana != null)
            {
                WydrukiTekstoweZmiana.Invoke(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Loads the list lazily. The database is read and the event raised only on the call that
        /// finds the cache empty. Later calls return the same list instance, so callers also see
        /// the changes that the add, modify and delete methods make to it.
        /// </summary>
        public List<WzorzecTekstowy> ZwrocWydrukiTekstowe()
        {
            if (m_wzorceTekstowe == null)
            {
                m_wzorceTekstowe = m_dbapi.ZwrocListeWzorcowTekstowych();
                OdpalWzorceTekstoweZmienione();
            }

            return m_wzorceTekstowe;
        }

        /// <summary>
        /// Inserts into the database first and returns the id it produced. With a loaded cache, the
        /// new object gets that id and is appended. With no cache, the whole list is read back from
        /// the database, and that list already contains the new record. Both branches raise the
        /// change event.
        /// </summary>
        public int DodajWzorzecTekstowy(Forest.Obiekty.WzorzecTekstowy w)
        {            
            int id = m_dbapi.DodajWzorzecTekstowy(w);

            if (m_wzorceTekstowe != null)
            {
                if (w.Domyslny == true)
                {
                    // Keeps at most one default template per Typ in the cache. Every cached
                    // template of the same Typ loses its default flag. The new object is not in
                    // the list yet, so its own flag is kept.
                    m_wzorceTekstowe.ForEach(wt => { if (wt.Typ == w.Typ) wt.Domyslny = false; });                        
                }

                w.Id = id;
                m_wzorceTekstowe.Add(w);
            }else
            {
                m_wzorceTekstowe = m_dbapi.ZwrocListeWzorcowTekstowych() ;
            }

            OdpalWzorceTekstoweZmienione();

            return id;
        }

        /// <summary>
        /// Saves the change to the database. The cache and the event are touched only if the cache
        /// has already been loaded. With no cache, the next ZwrocWydrukiTekstowe call reads the
        /// updated record.
        /// </summary>
        public void ModyfikujWzorzecTekstowy(Forest.Obiekty.WzorzecTekstowy w)
        {
            m_dbapi.PoprawWzorzecTekstowy(w);            

            if (m_wzorceTekstowe != null)
            {
                // The flag is copied first because the edited object can be the very instance held
                // in the list. The ForEach below would then clear its flag too, and the next step
                // puts it back.
                bool noweDomyslny = w.Domyslny;

                if (noweDomyslny == true)
                {
                    m_wzorceTekstowe.ForEach(wt => { if (wt.Typ == w.Typ) wt.Domyslny = false; });
                }

                w.Domyslny = noweDomyslny;

                // Remove followed by Add replaces the matching entry and moves it to the end of
                // the list. Remove uses the type's equality. If nothing matches, the object is
                // only appended.
                m_wzorceTekstowe.Remove(w);
                m_wzorceTekstowe.Add(w);

                OdpalWzorceTekstoweZmienione();
            }
        }

        /// <summary>
        /// Deletes from the database before touching the cache. With no cache loaded, the list is
        /// read afterwards, so it already excludes the deleted record. With a cache, Remove does
        /// nothing if no entry matches.
        /// </summary>
        public void UsunWzorzecTekstowy(Forest.Obiekty.WzorzecTekstowy w)
        {

            m_dbapi.UsunWzorzecTekstowy(w);

            if (m_wzorceTekstowe != null) m_wzorceTekstowe.Remove(w);
            else
            {
                m_wzorceTekstowe = m_dbapi.ZwrocListeWzorcowTekstowych();
            }

            OdpalWzorceTekstoweZmienione();
        }

        

        /// <summary>
        /// Prints a test using the first sales document found for the template type. Only the
        /// invoice and receipt-evidence template types fetch documents, using the first search mode
        /// from the dictionaries. Every other type leaves the list null and ends in the exception
        /// below. The chosen document has its data filled in before DrukujTekstowo runs, so the
        /// test goes through the same workstation, template and printer checks as a real print.
        /// </summary>
        public void WyprobujWydruk(Forest.Obiekty.TypWzorcaTekstowegoEnum typWzorca)
        {

            List<Dokument> dokumenty = null;

            switch ((Forest.Obiekty.TypWzorcaTekstowegoEnum)typWzorca)
            {
                case Forest.Obiekty.TypWzorcaTekstowegoEnum.DokumentSprzedazyFaktura:
                    dokumenty = m_zarzadzanie.DokumentyManager.ZwrocListeDokumentowSprzedazy(m_zarzadzanie.Slowniki.ZwrocListeTrybowWyszukiwaniaDokumentowSprzedazy()[0], Dokument.TypDokumentuEnum.Faktura, false, false, null, null, null, null, string.Empty, null,null, false, 0,10);
                    break;
                case Forest.Obiekty.TypWzorcaTekstowegoEnum.DokumentSprzedazyParagon:
                    dokumenty = m_zarzadzanie.DokumentyManager.ZwrocListeDokumentowSprzedazy(m_zarzadzanie.Slowniki.ZwrocListeTrybowWyszukiwaniaDokumentowSprzedazy()[0], Dokument.TypDokumentuEnum.DowodSprzedazy, false, false, null, null, null, null, string.Empty,null,null, false, 0, 10);
                    break;
                default:
                    break;
            }
            // This also covers the case where the query returns an empty list, not only a null
            // one.
            if (dokumenty == null ||  dokumenty.Count == 0) throw new Exception("Aby wypróbować wzorzec wydruku, musi być już wystawiony przynajmniej jeden dokument odpowiedniego typu.");

            Dokument d = dokumenty[0];
            m_zarzadzanie.DokumentyManager.UzupelnijDane(d, true);
            DrukujTekstowo(d);            
        }


        /// <summary>
        /// Resolves everything the text printout needs, then prints. Steps in order: the shop, the
        /// main currency and the issuing user, then the current workstation. Next come checks that
        /// a template and a text printer are assigned, the template id for the document type, the
        /// cached template with that id, and a copy of the printer settings. Last, it builds the
        /// byte data and sends it the required number of times. Each missing setting is reported
        /// with an exception naming the workstation.
        /// </summary>
        public void DrukujTekstowo(Forest.Obiekty.Dokument d)
        {
            Forest.Obiekty.Sklep sklep = m_zarzadzanie.ZwrocDaneSklepu();
            Forest.Obiekty.Waluta walutaGlowna = m_zarzadzanie.ParametrySystemu.WalutaGlowna;
            Forest.Obiekty.Uzytkownik uzytkownik = d.Wystawil;

            //trzeba ustalić który wzorzec wydruku tekstowego zastosować
            Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia stanowisko = m_dbapi.Stanowisko_ZwrocBiezace();
            WzorzecTekstowy wzorzec=null;

            // A receipt-evidence document whose contractor is null or has Id 1 needs
            // WzorzecParagon; any other contractor needs WzorzecParagonImienny. For an invoice,
            // WzorzecFaktura must be set even when the invoice is simplified, because the third
            // clause does not look at CzyUproszczona. So a simplified invoice needs both invoice
            // templates assigned.
            if ((d.Typ == Dokument.TypDokumentuEnum.DowodSprzedazy && (d.Kontrahent == null || d.Kontrahent.Id == 1) && stanowisko.WzorzecParagon==null)
                || (d.Typ == Dokument.TypDokumentuEnum.DowodSprzedazy && d.Kontrahent != null && d.Kontrahent.Id != 1 && stanowisko.WzorzecParagonImienny == null)
                || (d.Typ == Dokument.TypDokumentuEnum.Faktura && stanowisko.WzorzecFaktura == null)
                || (d.Typ == Dokument.TypDokumentuEnum.Faktura && d.CzyUproszczona && stanowisko.WzorzecFakturaUproszczona == null)                
                || (d.Typ == Dokument.TypDokumentuEnum.Paragon && stanowisko.WzorzecZwrot == null)
                || ((d.Typ == Dokument.TypDokumentuEnum.FakturaDetaliczna && stanowisko.WzorzecFakturaDetaliczna == null)))
            {
                throw new Exception(string.Format("Bieżące stanowisko ({0}) nie ma przypisanego tekstowego wzorca wydruku.", stanowisko.Nazwa));
            }

            // Checked after the template check, so a workstation missing both settings reports the
            // missing template first.
            if (stanowisko.DrukarkaTekstowa == null)
            {
                throw new Exception(string.Format("Bieżące stanowisko ({0}) nie ma przypisanej drukarki tekstowej.", stanowisko.Nazwa));
            }


            //pobranie idków wzorców
            int idWzorzec = 0;
            // Follows the same contractor and simplified-invoice rules as the check above, so the
            // template read here is never null. Document types not listed keep id 0.
            switch (d.Typ)
            {
                case Forest.Obiekty.Dokument.TypDokumentuEnum.DowodSprzedazy:
                    idWzorzec = d.Kontrahent != null && d.Kontrahent.Id != 1 ? stanowisko.WzorzecParagonImienny.Id :  stanowisko.WzorzecParagon.Id ;
                    break;
                case Forest.Obiekty.Dokument.TypDokumentuEnum.Faktura:
                    idWzorzec = d.CzyUproszczona ? stanowisko.WzorzecFakturaUproszczona.Id : stanowisko.WzorzecFaktura.Id ;
                    break;
                case Forest.Obiekty.Dokument.TypDokumentuEnum.Paragon:
                    idWzorzec = stanowisko.WzorzecZwrot.Id;
                    break;
                case Forest.Obiekty.Dokument.TypDokumentuEnum.FakturaDetaliczna:
                    idWzorzec = stanowisko.WzorzecFakturaDetaliczna.Id;
                    break;
                default:
                    break;

            }

            // Reading through ZwrocWydrukiTekstowe loads the cache on first use, which can raise
            // the change event while printing. The first template whose Id equals the chosen id is
            // used.
            foreach (Forest.Obiekty.WzorzecTekstowy w in ZwrocWydrukiTekstowe())
            {
                if (w.Id == idWzorzec)
                {
                    wzorzec = w;
                    break;
                }
            }

            //pobranie danych drukarki tekstowej
            Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia drukarkaTekstowaUstawienia=null;
            // Looks up the workstation's printer among the configured text printers by Id. The
            // code-page rewrite below is applied to the object returned by UtworzKopie, not to the
            // list entry itself.
            foreach (Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia d2 in m_zarzadzanie.UrzadzeniaManager.DrukarkiTekstowe_ZwrocListe())
            {
                if (d2.Id == stanowisko.DrukarkaTekstowa.Id)
                {                    
                    drukarkaTekstowaUstawienia = d2.UtworzKopie() as Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia;
                    break;
                }
            }

            if (drukarkaTekstowaUstawienia != null)//jezeli odnaleziono wybrana drukarke
            {
                // Code-page values found as keys in StronaKodowa.Slownik are replaced by the value
                // they map to. Values that are not keys are passed on unchanged.
                if(Forest.Obiekty.StronaKodowa.Slownik.ContainsKey(drukarkaTekstowaUstawienia.StronaKodowa))
                    drukarkaTekstowaUstawienia.StronaKodowa = Forest.Obiekty.StronaKodowa.Slownik[drukarkaTekstowaUstawienia.StronaKodowa];


                // The template type, not the document type, decides how the document text is
                // built. The prepared bytes are then produced once and reused for every copy.
                string daneDokumentu = m_wzorzecHandler.F_budujDaneDokumentu(wzorzec.Typ, d, sklep, walutaGlowna, uzytkownik);
                byte[] wydruk = m_wzorzecHandler.F_preparujWydruk(wzorzec, drukarkaTekstowaUstawienia, daneDokumentu);

                DrukarkaTekstowa drukarkaTekstowa = new DrukarkaTekstowa(drukarkaTekstowaUstawienia.Drukarka);                
                // A duplicate, meaning any non-empty DuplikatTekst, prints once. Otherwise the
                // template's copy count is used. For example, LiczbaKopii 2 and no duplicate text
                // give two prints, while a duplicate gives one. A copy count of 0 or less prints
                // nothing.
                int iloscKopiiDoWydrukowania = string.IsNullOrEmpty(d.DuplikatTekst) ? wzorzec.LiczbaKopii : 1;
                for (int i = 0; i < iloscKopiiDoWydrukowania; i++)
                {
                    drukarkaTekstowa.F_wydrukujTekstowo(wydruk);
                }                
            }
            else
            {
                // Reached when the workstation's printer Id is not among the configured text
                // printers.
                throw new Exception("Brak danych drukarki tekstowej.");
            }
        }


        /// <summary>
        /// Returns the workstation settings list straight from the data layer.
        /// </summary>
        public IList<StanowiskoUstawienia> ZwrocUstawieniaStanowisk()
        {
            return m_dbapi.Stanowiska_ZwrocListe(false);
        }


        /// <summary>
        /// Lists the print definitions stored for one workstation id.
        /// </summary>
        public IList<WydrukInformacje> ZwrocInformacjeOWydrukachStanowiska(int idStanowiska)
        {
            return m_dbapi.FabrykaDaoWydrukow.WydrukDAO.ZwrocListeWydrukowStanowiska(idStanowiska);                        
        }

        /// <summary>
        /// Saves a print definition, creating or updating it through the DAO.
        /// </summary>
        public void ZapiszWydruk(WydrukInformacje wydruk)
        {
            m_dbapi.FabrykaDaoWydrukow.WydrukDAO.DodajLubZmienWydruk(wydruk);
        }

        /// <summary>
        /// Returns every TypWydruku value in the order Enum.GetValues gives them, which is
        /// ascending by underlying value. Adding an enum member adds it to this list with no other
        /// change.
        /// </summary>
        public IList<TypWydruku> ZwrocTypyWydruku()
        {
            List<TypWydruku> l = new List<TypWydruku>();
            foreach (TypWydruku t in Enum.GetValues(typeof(TypWydruku)))
            {
                l.Add(t);
            }

            return l;
        }


        /// <summary>
        /// Returns all print templates through the template DAO.
        /// </summary>
        public IList<SzablonWydruku> ZwrocSzablonyWydruku()
        {
            return m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonyWydruku();
        }


        /// <summary>
        /// Returns all print data sources through the data-source DAO.
        /// </summary>
        public IList<ZrodloDanych> ZwrocZrodlaDanych()
        {
            return m_dbapi.FabrykaDaoWydrukow.ZrodloDanychDAO.ZwrocZrodlaDanych();
        }



        /// <summary>
        /// Deletes a print definition through the DAO.
        /// </summary>
        public void UsunWydruk(WydrukInformacje wydruk)
        {
            m_dbapi.FabrykaDaoWydrukow.WydrukDAO.UsunWydruk(wydruk);
        }

        /// <summary>
        /// Saves a data source through the DAO.
        /// </summary>
        public void ZapiszZrodloDanych(ZrodloDanych zrodlo)
        {
            m_dbapi.FabrykaDaoWydrukow.ZrodloDanychDAO.ZapiszZrodloDanych(zrodlo);
        }

        /// <summary>
        /// Deletes a data source through the DAO.
        /// </summary>
        public void UsunZrodloDanychWydruku(ZrodloDanych zrodlo)
        {
            m_dbapi.FabrykaDaoWydrukow.ZrodloDanychDAO.UsunZrodloDanych(zrodlo);
        }

        /// <summary>
        /// Saves a print template, creating or updating it through the DAO.
        /// </summary>
        public void ZapiszSzablonWydruku(SzablonWydruku szablon)
        {
            m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.DodajLubZmienSzablonWydruku(szablon);
        }

        /// <summary>
        /// Deletes a print template through the DAO.
        /// </summary>
        public void UsunSzablonWydruku(SzablonWydruku szablon)
        {
            m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.UsunSzablon(szablon);
        }


        /// <summary>
        /// Returns only the templates the DAO treats as graphic.
        /// </summary>
        public List<SzablonWydruku> ZwrocGraficzneSzablonyWydruku()
        {
            return m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocGraficzneSzablonyWydruku();
        }

        /// <summary>
        /// Looks up a template by its name through the DAO.
        /// </summary>
        public SzablonWydruku ZwrocSzablonPoNazwie(String nazwaSzablonu)
        {

            return m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonWydrukuPoNazwie(nazwaSzablonu);

        }

        /// <summary>
        /// Looks up a data source by its name through the DAO.
        /// </summary>
        public ZrodloDanych ZwrocZrodloDanychPoNazwie(String nazwaZrodlaDanych)
        {

            return m_dbapi.FabrykaDaoWydrukow.ZrodloDanychDAO.ZwrocZrodloDanychPoNazwie(nazwaZrodlaDanych);
        }


        /// <summary>
        /// Looks up a template by its id through the DAO.
        /// </summary>
        public SzablonWydruku ZwrocSzablonPoId(int id)
        {

            return m_dbapi.FabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonWydrukuPoId(id);

        }

        /// <summary>
        /// Sends each warehouse document type to its own builder. Every builder puts the shop and
        /// the document into the dictionary under the same keys and differs only in the TypWydruku
        /// it passes on.
        /// </summary>
        public void DrukujDokumentMagazynowy(DokumentMagazynowy dokument)
        {
            switch (dokument.Typ)
            {
                case DokumentMagazynowyEnum.Inwentaryzacja:
                    // For stock-taking documents, the income number is changed only for the print
                    // and then restored. For example, income "A" and outgoing "B" print as "A
                    // powiązany z B". An empty outgoing number leaves the income number unchanged.
                    String bufNrPrzychod = dokument.NumerPrzychod;
                    if (!string.IsNullOrEmpty(dokument.NumerRozchod))
                    {
                        dokument.NumerPrzychod = string.Format("{0} powiązany z {1}", dokument.NumerPrzychod, dokument.NumerRozchod);
                    }
                    DrukujDokumentInwentaryzacji(dokument);
                    dokument.NumerPrzychod = bufNrPrzychod;
                    break;
                case DokumentMagazynowyEnum.MM:
                    DrukujDokumentMM(dokument);
                    break;
                case DokumentMagazynowyEnum.MMw:
                    DrukujDokumentMMw(dokument);
                    break;
                case DokumentMagazynowyEnum.PZ:
                    DrukujDokumentPZ(dokument);
                    break;
                case DokumentMagazynowyEnum.IWW:
                    DrukujDokumentIWW(dokument);
                    break;
                case DokumentMagazynowyEnum.WZ:
                    DrukujDokumentWZ(dokument);
                    break;
                case DokumentMagazynowyEnum.PZa:
                    DrukujDokumentPZa(dokument);
                    break;
                case DokumentMagazynowyEnum.PZv:
                    DrukujDokumentPZv(dokument);
                    break;
				case DokumentMagazynowyEnum.Przesort:
					DrukujPrzesort(dokument);
					break;
                default:
                    // Any warehouse type without a case here is rejected with an exception and
                    // nothing is printed.
                    throw new Exception("Nie można drukować wybranego typu dokumentów.");
            }
        }

        /// <summary>
        /// The print definition for this type reads the values stored under the keys "sklep" and
        /// "dokument".
        /// </summary>
        private void DrukujPrzesort(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyPrzesort, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the PZv print type.
        /// </summary>
        private void DrukujDokumentPZv(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyPZv, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the PZa print type.
        /// </summary>
        private void DrukujDokumentPZa(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyPZa, daneWydruku);
        }

        /// <summary>
        /// Drukuje raport initial bilance na danej sesji
        /// </summary>
        public void DrukujBO(Forest.Obiekty.Sesja sesja)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["daneSesji"] = sesja;
            daneWydruku["data"] = DateTime.Now;
            daneWydruku["sklep"] = sklep;
            
            // Builds one opening row per session balance line, holding its name, its opening
            // amount in that line's currency and the same amount in the main currency.
            var pozycjeOtwarcia = new List<PozycjaBilansu>();
            foreach (var item in sesja.Bilans)
            {
                pozycjeOtwarcia.Add(new PozycjaBilansu(item.Nazwa, item.Otwarcie, item.OtwarcieGlowna));
            }
            daneWydruku["pozycjeOtwarcia"] = pozycjeOtwarcia;

            this.WydrukujDokument(TypWydruku.BilansOtwarcia, daneWydruku);
        }

        /// <summary>
        /// Drukuje raport zamknięcia kasy na danej sesji
        /// </summary>
        public void DrukujBZ(Sesja sesja)
        {
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();
            var daneWydruku = new Dictionary<string, object>();

            daneWydruku["daneSesji"] = sesja;
            daneWydruku["sklep"] = sklep;
            daneWydruku["data"] = DateTime.Now;

            var pozycjeOtwarcia = new List<PozycjaBilansu>();
            // Three fixed rows sum receipts, invoices and returns across all balance lines, using
            // only the main-currency amounts. For example, lines with ParagonyGlowna 100 and 40
            // give a "Paragony" row of 140.
            var pozycjeDokumentow = new Dictionary<string,PozycjaBilansu>();
            pozycjeDokumentow["Paragony"] = new PozycjaBilansu("Paragony");
            pozycjeDokumentow["Faktury"] = new PozycjaBilansu("Faktury");
            pozycjeDokumentow["Zwroty"] = new PozycjaBilansu("Zwroty");

            var pozycjePobran = new List<PozycjaBilansu>();
            var pozycjeRazem = new List<PozycjaBilansu>();
            var pozycjePlatnosci = new List<PozycjaBilansu>();
            var pozycjeRoznic = new List<PozycjaBilansu>();
            foreach (var item in sesja.Bilans)
            {
                pozycjeOtwarcia.Add(new PozycjaBilansu(item.Nazwa, item.Otwarcie, item.OtwarcieGlowna));
                pozycjeDokumentow["Paragony"].WartoscWalutaSystemowa += item.ParagonyGlowna;
                pozycjeDokumentow["Faktury"].WartoscWalutaSystemowa += item.FakturyGlowna;
                pozycjeDokumentow["Zwroty"].WartoscWalutaSystemowa += item.ZwrotyGlowna;
                // The per-line total adds receipts, invoices and returns in both currencies. For
                // example, 100, 50 and 20 give 170.
                pozycjeRazem.Add((new PozycjaBilansu(item.Nazwa, (item.Paragony + item.Faktury + item.Zwroty), (item.ParagonyGlowna + item.FakturyGlowna + item.ZwrotyGlowna))));
                pozycjePobran.Add(new PozycjaBilansu(item.Nazwa, item.Pobrania, item.PobraniaGlowna));
                pozycjePlatnosci.Add(new PozycjaBilansu(item.Nazwa, item.Zamkniecie, item.ZamkniecieGlowna));
                pozycjeRoznic.Add(new PozycjaBilansu(item.Nazwa, item.Roznica, item.RoznicaGlowna));
            }

            daneWydruku["otwarcie"] = pozycjeOtwarcia;
            // Copies the three document rows from the dictionary into a list for the print.
            daneWydruku["dokumenty"] = new List<PozycjaBilansu>(pozycjeDokumentow.Values);
            daneWydruku["pobrania"] = pozycjePobran;
            daneWydruku["podliczenie"] = pozycjeRazem;
            daneWydruku["platnosci"] = pozycjePlatnosci;
            daneWydruku["roznica"] = pozycjeRoznic;

            this.WydrukujDokument(TypWydruku.BilansZamkniecia, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the WZ print type.
        /// </summary>
        private void DrukujDokumentWZ(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyWZ, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the MMw print type.
        /// </summary>
        private void DrukujDokumentMMw(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyMMw, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the IWW print type.
        /// </summary>
        private void DrukujDokumentIWW(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyIWW, daneWydruku);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the PZ print type.
        /// </summary>
        private void DrukujDokumentPZ(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyPZ, daneWydruku);
        }

        /// <summary>
        /// The end point of every dictionary-based print. A new print manager is created for each
        /// call from the database connection string. The workstation is identified by the host name
        /// that DNS resolution of "localhost" returns, so the print settings are chosen per machine
        /// by that name.
        /// </summary>
        private void WydrukujDokument(TypWydruku typWydruku, Dictionary<string, object> slownikDanych)
        {
            var manager = ManagerWydrukow.TworzDomyslnyManagerWydrukow(m_dbapi.BazaDanych.ConnectionString);

            string stanowiskoId = Dns.GetHostEntry("localhost").HostName;
            manager.Drukuj(typWydruku, stanowiskoId, slownikDanych);
        }

        /// <summary>
        /// Same dictionary shape as the other warehouse builders, for the MM print type.
        /// </summary>
        private void DrukujDokumentMM(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();

            daneWydruku["sklep"] = sklep;
            daneWydruku["dokument"] = dokument;

            WydrukujDokument(TypWydruku.DokumentMagazynowyMM, daneWydruku);
        }


        /// <summary>
        /// Receives the document after its income number may have been combined with the outgoing
        /// number by the caller.
        /// </summary>
        private void DrukujDokumentInwentaryzacji(DokumentMagazynowy dokument)
        {
            var daneWydruku = new Dictionary<String, Object>();
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();
            
            daneWydruku["dokument"] = dokument;
            daneWydruku["sklep"] = sklep;

            WydrukujDokument(TypWydruku.DokumentMagazynowyInwentaryzacja, daneWydruku);
        }
        

        /// <summary>
        /// Maps the sales-document type to a print type. Types with no case fall back to
        /// DokumentInformacyjny. The named receipt is chosen here by the contractor's Indywidualny
        /// flag, while the text path chooses it by contractor Id, so the two paths can pick
        /// different layouts for the same document.
        /// </summary>
        public void DrukujDokumentSprzedazy(Forest.Obiekty.Dokument dokument)
        {
            TypWydruku typDokumentu = TypWydruku.DokumentInformacyjny;
            switch (dokument.Typ)
            {
                case Dokument.TypDokumentuEnum.Faktura:
                    typDokumentu = dokument.CzyUproszczona ? TypWydruku.FakturaUproszczona : TypWydruku.Faktura; break;
                case Dokument.TypDokumentuEnum.DowodSprzedazy:
                    if (dokument.Kontrahent != null && dokument.Kontrahent.Indywidualny)
                        typDokumentu = TypWydruku.DowodSprzedazyImienny;
                    else typDokumentu = TypWydruku.DowodSprzedazyParagon;
                    break;
                case Dokument.TypDokumentuEnum.Paragon:
                    typDokumentu = TypWydruku.Paragon; break;
                case Dokument.TypDokumentuEnum.FakturaDetaliczna:
                    typDokumentu = TypWydruku.FakturaDetaliczna; break;
            }

            this.WydrukujDokument(typDokumentu, dokument);
        }

        /// <summary>
        /// Drukuje dokument wykorzystując 
        /// unowocześniony system Wydruków
        /// </summary>
        /// <param name="typWydruku"></param>
        /// <param name="dokument">dokument kasowy</param>
        private void WydrukujDokument(TypWydruku typWydruku, Dokument dokument)
        {
            // The full number is saved because a receipt-evidence document without a number gets a
            // temporary one for the print. It is restored afterwards.
            string staryNumerDokumentu = dokument.NumerPelny;
            // pobimy wszystkie generyczne dane
            var wartosciSlownika = new Dictionary<string, object>();

            // dodajmy do słownika dane dokumentu i sklepu potrzebne do wydruku
            // dane dokumentu:
            wartosciSlownika["dokument"] = dokument;

            // dane sklepu:
            wartosciSlownika["sklep"] = m_zarzadzanie.ZwrocDaneSklepu();

            // parametr "oryginal/kopia"
            wartosciSlownika["oryginal-kopia"] = "oryginał";

            // wystawiający sprzedaż
            wartosciSlownika["wystawiajacy"] = dokument.Wystawil.ImieNazwisko;

            //tekst duplikatu
            wartosciSlownika["duplikat"] = dokument.DuplikatTekst; 

            // dodaj do dokumentu podsumowania VAT gdyby drukarka nie obsługiwała obliczeń
            dokument.DodajPodsumowanieVATDoWydruku();

            // odbiorca towarów - poszczególne rodzaje klientów
            Podmiot kontrahent = dokument.Kontrahent;
            if (kontrahent != null)
            {
                // A document with a contractor prints the contractor's primary employee as
                // recipient. Without a contractor, a fixed retail-customer text is used.
                wartosciSlownika["odbiorca"] = kontrahent.PracownikPodstawowy;
            }
            else
            {
                wartosciSlownika["odbiorca"] = "Klient detaliczny";
            }

            // Only an exact empty string triggers the temporary number; a null number does not.
            // For example, Id 42 prints as "id: 42".
            if (dokument.Typ == Dokument.TypDokumentuEnum.DowodSprzedazy && dokument.NumerPelny == String.Empty)
            {
                dokument.NumerPelny = "id: " + dokument.Id.ToString();	
            }
            // a jak jest faktura detaliczna, trzeba dodać dane paragonu
            if (dokument.Typ == Forest.Obiekty.Dokument.TypDokumentuEnum.FakturaDetaliczna)
            {
				// Describes the linked receipt. With no linked document the text ends in
				// "nieistniejącego". Otherwise it has the linked id, then the number if there is
				// one, then the linked sale date if there is one. For example, Id 7 and number
				// "PA/1" give "Do paragonu  o identyfikatorze 7 nr PA/1", with two spaces because
				// both fragments bring a space.
				var powiazanyInfo = "nieistniejącego";

				if (dokument.Powiazany != null)
				{
					powiazanyInfo = " o identyfikatorze " + dokument.Powiazany.Id.ToString();
					
					if (!string.IsNullOrEmpty(dokument.Powiazany.NumerPelny))
					    powiazanyInfo += " nr " + dokument.Powiazany.NumerPelny;

					if (dokument.DataSprzedazyPowiazanego != null)
						powiazanyInfo += " z dnia " + dokument.DataSprzedazyPowiazanego.Value.ToShortDateString();
				}

				wartosciSlownika["nazwaPowiazanego"] = "Do paragonu " + powiazanyInfo;
            }

            // a jak jest zwrot, trzeba dodać dane paragonu
            if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
            {
				// Builds the same description as for a retail invoice, but with a "PA" prefix in
				// front of the linked receipt.
				var powiazanyInfo = "nieistniejącego";

				if (dokument.Powiazany != null)
				{
					powiazanyInfo = " o identyfikatorze " + dokument.Powiazany.Id.ToString();

					if (!string.IsNullOrEmpty(dokument.Powiazany.NumerPelny))
					    powiazanyInfo += " nr " + dokument.Powiazany.NumerPelny;

					if (dokument.DataSprzedazyPowiazanego != null)
						powiazanyInfo += " z dnia " + dokument.DataSprzedazyPowiazanego.Value.ToShortDateString();
				}

				wartosciSlownika["nazwaPowiazanego"] = "Do paragonu PA " + powiazanyInfo;
            }

            // Runs the shared dictionary print. The number restore and the VAT-summary removal
            // below happen only if this returns normally.
            this.WydrukujDokument(typWydruku, wartosciSlownika);

            if (dokument.Typ == Dokument.TypDokumentuEnum.DowodSprzedazy)
                dokument.NumerPelny = staryNumerDokumentu;

            // Removes the VAT summary added before printing, so the document object is left
            // without it once the print is done.
            dokument.UsunPodsumowanieVATPodWydruku();

        }


        /// <summary>
        /// Drukuje zestawienie opakowań w wersji uproszczonej (bez grupowania ilościowego).
        /// </summary>
        /// <param name="pozycje">Pozycje bilansu</param>
        /// <param name="podsumowanie">Podsumowanie</param>
        /// <param name="sesja">Sesja, której dotyczy podsumowanie</param>
        public void Opakowania_ZestawieniePozycje(List<Forest.Obiekty.BilansOpakowan.PozycjaOpakowania> pozycje, Forest.Obiekty.BilansOpakowan.PodsumowanieBilansu podsumowanie, Forest.Obiekty.Sesja sesja)
        {
            // Prints the single-session version by passing false for the summary flag.
            this.Opakowania_ZestawieniePozycje(pozycje, podsumowanie, sesja, false);
        }

        /// <summary>
        /// Drukuje zestawienie opakowań w wersji uproszczonej (bez grupowania ilościowego).
        /// </summary>
        /// <param name="pozycje">Pozycje bilansu</param>
        /// <param name="podsumowanie">Podsumowanie</param>
        /// <param name="sesja">Sesja, której dotyczy podsumowanie</param>
        public void Opakowania_ZestawieniePozycje(List<Forest.Obiekty.BilansOpakowan.PozycjaOpakowania> pozycje, Forest.Obiekty.BilansOpakowan.PodsumowanieBilansu podsumowanie, Forest.Obiekty.Sesja sesja, bool zestawienieZbiorcze)
        {
            // The summary flag is stored as the text "1" or "0". It also switches the date labels
            // between start/end wording and session open/close wording. All keys are distinct,
            // because Add throws on a repeated key.
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();
            var daneWydruku = new Dictionary<string, object>();

            daneWydruku.Add("pozycjezestawienia", pozycje);
            daneWydruku.Add("podsumowaniebilansu", podsumowanie);
            daneWydruku.Add("tytulraportu", "Zestawienie opakowań zwrotnych wg pozycji");
            daneWydruku.Add("sklep", sklep);
            daneWydruku.Add("datawydruku", DateTime.Now);
            daneWydruku.Add("sesja", sesja);
            daneWydruku.Add("zestawieniezbiorcze", zestawienieZbiorcze ? "1" : "0");
            daneWydruku.Add("datapoczlabel", zestawienieZbiorcze ? "Data początkowa:" : "Data otwarcia sesji:");
            daneWydruku.Add("datakonlabel", zestawienieZbiorcze ? "Data końcowa:" : "Data zamknięcia sesji:");

            this.WydrukujDokument(TypWydruku.BilansOpakowanRaportUproszczony, daneWydruku);
        }

        /// <summary>
        /// Drukuje zestawienie opakowań w wersji rozszerzonej (z wyróżnieniem operacji)
        /// </summary>
        /// <param name="typZestawienia">Typ zestawienia (wg asortymentu/wg dokumentu)</param>
        /// <param name="pozycje">Pozycje zestawienia</param>
        /// <param name="podsumowanie">Podsumowanie</param>
        /// <param name="sesja">Sesja</param>
        public void Opakowania_Zestawienie(Forest.Obiekty.BilansOpakowan.TypGrupowania typZestawienia, Forest.Obiekty.BilansOpakowan.TypOperacji? operacja, List<Forest.Obiekty.BilansOpakowan.OpakowaniaGrupa> pozycje, Forest.Obiekty.BilansOpakowan.PodsumowanieBilansu podsumowanie, Forest.Obiekty.Sesja sesja)
        {
            // Prints the single-session version by passing false for the summary flag.
            this.Opakowania_Zestawienie(typZestawienia, operacja, pozycje, podsumowanie, sesja, false);
        }

        /// <summary>
        /// Drukuje zestawienie opakowań w wersji rozszerzonej (z wyróżnieniem operacji)
        /// </summary>
        /// <param name="typZestawienia">Typ zestawienia (wg asortymentu/wg dokumentu)</param>
        /// <param name="pozycje">Pozycje zestawienia</param>
        /// <param name="podsumowanie">Podsumowanie</param>
        /// <param name="sesja">Sesja</param>
        public void Opakowania_Zestawienie(Forest.Obiekty.BilansOpakowan.TypGrupowania typZestawienia, Forest.Obiekty.BilansOpakowan.TypOperacji? operacja, List<Forest.Obiekty.BilansOpakowan.OpakowaniaGrupa> pozycje, Forest.Obiekty.BilansOpakowan.PodsumowanieBilansu podsumowanie, Forest.Obiekty.Sesja sesja, bool zestawienieZbiorcze)
        {
            // The operation argument is not put into the dictionary. The grouping type sets both
            // the title suffix and the column label: by assortment, or otherwise by documents.
            var sklep = m_zarzadzanie.ZwrocDaneSklepu();
            var daneWydruku = new Dictionary<string, object>();

            daneWydruku.Add("pozycjezestawienia", pozycje);
            daneWydruku.Add("podsumowaniebilansu", podsumowanie);
            daneWydruku.Add("tytulzestawienia", string.Format("Zestawienie opakowań zwrotnych {0}", typZestawienia == Forest.Obiekty.BilansOpakowan.TypGrupowania.PrzezAsortyment ? "wg asortymentu" : "wg dokumentów"));
            daneWydruku.Add("nazwagrupowania", typZestawienia == Forest.Obiekty.BilansOpakowan.TypGrupowania.PrzezAsortyment ? "Nazwa opakowania" : "Typ dokumentu");
            daneWydruku.Add("sklep", sklep);
            daneWydruku.Add("datawydruku", DateTime.Now);
            daneWydruku.Add("sesja", sesja);
            daneWydruku.Add("zestawieniezbiorcze", zestawienieZbiorcze ? "1" : "0");
            daneWydruku.Add("datapoczlabel", zestawienieZbiorcze ? "Data początkowa:" : "Data otwarcia sesji:");
            daneWydruku.Add("datakonlabel", zestawienieZbiorcze ? "Data końcowa:" : "Data zamknięcia sesji:");

            this.WydrukujDokument(TypWydruku.BilansOpakowanRaportRozszerzony, daneWydruku);
        }


        /// <summary>
        /// Wydrukowanie pobrania kasowego
        /// </summary>
        /// <param name="pobranie">Pobranie kasowe</param>
        /// <param name="sesja">Sesja</param>
        public void WydrukujPobranieKasowe(PobranieKasowe pobranie, Forest.Obiekty.Sesja sesja)
        {
            // The sign of the amount sets the wording. A positive amount prints as a deposit,
            // while zero or a negative amount prints as a withdrawal. For example, -150 gives
            // "Pobranie z kasy" and "Pobrał", with the amount printed as 150.
            string tytul = pobranie.Kwota > 0 ? "Wpłata do kasy" : "Pobranie z kasy";
            string rodzaj = pobranie.Kwota > 0 ? "Wpłacił" : "Pobrał";
            string uwagi = pobranie.Uwagi;
            // A single payment entry is built from the cash record. Its currency object carries
            // only the exchange rate.
            var fp = new FormaPlatnosci();
            fp.Nazwa = pobranie.FormaPlatnosci;
            fp.Waluta = new Waluta();
            fp.Waluta.Kurs = pobranie.Przelicznik;
            fp.Kwota = Math.Abs(pobranie.Kwota);
            var formyPlatnosci = new List<FormaPlatnosci>();
            formyPlatnosci.Add(fp);
            // The context supplies the shop and the session operator as the current employee.
            var kontekst = new Kontekst();
            kontekst.Sklep = m_zarzadzanie.ZwrocDaneSklepu();
            kontekst.UstawBiezacegoPracownika(sesja.Operator);
            // Only the surname is set on the approver, and it holds the name of the person who
            // ordered the cash operation.
            var zatwierdzajacy = new Uzytkownik();
            zatwierdzajacy.Nazwisko = pobranie.Zlecajacy;

            var daneWydruku = new Dictionary<string, object>();
            daneWydruku["formyPlatnosci"] = formyPlatnosci;
            daneWydruku["kontekst"] = kontekst;
            daneWydruku["data"] = pobranie.DataPobrania;
            daneWydruku["tytul"] = tytul;
            daneWydruku["zatwierdzajacy"] = zatwierdzajacy;
            daneWydruku["rodzaj"] = rodzaj;
            daneWydruku["uwagi"] = uwagi;


            this.WydrukujDokument(TypWydruku.KasaWplataWyplata, daneWydruku);
        }



    }
}
