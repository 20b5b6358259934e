/*
 * Creates contractors in the external trading system through its Sfera COM objects, checks whether
 * a tax number (NIP) already exists there, invalidates external documents and copies buyer and
 * return data onto them. The licence's WersjaSprinta picks the path: for Pl the kontrahenciMgr
 * manager is used, otherwise the kontrahenci collection. Both kinds of contractor access work on
 * fields shared by the whole partial class. Several steps are timed with Czasomierz, and each
 * handle is ended right after its property write.
 */
using Forest.Common;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Synchronizacja;
using Forest.Synchronizator.Interfejsy;
using ZenleZa;
using log4net;
using System;
using System.Runtime.InteropServices;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : ISferaAPI
    {
        /// <summary>
        /// Copies the Podmiot onto a new external contractor, saves it, then writes the stored
        /// identifier and symbol back onto the Podmiot and returns that identifier. Creation
        /// happens before the try block, so a failure there leaves nothing to close.
        /// </summary>
        public int DodajKontrahenta(Podmiot kontrahent, int poziomCeny, bool uprawnienieKodKarty)
        {
            // The Pl variant creates through the manager, any other variant through the plain
            // collection.
            var kontrahentMgr = DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.Pl;

            Kontrahent nowyKontrahent = null;

            if (kontrahentMgr)
            {
                nowyKontrahent = kontrahenciMgr.DodajKontrahenta();
            }
            else
            {
                nowyKontrahent = (Kontrahent)kontrahenci.Dodaj(0);
            }
            try
            {
                // Akronim becomes the short name and Nazwa the full name, and the symbol is stored
                // upper-cased.
                nowyKontrahent.Symbol = kontrahent.Symbol.ToUpper();
                nowyKontrahent.Nazwa = kontrahent.Akronim;
                nowyKontrahent.NazwaPelna = kontrahent.Nazwa;
                nowyKontrahent.Ulica = kontrahent.Adres.Ulica;
                nowyKontrahent.NrDomu = kontrahent.Adres.NrDomu;
                nowyKontrahent.NrLokalu = kontrahent.Adres.NrLokalu;
                nowyKontrahent.Miejscowosc = kontrahent.Adres.Miejscowosc;
                nowyKontrahent.KodPocztowy = kontrahent.Adres.Kod;
                nowyKontrahent.OdbiorcaDetaliczny = kontrahent.Detaliczny;

                // Region is set only for a non-zero Id, so a missing or zero region leaves the new
                // record's default.
                if (kontrahent.Adres.Wojewodztwo != null && kontrahent.Adres.Wojewodztwo.Id != 0)
                {
                    nowyKontrahent.Wojewodztwo = kontrahent.Adres.Wojewodztwo.Id;
                }

                nowyKontrahent.Panstwo = SlownikEnum.gtaBrak;

                // Adds one phone entry, marked primary and of business type; an empty phone string
                // adds none.
                if (kontrahent.Adres.Telefon.Length > 0)
                {
                    KhTelefon telefon = nowyKontrahent.Telefony.Dodaj("");
                    telefon.Nazwa = "";
                    telefon.Numer = kontrahent.Adres.Telefon;
                    telefon.Rodzaj = false;
                    telefon.Typ = TelefonTypEnum.gtaTelefonTypSluzbowy;
                    telefon.Podstawowy = true;
                }

                if (kontrahent.DataWydania.HasValue)
                {
                    nowyKontrahent.WlascicielDowodDataWydania = kontrahent.DataWydania;
                }
                // Empty identity-card number or issuer leaves those fields untouched.
                if (kontrahent.NrDowoduOs.Length > 0)
                {
                    nowyKontrahent.WlascicielDowodNumer = kontrahent.NrDowoduOs;
                }
                if (kontrahent.OrganWydajacy.Length > 0)
                {
                    nowyKontrahent.WlascicielDowodOrganWydajacy = kontrahent.OrganWydajacy;
                }

                nowyKontrahent.NIP = kontrahent.NIP;
                nowyKontrahent.REGON = kontrahent.REGON;
                // Dashes are stripped from PESEL, for example "900101-12345" becomes
                // "90010112345"; null or empty is passed as is.
                nowyKontrahent.WlascicielPesel = string.IsNullOrEmpty(kontrahent.PESEL) ? kontrahent.PESEL : kontrahent.PESEL.Replace("-", "");
                nowyKontrahent.RabatPrzySprzedazyId = SlownikEnum.gtaBrak;
                nowyKontrahent.PoziomCenPrzySprzedazyId = poziomCeny;
                nowyKontrahent.Email = kontrahent.Email;
                nowyKontrahent.WWW = kontrahent.WWW;
                nowyKontrahent.Uwagi = kontrahent.Opis;
                nowyKontrahent.Typ = 0;
                // Program 0 means no group, stored as gtaBrak.
                if (kontrahent.Program == 0)
                {
                    nowyKontrahent.GrupaId = SlownikEnum.gtaBrak;
                }
                else
                {
                    nowyKontrahent.GrupaId = kontrahent.Program;
                }
                nowyKontrahent.WWW = kontrahent.WWW;
                // Overwrites the e-mail set above with at most 100 characters, so a 130-character
                // address keeps only its first 100.
                if (!string.IsNullOrEmpty(kontrahent.Email))
                {
                    var mail = kontrahent.Email;
                    if (mail.Length > 100)
                    {
                        mail = mail.Substring(0, 100);
                    }
                    nowyKontrahent.Email = mail;
                }

                if (uprawnienieKodKarty)
                {
                    // The card code goes through the string indexer and only when the caller holds
                    // that right.
                    nowyKontrahent["kod_karty"] = kontrahent.KodKarty;
                }

                // Identyfikator and Symbol are read only after Zapisz, so the Podmiot receives the
                // values as stored.
                nowyKontrahent.Zapisz();

                kontrahent.IdZewn = (int)nowyKontrahent.Identyfikator;

                kontrahent.Symbol = (string)nowyKontrahent.Symbol;

                return kontrahent.IdZewn.Value;
            }
            finally
            {
                // Runs even when a setter or Zapisz throws, so the external object is always
                // closed.
                nowyKontrahent.Zamknij();
            }
        }

        /// <summary>
        /// Scans every contractor one by one and compares NIPs with dashes removed. A null argument
        /// becomes an empty string, so it then matches any contractor whose NIP is null or empty.
        /// </summary>
        public bool SprawdzCzyIstniejeNIP(string NIP)
        {
            var istnieje = false;
            var kontrahentMgr = DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.Pl;
            var szukanyNip = NIP != null ? NIP.Replace("-", "") : "";

            if (kontrahentMgr)
            {
                // The opened collection is released in the finally below, whether or not a match
                // is found.
                var kolekcjaKontrahentow = kontrahenciMgr.OtworzKolekcje(null, null);
                try
                {
                    // Indexing is 1-based up to Liczba, and the loop stops at the first match.
                    for (int i = 1; i <= kolekcjaKontrahentow.Liczba && !istnieje; i++)
                    {
                        var kontrahent = (Kontrahent)kolekcjaKontrahentow[i];
                        try
                        {
                            if (((string)(kontrahent.NIP != null ? kontrahent.NIP.ToString().Replace("-", "") : "")).Equals(szukanyNip))
                            {
                                istnieje = true;
                            }
                        }
                        finally
                        {
                            // Each item is released after its comparison, the matching one
                            // included.
                            Marshal.ReleaseComObject(kontrahent);
                        }
                    }
                }
                finally
                {
                    Marshal.ReleaseComObject(kolekcjaKontrahentow);
                }
            }
            else
            {
                // Same comparison over the kontrahenci collection, which is not released here,
                // only its items.
                for (int i = 1; i <= kontrahenci.Liczba && !istnieje; i++)
                {
                    var kontrahent = (Kontrahent)kontrahenci[i];
                    try
                    {
                        if (((string)(kontrahent.NIP != null ? kontrahent.NIP.ToString().Replace("-", "") : "")).Equals(szukanyNip))
                        {
                            istnieje = true;
                        }
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(kontrahent);
                    }
                }
            }

            return istnieje;
        }

        /// <summary>
        /// Status is set only after Uniewaznij returns, so if it throws the Forest document keeps
        /// its old status and the timing handle is not ended.
        /// </summary>
        private void UniewaznijDokument(SuDokument dokumentZewn, Dokument dokumentForest)
        {
            var uchwytSeryjnego = Czasomierz.RozpocznijPomiar("Uniewaznianie");

            dokumentZewn.Uniewaznij();

            //ustawinei statusu uniewaznienia
            dokumentForest.StatusUniewaznienia = StatusUniewaznienia.Uniewazniony;
            uchwytSeryjnego.Zakoncz();
        }

        /// <summary>
        /// Wraps the invalidation and turns known failures into a message in info; on success info
        /// stays empty.
        /// </summary>
        private void UniewaznijDokument(SuDokument dokumentZewn, Dokument dokumentForest, out string info)
        {
            info = string.Empty;

            try
            {
                UniewaznijDokument(dokumentZewn, dokumentForest);
            }
            catch (MissingMethodException)
            {
                log.Error("Nie udało się unieważnianie dokumentu - wymagana wersja 1.32 SGT");
                info = "Nie udało się unieważnianie dokumentu - wymagana wersja 1.32 SGT";
                throw new Exception("Do unieważnienia dokumentu wymagana jest wersja 1.32 systemu handlowego");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // This one COM error code is treated as a document already invalidated: the status
                // is set and no exception leaves the method.
                if (ex.ErrorCode == -2147217538)
                {
                    info = "Dokument był już unieważniony w systemie handlowym.";
                    dokumentForest.StatusUniewaznienia = StatusUniewaznienia.Uniewazniony;
                }
                else
                {
                    // Any other COM error is rethrown with its original stack.
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the buyer identification onto the external document only for a Forest invoice
        /// whose Sfera type is 21; null documents are ignored.
        /// </summary>
        private void Sfera_ZapiszIdNabywcy(Dokument dokForest, SuDokument dokSfera)
        {
            if (dokForest == null || dokSfera == null)
            {
                return;
            }

            if (dokForest.Typ != Dokument.TypDokumentuEnum.ttFaktura || dokSfera.Typ != 21)
            {
                return;
            }

            // Needs both a type other than Brak and a non-empty number.
            if (dokForest.TypNrIdentNabywcy != TypNumeruIdNabywcy.Brak && !string.IsNullOrEmpty(dokForest.NrIdentNabywcy))
            {
                var uchyt = Czasomierz.RozpocznijPomiar("TypNrIdentNabywcy");
                dokSfera.TypNrIdentNabywcy = (int)dokForest.TypNrIdentNabywcy;
                uchyt.Zakoncz();
                var uchytDwa = Czasomierz.RozpocznijPomiar("NrIdentNabywcy");
                // The number is cut to 20 characters, so a 25-character value keeps its first 20.
                dokSfera.NrIdentNabywcy = dokForest.NrIdentNabywcy.Length > 20 ? dokForest.NrIdentNabywcy.Substring(0, 20) : dokForest.NrIdentNabywcy;
                uchytDwa.Zakoncz();
            }
        }

        /// <summary>
        /// For a Forest corrective invoice whose Sfera type is 14, fills in the return kind, the
        /// sale date of the linked document and, when known, the receiving person's name.
        /// </summary>
        private void Sfera_ZapiszDaneEwidencjiZW(Dokument dokForest, SuDokument dokSfera)
        {
            if (dokForest == null || dokSfera == null)
            {
                return;
            }

            if (dokForest.Typ != Dokument.TypDokumentuEnum.ttFakturaKorygujaca || dokSfera.Typ != 14)
            {
                return;
            }

            //rodzaj zwrotu
            var uchwyt = Czasomierz.RozpocznijPomiar("RodzajZwrotu");
            // KonwertujRodzajZwrotu maps the Forest return kind onto the value stored in
            // RodzajZwrotuDetal.
            dokSfera.RodzajZwrotuDetal = KonwertujRodzajZwrotu(dokForest.RodzajZwrotu);
            uchwyt.Zakoncz();

            //data sprzedaży
            var uchwytDwa = Czasomierz.RozpocznijPomiar("RodzajZwrotu");
            dokSfera.DataSprzedazy = dokForest.DataSprzedazyPowiazanego;
            uchwytDwa.Zakoncz();

            if (!string.IsNullOrEmpty(dokForest.ImieNazwiskoKlienta))
            {
                var uchyt = Czasomierz.RozpocznijPomiar("RodzajZwrotu");
                // The name is cut to 40 characters before it is stored.
                dokSfera.Odebral = dokForest.ImieNazwiskoKlienta.Length > 40 ? dokForest.ImieNazwiskoKlienta.Substring(0, 40) : dokForest.ImieNazwiskoKlienta;
                uchyt.Zakoncz();
            }
        }
    }
}
