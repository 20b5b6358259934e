/*
 * Reads contractors, the own company, price levels, VAT rates, product–feature links, products and
 * users from Moria, converts them into Forest objects and returns them mostly as dictionaries
 * keyed by id. Every method opens its own connection through
 * MoriaKonektor.Instance.PolaczZeSfera(_settings) and logs its start and end through log. Each
 * method sets wynik to WSZYSTKO_OK first and replaces it with the result of F_ustawDaneBledu only
 * when an exception is caught. Most methods then return null, while some rethrow MoriaException to
 * the caller instead. VAT rate keys and product VatId values are both hash codes of the Moria rate
 * Id, which is how products point into the rate dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Sfera;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.CennikiICeny;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Uzytkownicy;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;
using PoziomCen = Forest.Obiekty.PoziomCen;
using StawkaVat = Forest.Obiekty.StawkaVat;
using Towar = Forest.Obiekty.Towar;
using JednostkaMiary = Forest.Obiekty.JednostkaMiary;
using Uzytkownik = Forest.Obiekty.Uzytkownik;

namespace Forest.Synchronizator
{
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        #region Pobieranie informacji z systemu Moria
        /// <summary>
        /// Returns contractors other than the own company, optionally narrowed by the groups or
        /// features chosen in syncDefinicja, keyed by IdZewn.
        /// </summary>
        public override Dictionary<Int32, Forest.Obiekty.Podmiot> F_pobierzDanePodmiotow(String nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie podmiotów.");
            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };
            Dictionary<Int32, Forest.Obiekty.Podmiot> slownikPodmiotow = new Dictionary<Int32, Forest.Obiekty.Podmiot>();
            try
            {
                var podmioty = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>();
                var wszystkiePodmioty = podmioty.Dane.Wszystkie().Where(pdm => !(pdm is PodmiotMojaFirma));
                var listaId = new List<Int32>();
                bool posiadaBrak = false;

                // Any mode other than the two below keeps all contractors.
                switch (syncDefinicja.Kontrahenci.Tryb)
                {
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.WybraneGrupy:
                        // A selected entry with Id 0 stands for "no group". For example, selected
                        // groups {0, 5, 7} give listaId {5, 7} and posiadaBrak true, so a
                        // contractor passes if it is in group 5 or 7, or in no group at all.
                        listaId = syncDefinicja.Kontrahenci.Grupy.Where(g => g.Id != 0).Select(g => g.Id).ToList();
                        posiadaBrak = syncDefinicja.Kontrahenci.Grupy.Any(g => g.Id == 0);
                        // The lambda captures listaId and posiadaBrak, which are not changed again
                        // before the query runs.
                        wszystkiePodmioty = wszystkiePodmioty.Where(pdm => pdm.Grupy.Any(g => listaId.Contains(g.Id)) || (posiadaBrak && pdm.Grupy.Count == 0));
                        break;
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.WybraneCechy:
                        listaId = syncDefinicja.Kontrahenci.Cechy.Where(c => c.Id != 0).Select(c => c.Id).ToList();
                        posiadaBrak = syncDefinicja.Kontrahenci.Cechy.Any(c => c.Id == 0);
                        // Same rule as for groups, applied to features: an entry with Id 0 admits
                        // contractors that have no features.
                        wszystkiePodmioty = wszystkiePodmioty.Where(pdm => pdm.Cechy.Any(c => listaId.Contains(c.Id)) || (posiadaBrak && pdm.Cechy.Count == 0));
                        break;
                    default:
                        break;
                }

                // ToList runs the filtered query once before the loop converts each record.
                foreach (var pdmMoria in wszystkiePodmioty.ToList())
                {
                    var pdm = KonwertujPodmiot(pdmMoria);
                    // The Moria Id is assigned after conversion, whatever KonwertujPodmiot put
                    // there.
                    pdm.Id = pdmMoria.Id;
                    // The contractor is fetched again by Id in a new query, and its media
                    // documents are read from that record.
                    var podmiot = podmioty.Dane.Wszystkie().Where(p => p.Id == pdmMoria.Id).FirstOrDefault();
                    if (podmiot.MediaDokumenty != null)
                    {
                        // Only the first media document flagged as the main photo is used, and its
                        // content bytes become ZdjecieObj.
                        var zdjecie = podmiot.MediaDokumenty.Where(mDok => mDok.ZdjecieGlowne).Select(mDok => mDok.MediaDokument).FirstOrDefault();
                        if (zdjecie != null)
                        {
                            pdm.ZdjecieObj = zdjecie.DokumentZawartosc.Dane;
                        }
                    }

                    // The dictionary key is IdZewn, not Id. Contractors without IdZewn are
                    // dropped, and when IdZewn repeats the first contractor is kept and later ones
                    // are skipped.
                    if (pdm.IdZewn != null)
                    {
                        if (!slownikPodmiotow.ContainsKey(pdm.IdZewn.Value))
                            slownikPodmiotow.Add(pdm.IdZewn.Value, pdm);
                    }
                }

                log.Error("Zakończono pobieranie danych podmiotów.");
            }
            catch (Exception e)
            {
                // On any failure the partly built dictionary is discarded and null is returned,
                // with the error description in wynik.
                wynik = F_ustawDaneBledu(e, "Pobieranie podmiotów:");
                return null;
            }

            return slownikPodmiotow;
        }

        //
        // Pobranie informacji o kontrahencie głównym. Pierwsza własna firma.
        //
        public override Forest.Obiekty.Podmiot F_pobierzDanePodmiotuGlownego(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie danych podmiotu głównego.");

            // This object is returned unchanged if conversion fails with an exception other than
            // MoriaException.
            var podmiotDEFAULT = new Forest.Obiekty.Podmiot(true);

            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };
            try
            {
                // The main company is the first PodmiotMojaFirma among all companies.
                var podmiot = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.WszystkieFirmy().OfType<PodmiotMojaFirma>().FirstOrDefault();
                podmiotDEFAULT = KonwertujPodmiot(podmiot);

                log.Error("Zakończono pobieranie danych podmiotu głównego.");
            }
            catch (Exception e)
            {
                // MoriaException propagates to the caller. Other errors are reported through wynik
                // while podmiotDEFAULT is still returned.
                if (e is MoriaException)
                    throw;
                
                wynik = F_ustawDaneBledu(e, "Pobieranie danych podmiotu głównego:");
            }

            return podmiotDEFAULT;
        }

        //
        // Pobranie definicji cenników
        //
        public override Dictionary<String, PoziomCen> F_pobierzDanePoziomowCen(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie poziomów cen.");
            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };
            Dictionary<String, PoziomCen> slownikPoziomCen = new Dictionary<String, PoziomCen>();
            try
            {
                var uBase = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                int licznikCennikow = 0;
                // Keeps only price levels whose base price list has Status 1.
                var dostepnePoziomyCen =
                    uBase.GetObject<IPoziomyCen>().Dane.Wszystkie().Where(pc => pc.Cenniki.FirstOrDefault(c => c.Bazowy).Status == 1);

                // Levels flagged PrzeznaczonyDlaSubiektaSprint are preferred. If none are flagged,
                // the first 10 available levels are taken in source order.
                List<InsERT.Moria.ModelDanych.PoziomCen> wybranePoziomyCen = dostepnePoziomyCen.Where(pc => pc.PrzeznaczonyDlaSubiektaSprint).ToList();
                if (!wybranePoziomyCen.Any())
                {
                    wybranePoziomyCen = dostepnePoziomyCen.Take(10).ToList();
                }

                foreach (var poziom in wybranePoziomyCen)
                {
                    PoziomCen poziomCenForest = new PoziomCen()
                    {
                        NazwaCennika = poziom.Nazwa,
                        Waluta = poziom.Waluta.Symbol
                    };
                    //
                    // Nazwy cenników tworzone są kolejno: Cennik1, Cennik2 itd.
                    //
                    poziomCenForest.NazwaGT = string.Format("Cennik{0}", ++licznikCennikow);
                    // The counter grows only for selected levels, so keys run from "cennik1"
                    // upwards; the third selected level, for example, gets NazwaGT "Cennik3" and
                    // the key "cennik3".
                    slownikPoziomCen.Add(poziomCenForest.NazwaGT.ToLower(), poziomCenForest);
                }
                log.Error("Zakończono pobieranie poziomów cen.");
            }
            catch (Exception e)
            {
                // MoriaException is rethrown; any other error yields null and an error in wynik.
                if (e is MoriaException)
                    throw;
                
                wynik = F_ustawDaneBledu(e, "Pobieranie poziomów cen:");
                return null;
            }

            return slownikPoziomCen;
        }

        /// <summary>
        /// Each rate gets Priorytet 1 and an Id equal to the hash code of its Moria Id.
        /// </summary>
        public override Dictionary<int, StawkaVat> F_pobierzDaneStawekVat(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie słownika stawek VAT");

            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };
            Dictionary<int, StawkaVat> slownikStawekVat = new Dictionary<int, StawkaVat>();
            try
            {
                var uBase = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                int hash = 0;
                foreach (var stawkaVat in uBase.GetObject<IStawkiVat>().Dane.Wszystkie())
                {
                    hash = stawkaVat.Id.GetHashCode();
                    StawkaVat s = new StawkaVat()
                    {
                        Id = hash,
                        Nazwa = stawkaVat.Nazwa,
                        Symbol = stawkaVat.Symbol,
                        Procent = stawkaVat.Stawka,
                        Priorytet = 1
                    };

                    // Add throws on a repeated key, which ends in the catch and a null result.
                    slownikStawekVat.Add(s.Id, s);
                }
                log.Error("Zakończono pobieranie słownika stawek VAT");
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie słownika stawek VAT:");
                return null;
            }

            return slownikStawekVat;
        }
        #endregion
        #region Towary
        /// <summary>
        /// Maps each product Id to the ids of its features that are not in the recycle bin; a
        /// product with no such features gets an empty list.
        /// </summary>
        public override Dictionary<int, List<int>> F_pobierzDaneTowarCecha(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie powiązań towarów z cechami.");

            wynik = new Wynik()
            {
                RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK
            };

            var slownikPowiazan = new Dictionary<int, List<int>>();
            try
            {
                var uBase = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                var towary = uBase.GetObject<IAsortymenty>().Dane.Wszystkie();
                foreach (var towar in towary)
                {
                    List<int> cechy = null;

                    cechy = new List<int>(
                        towar.Cechy.Where(c => !c.IsInRecycleBin).Select(c => c.Id)
                        );

                    // If a product Id comes up again, its feature ids are appended to the existing
                    // list rather than replacing it.
                    if (slownikPowiazan.ContainsKey(towar.Id))
                    {
                        slownikPowiazan[towar.Id].AddRange(cechy);
                    }
                    else
                    {
                        slownikPowiazan.Add(towar.Id, cechy);
                    }
                }

                log.Error("Zakończono pobieranie powiązań towarów z cechami.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie powiązań towarów z cechami:");

                return null;
            }

            return slownikPowiazan;
        }

        // Towary
        public override Dictionary<int, Towar> F_pobierzDaneTowarow(List<int> listaId, bool v120, out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie towarów.");
            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };

            Dictionary<Int32, Towar> slownikTowarow = new Dictionary<Int32, Towar>();
            try
            {
                var uBase = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                // Only products whose Id appears in listaId are loaded; an empty list yields an
                // empty dictionary.
                var towary = uBase.GetObject<IAsortymenty>().Dane.Wszystkie().Where(t => listaId.Contains(t.Id));

                foreach (var towarMoria in towary)
                {
                    var towarForest = new Towar
                    {
                        Id = towarMoria.Id,
                        Symbol = towarMoria.Symbol,
                        Nazwa = towarMoria.Nazwa
                    };

                    // Podstawowa jednostka miary
                    JednostkaMiaryAsortymentu podstawowaJednostkaMiary = towarMoria.PodstawowaJednostkaMiaryAsortymentu;
                    // Without a base unit of measure, the unit, fiscal name, PLU, barcode and
                    // returnable packaging all stay unset.
                    if (podstawowaJednostkaMiary != null)
                    {
                        towarForest.JednostkaMiary = new JednostkaMiary
                        {
                            Jednostka = podstawowaJednostkaMiary.JednostkaMiary.Symbol,
                            PoziomKwantyfikacji = podstawowaJednostkaMiary.JednostkaMiary.Precyzja ?? 0
                        };

                        // Dodatkowe właściwości
                        towarForest.NazwaFiskalna = podstawowaJednostkaMiary.NazwaAsortymentuDlaUrzadzeniaFiskalnego;
                        // A missing PLU becomes an empty string rather than null.
                        towarForest.PLU = podstawowaJednostkaMiary.KodPLU != null ? podstawowaJednostkaMiary.KodPLU.Value.ToString() : string.Empty;
                        // The barcode falls back to an empty string when there is no primary
                        // barcode or its code is empty.
                        towarForest.Kod = podstawowaJednostkaMiary.PodstawowyKodKreskowy != null && !string.IsNullOrEmpty(podstawowaJednostkaMiary.PodstawowyKodKreskowy.Kod) ? podstawowaJednostkaMiary.PodstawowyKodKreskowy.Kod : string.Empty;

                        // Opakowanie zwrotne
                        if (podstawowaJednostkaMiary.OpakowanieZwrotne != null)
                        {
                            towarForest.OpakowaniePowiazaneId = podstawowaJednostkaMiary.OpakowanieZwrotne.Id;
                        }
                    }

                    // Przypisanie GrupaTowarów
                    towarForest.GrupaId = towarMoria.Grupa != null ? (int?)towarMoria.Grupa.Id : null;

                    // Towary powiązane (a nie powiązane opakowanie)
                    if (!towarForest.OpakowaniePowiazaneId.HasValue)
                    {
                        // The linked item fills OpakowaniePowiazaneId only when no returnable
                        // packaging was found, so packaging takes precedence.
                        towarForest.OpakowaniePowiazaneId = towarMoria.AsortymentPowiazany != null ? (int?)towarMoria.AsortymentPowiazany.Id : null;
                    }

                    towarForest.Opis = String.IsNullOrEmpty(towarMoria.Opis) ? string.Empty : towarMoria.Opis;

                    towarForest.VatId = towarMoria.StawkaVatSprzedaz.Zwolniona ? -1 : towarMoria.StawkaVatSprzedaz.Id.GetHashCode();

                    towarForest.PKWiU = towarMoria.PKWiU;
                    towarForest.CenaOtwarta = towarMoria.OtwartaCena;
                    towarForest.DoWazenia = towarMoria.PrzeznaczonyDoWazenia;
                    towarForest.Typ = KonwertujRodzajAsortymentu(towarMoria.Rodzaj);
                    towarForest.StanowiOplateRecyklingowa = towarMoria.Rodzaj.DodatkowaOplata;
                    // The fee counts as subject to VAT only when the product kind carries an
                    // additional fee and OplataPodlegaVat is set.
                    towarForest.OplataPodlegajacaVat = towarMoria.Rodzaj.DodatkowaOplata && towarMoria.OplataPodlegaVat;

                    // Powiązana opłata recyklingowa
                    if (towarMoria.PowiazanaOplata != null)
                        towarForest.OplataRecyklingowa = new Towar
                        {
                            Id = towarMoria.PowiazanaOplata.Id
                        };


                    // Every product returned here is marked active and available.
                    towarForest.Aktywny = true;
                    towarForest.Dostepny = true;

                    // Products whose Id is null are left out of the result.
                    if (towarForest.Id != null)
                    {
                        slownikTowarow.Add(towarForest.Id.Value, towarForest);
                    }
                }
                log.Error("Zakończono pobieranie towarów.");
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie towarów:");
                return null;
            }

            return slownikTowarow;
        }

        public override Dictionary<int, Towar> F_pobierzDaneTowarow(String nazwaZapytaniaSql, out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie towarów.");
            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };

            Dictionary<Int32, Towar> slownikTowarow = new Dictionary<Int32, Towar>();
            try
            {
                log.Error("Zakończono pobieranie towarów.");
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie towarów:");
                return null;
            }

            return slownikTowarow;
        }
        #endregion
        #region użytkownicy
        /// <summary>
        /// Looks up one user by Id; a null userId returns an empty Uzytkownik with an OK result
        /// without contacting Moria.
        /// </summary>
        public override Uzytkownik F_pobierzDaneUzytkownika(Nullable<Int32> userId, out Wynik wynik)
        {
            Forest.Obiekty.Uzytkownik uzytkownikForest = new Forest.Obiekty.Uzytkownik();
            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };

            if (!userId.HasValue)
            {
                return uzytkownikForest;
            }

            Int32 hash = userId.HasValue ? userId.Value : GuidSzefa.GetHashCode();
            log.Error(String.Format("Pobieranie danych użytkownika o Id: {0}", userId.Value));

            try
            {
                foreach (var uzytkownikMoria in MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IUzytkownicy>().Dane.Wszystkie())
                {
                    if (uzytkownikMoria.Id.GetHashCode() == hash)
                    {
                        uzytkownikForest = KonwertujUzytkownika(uzytkownikMoria);
                        break;
                    }
                }

                log.Error("Zakończono pobieranie użytkownika.");
            }
            catch (Exception e)
            {
                // Errors are not rethrown here; the caller gets whatever user object was built,
                // plus the error in wynik.
                wynik = F_ustawDaneBledu(e, "Pobieranie danych użytkownika:");
            }

            return uzytkownikForest;
        }

        public override Dictionary<Int32, Uzytkownik> F_pobierzDaneUzytkownikow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie użytkowników.");

            wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.WSZYSTKO_OK };
            Dictionary<Int32, Uzytkownik> slownikUzytkownikow = new Dictionary<Int32, Uzytkownik>();
            try
            {
                foreach (var uzytkownikMoria in MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IUzytkownicy>().Dane.Wszystkie())
                {
                    var uzytkownikForest = KonwertujUzytkownika(uzytkownikMoria);

                    // The key is the converted user's Id; a repeated Id makes Add throw and the
                    // method fall into the catch.
                    slownikUzytkownikow.Add(uzytkownikForest.Id, uzytkownikForest);

                    // Dodatkowo uprawnienia do systemu handlowego
                    foreach (var slownikUprawnien in UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN)
                    {
                        // Every user receives every entry of
                        // UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN. The permissions are added
                        // after the user is stored, so the stored object is the one that is
                        // updated.
                        uzytkownikForest.Uprawnienia.UprawnieniaSystemHandlowy.Add(slownikUprawnien.Value);
                    }
                }

                log.Error("Zakończono pobieranie użytkowników.");
            }
            catch (Exception e)
            {
                // MoriaException propagates; other errors give null and an error in wynik.
                if (e is MoriaException)
                    throw;
                
                wynik = F_ustawDaneBledu(e, "Pobieranie użytkowników:");
                return null;
            }
            return slownikUzytkownikow;
        }
        #endregion
    }
}
