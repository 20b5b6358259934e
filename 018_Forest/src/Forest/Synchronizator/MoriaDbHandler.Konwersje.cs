/*
 * Reads products, contractors and users through the Moria Sfera API and turns them into the
 * synchronizer's own objects. PobierzTowaryInfo connects through MoriaKonektor, chooses which
 * products to read from an explicit id list or the sync settings, and returns per-product change
 * data keyed by id; failures go into the out Wynik instead of being thrown. KonwertujPodmiot
 * builds a Forest contractor by first filling defaults and then calling ImieNazwisko,
 * KonwertujAdres, PrzepiszKontakty and PrzepiszRachunkiBankowe in a set order.
 * PobierzTypPlatnosciZewn and KonwertujUzytkownika map payment types and users on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenleZa.Mox.ObiektyBiznesowe;
using InsERT.Moria.API;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.ModelDanych;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Common.XML;
using Forest.Synchronizator.Sfera;
using Wojewodztwo = InsERT.Moria.ModelDanych.Wojewodztwo;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Klasa operujaca bezposrednio na bazie moria
    /// </summary>
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        /// <summary>
        /// Pobiera informacje o towarach
        /// </summary>
        private Dictionary<int, TowarInfo> PobierzTowaryInfo(List<int> listaId, SyncDefinicja syncDefinicja, string logInfo, out Common.DB.Wynik wynik)
        {
            log.Error($"Rozpoczęto pobieranie {logInfo}.");
            // The result starts as no-error so that a run that reaches the end reports success;
            // only the catch block replaces it.
            wynik = new Forest.Common.DB.Wynik()
            {
                RodzajBledu = Wynik.TypBledu.BrakBledu
            };

            Dictionary<int, TowarInfo> towaryInfo = new Dictionary<int, TowarInfo>();
            try
            {
                var towaryPr = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                var towary = towaryPr.GetObject<IAsortymenty>();
                IQueryable<Asortyment> wszystkieTowary = null;

                // A non-null id list takes precedence over the sync settings, and an empty list
                // yields an empty dictionary rather than all products.
                if (listaId != null)
                {
                    wszystkieTowary = towary.Dane.Wszystkie().Where(t => listaId.Contains(t.Id));
                }
                else
                {
                    // lista towarów zgodna z ustawieniami synchronizacji
                    if (syncDefinicja != null)
                    {
                        List<int> idParametrow = null;
                        var posiadaBrak = false;
                        switch (syncDefinicja.Towary.Tryb)
                        {
                            // Both the all and the single mode read every product, so any
                            // narrowing to one product must happen in the caller.
                            case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.wszystkie:
                            case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.jeden:
                                wszystkieTowary = towary.Dane.Wszystkie();
                                break;
                            case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.lista_grupy:
                                // Entries with Id 0 are dropped from the filter list, while an
                                // entry with Id -2 additionally turns on products that have no
                                // group at all.
                                idParametrow = syncDefinicja.Towary.Grupy.Where(g => g.Id != 0).Select(g => g.Id).ToList();
                                posiadaBrak = syncDefinicja.Towary.Grupy.Any(g => g.Id == -2);
                                // A product passes when its group is in the list, or when it has
                                // no group and the -2 marker was present; for example, groups {3,
                                // -2} accept products of group 3 and ungrouped ones.
                                wszystkieTowary = towary.Dane.Wszystkie().Where(tw => (tw.Grupa != null && idParametrow.Contains(tw.Grupa.Id)) || (posiadaBrak && tw.Grupa == null));
                                break;
                            case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.lista_atrybuty:
                                idParametrow = syncDefinicja.Towary.Cechy.Where(c => c.Id != 0).Select(c => c.Id).ToList();
                                posiadaBrak = syncDefinicja.Towary.Cechy.Any(c => c.Id == -2);
                                // Same rule as for groups, but a product passes if any one of its
                                // attributes is listed, or if it has none and the -2 marker was
                                // present.
                                wszystkieTowary = towary.Dane.Wszystkie().Where(tw => tw.Cechy.Any(c => idParametrow.Contains(c.Id)) || (posiadaBrak && tw.Cechy.Count == 0));
                                break;
                        }
                    }
                    else
                    {
                        wszystkieTowary = towary.Dane.Wszystkie();
                    }
                }

                foreach (var t in wszystkieTowary)
                {
                    // NrZmiany is the number of history entries, so it grows with every recorded
                    // change; Aktywny is always true here and the photo id is filled below.
                    TowarInfo towar = new TowarInfo
                    {
                        Id = t.Id,
                        NrZmiany = t.HistoriaAsortymentu.Count,
                        DataModyfikacji = t.Naglowek.Zmieniono.DateTime,
                        TowarPowiazany = t.AsortymentPowiazany == null ? (int?)null : t.AsortymentPowiazany.Id,
                        Aktywny = true,
                        ZdjecieIdZewn = null
                    };

                    // pobierz identyfikator zdjęcia glownego
                    var md = towary.Znajdz(t).MediaDokumenty();
                    // The photo id is the hash code of the main photo document's Id, so it stays
                    // null when there are no media documents or no main photo.
                    if (md != null)
                    {
                        MediaDokument mediaDok = md.PobierzZdjecieGlowne();

                        if (mediaDok != null)
                            towar.ZdjecieIdZewn = ((DokumentDane)mediaDok).Id.GetHashCode();
                    }

                    // czy jest go w słowniku
                    if (towaryInfo.ContainsKey(towar.Id))
                    {
                        towaryInfo[towar.Id] = towar;
                        continue;
                    }

                    towaryInfo.Add(towar.Id, towar);
                }

                log.Error($"Zakończono pobieranie {logInfo}.");
            }
            catch (Exception ex)
            {
                // On any exception the caller gets null and must read the error from wynik;
                // partial results are discarded.
                wynik = F_ustawDaneBledu(ex, $"Pobieranie Id {logInfo}:");
                return null;
            }
            return towaryInfo;
        }

        private string ImieNazwisko(InsERT.Moria.ModelDanych.Osoba osoba)
        {
            // The space is only added when a first name exists; for example, first name "A" and
            // surname "B" give "A B", while an empty first name gives just "B".
            string szablon = "{0}{1}{2}";
            string imie = string.IsNullOrEmpty(osoba.Imie) ? string.Empty : osoba.Imie;
            string spacja = string.IsNullOrEmpty(osoba.Imie) ? string.Empty : " ";
            string nazwisko = osoba.Nazwisko;

            return string.Format(szablon, imie, spacja, nazwisko);
        }

        private Obiekty.Podmiot KonwertujPodmiot(InsERT.Moria.ModelDanych.Podmiot podmiotMoria)
        {
            var podmiot = new Obiekty.Podmiot();

            podmiot.Symbol = podmiotMoria.Sygnatura.PelnaSygnatura;
            // Symbol is cut to its first 20 characters and Akronim to its first 50, so a
            // 25-character signature keeps only its first 20.
            if (podmiot.Symbol.Length > 20)
            {
                podmiot.Symbol = podmiot.Symbol.Substring(0, 20);
            }

            podmiot.Akronim = podmiotMoria.NazwaSkrocona;
            if (podmiot.Akronim.Length > 50)
            {
                podmiot.Akronim = podmiot.Akronim.Substring(0, 50);
            }

            podmiot.NIP = podmiotMoria.NIP;
            // Optional fields start as empty strings so that the branches below only overwrite
            // what the source actually provides.
            podmiot.PESEL = string.Empty;
            podmiot.REGON = string.Empty;
            podmiot.NrDowoduOs = string.Empty;
            podmiot.OrganWydajacy = string.Empty;
            podmiot.DataWydania = null;
            podmiot.Bank = string.Empty;
            podmiot.NrRachBank = string.Empty;
            podmiot.NrKarty = string.Empty;
            podmiot.KodKarty = string.Empty;
            podmiot.PracownikPodstawowy = string.Empty;

            // A company takes precedence over a person; the two Centrum flags are set from fixed
            // values of Firma.Typ.
            if (podmiotMoria.Firma != null)
            {
                podmiot.Nazwa = podmiotMoria.Firma.Nazwa;
                podmiot.CentrumKarta = (podmiotMoria.Firma.Typ == 5);
                podmiot.CentrumRaty = (podmiotMoria.Firma.Typ == 4);
            }
            else if (podmiotMoria.Osoba != null)
            {
                podmiot.Nazwa = ImieNazwisko(podmiotMoria.Osoba);
                podmiot.PESEL = podmiotMoria.Osoba.PESEL;
                // The identity document data and the Detaliczny flag are copied only when the
                // document type equals 1; other types leave the empty defaults in place.
                if (podmiotMoria.Osoba.TypDokumentuTozsamosci == 1)
                {
                    podmiot.NrDowoduOs = podmiotMoria.Osoba.SeriaINumerDokumentuTozsamosci;
                    podmiot.OrganWydajacy = podmiotMoria.Osoba.OrganWydajacyDokumentTozsamosci;
                    podmiot.DataWydania = podmiotMoria.Osoba.DataWystawieniaDokumentuTozsamosci;
                    podmiot.Detaliczny = true;
                }
            }
            else
            {
                // With neither a company nor a person, the name and NIP are also cleared, which
                // later marks the contractor as simplified.
                podmiot.Nazwa = string.Empty;
                podmiot.NIP = string.Empty;
                podmiot.PESEL = string.Empty;
                podmiot.NrDowoduOs = string.Empty;
                podmiot.OrganWydajacy = string.Empty;
            }

            podmiot.IdZewn = podmiotMoria.Id;

            // The primary address is used first, then the first address in the list; with none,
            // Adres stays unset until PrzepiszKontakty creates an empty one.
            var adr = podmiotMoria.AdresPodstawowy ?? podmiotMoria.Adresy.FirstOrDefault();
            if (adr != null)
            {
                podmiot.Adres = KonwertujAdres(adr.Szczegoly);
            }

            // Contacts must be copied after the address is converted, because they write phone and
            // fax into Adres; converting the address afterwards would replace that object and lose
            // them.
            PrzepiszKontakty(podmiot, podmiotMoria);
            PrzepiszRachunkiBankowe(podmiot, podmiotMoria);

            if (podmiotMoria.Firma != null)
            {
                podmiot.REGON = podmiotMoria.Firma.REGON;
                if (podmiotMoria.Firma.PrzedstawicielGlowny != null && podmiotMoria.Firma.PrzedstawicielGlowny.Osoba != null)
                {
                    podmiot.PracownikPodstawowy = ImieNazwisko(podmiotMoria.Firma.PrzedstawicielGlowny.Osoba);
                }
            }

            // Only the first group is taken, and its Id is also stored as Program.
            var grupa = podmiotMoria.Grupy.FirstOrDefault();
            if (grupa != null)
            {
                podmiot.Grupa = new GrupaKontrahenta() {Id = grupa.Id};
                podmiot.Program = grupa.Id;
            }

            // The card number is copied only when the loyalty flag is set and at least one
            // participation exists; the same value goes to NrKarty and KodKarty.
            if (podmiotMoria.UczestnikProgramuLojalnosciowego)
            {
                var uczestnictwa = podmiotMoria.UczestnictwaProgramowLojalnosciowych.FirstOrDefault();
                if (uczestnictwa != null)
                {
                    podmiot.NrKarty = podmiot.KodKarty = uczestnictwa.NumerKarty;
                }
            }

            // Adres is never null here because PrzepiszKontakty creates one, so a contractor with
            // no address counts as simplified through an empty formatted address.
            podmiot.CzyUproszczony = String.IsNullOrEmpty(podmiot.Nazwa) ||
                                                       String.IsNullOrEmpty(podmiot.Adres.AdresSformatowany);

            // Trade credit is on exactly when the contractor has a default deferred payment form.
            podmiot.KredytKupiecki = (podmiotMoria.DomyslnaFormaOdroczona() != null);


            // The discount is set only for percentage discounts and is multiplied by 100, so a
            // stored 0.15 becomes 15; otherwise it is null.
            podmiot.Rabat = podmiotMoria.Rabat?.Procentowy == true ? (podmiotMoria.Rabat.Procent * 100) : null;
            podmiot.Opis = podmiotMoria.Uwagi;

            podmiot.Aktywny = true;
            podmiot.CzyJestWBazie = true;
            podmiot.Indywidualny = true;

            return podmiot;
        }

        /// <summary>
        /// Konwertuje adres klienta z programu MORIA na adres programu Forest
        /// </summary>
        /// <param name="adresMoria">Adres w Moria</param>
        /// <returns>Adres Forest</returns>
        private Obiekty.Adres KonwertujAdres(AdresSzczegoly adresMoria)
        {
            var adres = new Obiekty.Adres
            {
                Miejscowosc = adresMoria.Miejscowosc,
                Ulica = adresMoria.Ulica,
                NrDomu = adresMoria.NrDomu,
                NrLokalu = adresMoria.NrLokalu,
                Poczta = adresMoria.Poczta,
                Kod = adresMoria.KodPocztowy,
                Gmina = adresMoria.Gmina != null ? adresMoria.Gmina.Nazwa : string.Empty,
                Powiat = string.Empty,
                Skrytka = String.Empty,
            };

            // A missing voivodeship stays null, while any id outside 1 to 16 becomes 0; for
            // example, 17 gives 0 and 5 stays 5.
            var wojewodztwoId = adresMoria.Wojewodztwo?.Id;
            if (wojewodztwoId.HasValue && (wojewodztwoId < 1
                                           || wojewodztwoId > 16))
            {
                // Wyzerowanie wojewodztwa w sytuacji, gdy Moria nie posiada informacji na temat wojewodztwa
                wojewodztwoId = 0;
            }

            // A Wojewodztwo object is always created, even when its Id is null.
            adres.Wojewodztwo = new Forest.Obiekty.Wojewodztwo
            {
                Id = wojewodztwoId
            };

            return adres;
        }

        private void PrzepiszKontakty(Obiekty.Podmiot podmiotForest, InsERT.Moria.ModelDanych.Podmiot podmiotMoria)
        {
            if (podmiotForest.Adres == null)
            {
                podmiotForest.Adres = new Obiekty.Adres();
            }

            // All four contact fields are reset first, so a contact type that is not found ends up
            // as an empty string.
            podmiotForest.Adres.Telefon = string.Empty;
            podmiotForest.Adres.Faks = string.Empty;
            podmiotForest.WWW = string.Empty;
            podmiotForest.Email = string.Empty;

            // Each lookup takes the first contact marked as primary whose kind name equals the
            // given text exactly, with case-sensitive matching.
            var kontakt = podmiotMoria.Kontakty.FirstOrDefault(k =>
                k.Podstawowy && k.Rodzaj.Nazwa.Equals("telefon"));
            if (kontakt != null)
            {
                podmiotForest.Adres.Telefon = kontakt.Wartosc;
            }

            kontakt = podmiotMoria.Kontakty.FirstOrDefault(k =>
                k.Podstawowy && k.Rodzaj.Nazwa.Equals("strona internetowa"));
            if (kontakt != null)
            {
                podmiotForest.WWW = kontakt.Wartosc;
            }

            kontakt = podmiotMoria.Kontakty.FirstOrDefault(k =>
                k.Podstawowy && k.Rodzaj.Nazwa.Equals("e-mail"));
            if (kontakt != null)
            {
                podmiotForest.Email = kontakt.Wartosc;
            }

            kontakt = podmiotMoria.Kontakty.FirstOrDefault(k =>
                k.Podstawowy && k.Rodzaj.Nazwa.Equals("fax"));
            if (kontakt != null)
            {
                podmiotForest.Adres.Faks = kontakt.Wartosc;
            }
        }

        private void PrzepiszRachunkiBankowe(Obiekty.Podmiot podmiotForest, InsERT.Moria.ModelDanych.Podmiot podmiotMoria)
        {
            // The primary account is used first, then the first in the list; with no account, Bank
            // and NrRachBank keep the empty values set by KonwertujPodmiot.
            var rachunek = podmiotMoria.RachunekPodstawowy ?? podmiotMoria.Rachunki.FirstOrDefault();
            if (rachunek != null)
            {
                podmiotForest.Bank = rachunek.PodmiotBankowy != null
                    ? rachunek.PodmiotBankowy.NazwaSkrocona
                    : String.Empty;
                podmiotForest.NrRachBank = rachunek.Numer;
            }
        }

        private Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum PobierzTypPlatnosciZewn(
          InsERT.Moria.ModelDanych.TypPlatnosci typMoria)
        {
            // Deferred takes priority over everything else; for example, Kasowy true, Cesyjny true
            // and Gotowkowy false give karta_platnicza.
            if (typMoria.Odroczony)
            {
                return Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.odroczony;
            }

            if (typMoria.Kasowy && typMoria.Cesyjny && !typMoria.Gotowkowy)
            {
                return Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.karta_platnicza;
            }

            if (!typMoria.Kasowy && typMoria.Cesyjny && !typMoria.Gotowkowy)
            {
                return Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.rata;
            }

            // Every other combination, including cash payments, falls back to the deferred type.
            return Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.odroczony;
        }

        /// <summary>
        /// Konwertuje dane uzytkownika Moria na uzytkownika Forest
        /// </summary>
        /// <param name="userMoria"></param>
        /// <returns></returns>
        private Obiekty.Uzytkownik KonwertujUzytkownika(InsERT.Moria.ModelDanych.Uzytkownik userMoria)
        {
            log.Error($"Pobieranie danych użytkownika o GUID: {userMoria.Id}");

            // The user matching GuidSzefa always gets 1 for both Id and IdZewn; every other user
            // gets the hash code of its Guid.
            var uzytkownik = new Obiekty.Uzytkownik
            {
                Id = userMoria.Id.Equals(GuidSzefa) ? 1 : userMoria.Id.GetHashCode(),
                IdZewn = userMoria.Id.Equals(GuidSzefa) ? 1 : userMoria.Id.GetHashCode(),
                Identyfikator = userMoria.Sygnatura,
                Status = true,
                Login = userMoria.Login
            };

            if (userMoria.Osoba != null)
            {
                uzytkownik.Nazwisko = userMoria.Osoba.Nazwisko;
                uzytkownik.Imie = userMoria.Osoba.Imie;
            }
            else
            {
                // Without a linked person, the login is used as the surname so that the name is
                // not empty.
                uzytkownik.Nazwisko = uzytkownik.Login;
                uzytkownik.Imie = string.Empty;
            }

            if (userMoria.DomyslneStanowiskoKasowe != null)
            {
                // The default cash register is taken from the default cash station's Kasa.
                uzytkownik.DomyslnaKasa = new Obiekty.Kasa { IdKasy = userMoria.DomyslneStanowiskoKasowe.Kasa.Id };
            }

            uzytkownik.HasloZewnetrzne = string.Empty;
            // Both password fields are filled from an empty input, so no password is taken over
            // from Moria.
            uzytkownik.Haslo = Szyfrator.F_zwrocSkrotMD5(string.Empty);

            return uzytkownik;
        }


    }
}
