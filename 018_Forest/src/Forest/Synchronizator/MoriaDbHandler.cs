/*
 * Reads data from, and writes warehouse addresses to, an InsERT Moria (Sfera) database for the
 * synchronizer, turning Moria objects into the program's own objects (addresses, features, groups,
 * prices, payment forms). Every method first opens a session with
 * MoriaKonektor.Instance.PolaczZeSfera(_settings), using the settings held by the base class, and
 * then reads collections through GetObject<T>().Dane. Methods with an out Wynik set it to
 * BrakBledu first; when an exception is caught, most of them replace it with the result of
 * F_ustawDaneBledu and return null. The single-value lookups instead log the error and return a
 * default value. The item-feature read is the one place that lets a MoriaException reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using InsERT.Moria;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.CennikiICeny;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;
using log4net;
using Adres = Forest.Obiekty.Adres;
using Podmiot = Forest.Obiekty.Podmiot;
using Cennik = Forest.Obiekty.Cennik;
using Cena = Forest.Obiekty.Cena;
using Magazyn = InsERT.Moria.ModelDanych.Magazyn;

namespace Forest.Synchronizator
{
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        public MoriaDbHandler() : base()
        {
        }

        /// <summary>
        /// Copies adresMagazynu into the stored address of the warehouse with the given id. If no
        /// warehouse has that id, nothing is changed or saved and wynik stays BrakBledu.
        /// </summary>
        public override void F_aktualizujDaneMagazynuGlownego(Adres adresMagazynu, int idMagazynu, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
        
            try
            {
                var unity = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                var magazyny = unity.GetObject<IMagazyny>();
                var wojewodztwa = unity.GetObject<InsERT.Moria.Klienci.IWojewodztwa>();
                var gminy = unity.GetObject<InsERT.Moria.Klienci.IGminy>();

                // The Id match runs over the plain data list. The warehouse is then loaded again
                // by Symbol to get the business object whose Zapisz writes the changes back.
                Magazyn glownyMagazyn = magazyny.Dane.Wszystkie().FirstOrDefault(mag => mag.Id == idMagazynu);
                if (glownyMagazyn != null)
                {
                    var magazynRozszerzony = magazyny.Znajdz(glownyMagazyn.Symbol);
                    // The cast assumes the warehouse has an address. If it has none, the
                    // dereference throws, the catch below handles it, and the failure is reported
                    // through wynik.
                    var szczegoly = ((InsERT.Moria.ModelDanych.Adres) magazynRozszerzony.Dane.Adres).Szczegoly;

                    if (!String.IsNullOrEmpty(adresMagazynu.Gmina))
                    {
                        // The municipality is matched on its exact, case-sensitive name. An
                        // unknown name makes FirstOrDefault return null, which clears the
                        // municipality the same way an empty name does.
                        szczegoly.Gmina = gminy.Dane.Wszystkie().FirstOrDefault(g => g.Nazwa.Equals(adresMagazynu.Gmina));
                    }
                    else
                    {
                        szczegoly.Gmina = null;
                    }
                    szczegoly.KodPocztowy = adresMagazynu.Kod;
                    szczegoly.Miejscowosc = adresMagazynu.Miejscowosc;
                    szczegoly.NrDomu = adresMagazynu.NrDomu;
                    szczegoly.NrLokalu = adresMagazynu.NrLokalu;
                    szczegoly.Poczta = adresMagazynu.Poczta;
                    szczegoly.Ulica = adresMagazynu.Ulica;
                    // Unlike the municipality, a null Wojewodztwo leaves the stored province
                    // unchanged. A non-null one is matched by Id, and an Id with no match clears
                    // the province.
                    if (adresMagazynu.Wojewodztwo != null)
                    {
                        szczegoly.Wojewodztwo = wojewodztwa.Dane.Wszystkie().FirstOrDefault(w => w.Id == adresMagazynu.Wojewodztwo.Id);
                    }

                    // A failed save is turned into an exception built from the object while it is
                    // still open. The object is then disposed and the exception thrown, so the
                    // catch below reports it in wynik.
                    if (!magazynRozszerzony.Zapisz())
                    {
                        var wyjatek = MoriaKonektor.Instance.StworzWyjatek(magazynRozszerzony);
                        magazynRozszerzony.Dispose();
                        throw wyjatek;
                    }
                }
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Aktualizacja danych adresowych magazynu głównego.");
            }
        }

        /// <summary>
        /// Returns the Id of the first entity whose NIP is exactly equal to the argument. It
        /// returns -1 when no entity matches or when the lookup throws; a thrown error is only
        /// logged.
        /// </summary>
        public override int F_idZewnPodmiotuZNIPem(string NIP)
        {
            int idPodmiotu = -1;
        
            try
            {
                InsERT.Moria.ModelDanych.Podmiot podmiot = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().FirstOrDefault(pdm => pdm.NIP.Equals(NIP));
                if (podmiot != null)
                {
                    idPodmiotu = podmiot.Id;
                }
            }
            catch (Exception ex)
            {
                log.Error($"Wystąpił błąd podczas pobierania identyfikatora podmiotu o podanynm NIPie {NIP}.", ex);
            }

            return idPodmiotu;
        }

        /// <summary>
        /// Returns true only when some entity has exactly this Id. If the query throws, the error
        /// is logged and false is returned, so an error looks the same as a missing entity.
        /// </summary>
        public override bool F_istniejeKontrahent(int IdZewn)
        {
            bool istnieje = false;
            try
            {
                istnieje = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().Any(pdm => pdm.Id == IdZewn);
            }
            catch (Exception ex)
            {
                log.Error($"Wystąpił błąd podczas sprawdzania istnienia podmiotu o podanym identyfikatorze {IdZewn}.", ex);
            }
            return istnieje;
        }

        public override List<Cennik> F_pobierzCennikiPodrzedne(int poziomCeny, out Wynik wynik)
        {
            List<Cennik> wynikList = new List<Cennik>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            return wynikList;
        }

        /// <summary>
        /// Takes the first PodmiotMojaFirma among the firms and converts its primary address with
        /// KonwertujAdres. PrzepiszKontakty fills the temporary podmiotWynik, but only its Adres is
        /// returned. If there is no own-firm record, firmaMoja is null, the dereference throws, and
        /// the method returns null with the error in wynik.
        /// </summary>
        public override Adres F_pobierzDaneAdresuCentrali(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie danych adresowych centrali.");
            Podmiot podmiotWynik = new Podmiot();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                var firmaMoja = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.WszystkieFirmy().OfType<PodmiotMojaFirma>().FirstOrDefault();
            
                var adresPrzypisanyDoFirmy = (InsERT.Moria.ModelDanych.Adres)firmaMoja.AdresPodstawowy;
                podmiotWynik.Adres = KonwertujAdres(adresPrzypisanyDoFirmy.Szczegoly);
                PrzepiszKontakty(podmiotWynik, firmaMoja);

                log.Error("Zakończono pobieranie danych adresowych centrali.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie danych adresowych centrali:");
                return null;
            }
            return podmiotWynik.Adres;
        }

        /// <summary>
        /// Returns null while wynik stays BrakBledu when the warehouse is missing, has no address,
        /// or has no address details. A caller can only tell this case from a failure by checking
        /// wynik.
        /// </summary>
        public override Adres F_pobierzDaneAdresuSklepu(int magazyn, out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie danych adresowych sklepu.");
            Adres adresSklepu = null;
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                var magazynSfery = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IMagazyny>().Dane.Wszystkie().FirstOrDefault(mag => mag.Id == magazyn);

                if (magazynSfery != null && magazynSfery.Adres != null && ((InsERT.Moria.ModelDanych.Adres)magazynSfery.Adres).Szczegoly != null)
                {
                    var szczegolyAdresu = ((InsERT.Moria.ModelDanych.Adres)magazynSfery.Adres).Szczegoly;

                    adresSklepu = KonwertujAdres(szczegolyAdresu);
                }
                else
                {
                    log.Error($"Nie znaleziono magazynu o id: {magazyn}.");
                }

                log.Error("Zakończono pobieranie danych adresowych sklepu.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie danych adresowych sklepu:");
                return null;
            }

            return adresSklepu;
        }

        /// <summary>
        /// Builds a dictionary of item features keyed by Id. ToDictionary throws on a repeated Id,
        /// and that error then goes to wynik like any other non-Moria failure.
        /// </summary>
        public override Dictionary<int, CechaTowaru> F_pobierzDaneCechTowarow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie cech towarów.");
            Dictionary<int, CechaTowaru> wynikCecheTowaru = new Dictionary<int, CechaTowaru>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                wynikCecheTowaru = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<ICechyAsortymentu>().Dane.Wszystkie()
                .Select(c => new CechaTowaru()
                {
                    Id = c.Id,
                    Nazwa = c.Nazwa
                }).ToDictionary(c => c.Id, c => c);

                log.Error("Zakończono pobieranie cech towarów.");
            }
            catch (Exception ex)
            {
                // A MoriaException is rethrown unchanged. The caller receives the exception rather
                // than a null result, and wynik has already been set to BrakBledu.
                if (ex is MoriaException)
                {
                    // obsługa wyjątku w wywołującym
                    throw;
                }

                wynik = F_ustawDaneBledu(ex, "Pobieranie cech towarów:");
                return null;
            }

            return wynikCecheTowaru;
        }

        /// <summary>
        /// Same shape as the item-feature read, but for entity features from ICechy. Here every
        /// exception, Moria ones included, is turned into wynik and a null result.
        /// </summary>
        public override Dictionary<int, CechaKontrahenta> F_pobierzDaneCechPodmiotow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie cech podmiotów.");
            Dictionary<int, CechaKontrahenta> wynikCechePodmiotu = new Dictionary<int, CechaKontrahenta>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                wynikCechePodmiotu = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<ICechy>().Dane.Wszystkie()
                .Select(c => new CechaKontrahenta()
                {
                    Id = c.Id,
                    Nazwa = c.Nazwa
                }).ToDictionary(c => c.Id, c => c);

                log.Error("Zakończono pobieranie cech podmiotów.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie cech podmiotów:");
                return null;
            }

            return wynikCechePodmiotu;
        }

        /// <summary>
        /// Looks for the price level whose Nazwa equals nazwaZapytaniaSql, then for that level's
        /// first price list that points back to the same level. If either is missing, an empty
        /// dictionary is returned and no error is set.
        /// </summary>
        public override Dictionary<int, Cena> F_pobierzDaneCen(string nazwaZapytaniaSql, out Wynik wynik)
        {
            Dictionary<int, Cena> wynikCeny = new Dictionary<int, Cena>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                var unity = MoriaKonektor.Instance.PolaczZeSfera(_settings);
                var cenniki = unity.GetObject<IPoziomyCen>();
                
                var poziomWybrany = cenniki.Dane.Wszystkie().FirstOrDefault(cnk => cnk.Nazwa == nazwaZapytaniaSql);

                if (poziomWybrany != null)
                {
                    var cennikWybrany = poziomWybrany.Cenniki.FirstOrDefault(cnk => cnk.PoziomCen == poziomWybrany);

                    if (cennikWybrany != null)
                    {
                        // Only main list entries (Glowna) are mapped, so there is one price per
                        // item at most.
                        wynikCeny = cennikWybrany.PozycjeCennika.Where(pc => pc.Glowna)
                            .Select(
                                pozycja =>
                                {
                                    // Prices are chosen by item kind. For an additional-fee kind,
                                    // net is the item's CenaEwidencyjna and gross is worked out
                                    // from it with the sales VAT rate. For Podrodzaj 1, both net
                                    // and gross are CenaKalkulacyjna; for example, a value of 10
                                    // gives net 10 and gross 10. Otherwise the list's own
                                    // CenaNetto and CenaBrutto are used. Rabat is always 0.
                                    var cena = new Cena()
                                    {
                                        CenaBruttoPR = pozycja.Asortyment.Rodzaj.DodatkowaOplata
                                            ? KalkulatorCenowy.WyliczCeneBruttoWgNetto(pozycja.Asortyment.CenaEwidencyjna, pozycja.Asortyment.StawkaVatSprzedaz)
                                            : (pozycja.Asortyment.Rodzaj.Podrodzaj == 1 ? pozycja.CenaKalkulacyjna : pozycja.CenaBrutto),
                                        CenaNettoPR = pozycja.Asortyment.Rodzaj.DodatkowaOplata
                                            ? pozycja.Asortyment.CenaEwidencyjna
                                            : (pozycja.Asortyment.Rodzaj.Podrodzaj == 1) ? pozycja.CenaKalkulacyjna : pozycja.CenaNetto,
                                        Rabat = 0,
                                        TowarId = pozycja.Asortyment.Id
                                    };
                                    return cena;
                                }
                            ).ToDictionary(poz => poz.TowarId.Value, poz => poz);
                    }
                }
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie cen towarów:");
                return null;
            }

            return wynikCeny;
        }

        /// <summary>
        /// Collects only payment forms whose type is for sales and is not cash. The ContainsKey
        /// check keeps the first form seen for each Id, so a repeated Id cannot make Add throw.
        /// </summary>
        public override Dictionary<int, FormaPlatnosciZewn> F_pobierzDaneFormPlatnosci(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie form płatności.");
            Dictionary<int, FormaPlatnosciZewn> wynikForm = new Dictionary<int, FormaPlatnosciZewn>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                foreach (var formaPlatnosci in MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IFormyPlatnosci>().Dane.Wszystkie().Where(fp => fp.TypPlatnosci.Sprzedazy && !fp.TypPlatnosci.Gotowkowy))
                {
                    if (!wynikForm.ContainsKey(formaPlatnosci.Id))
                    {
                        FormaPlatnosciZewn wynikForma = new FormaPlatnosciZewn
                        {
                            Id = formaPlatnosci.Id,
                            Nazwa = formaPlatnosci.Nazwa
                        };
                        // An explicit payment term wins. Without one, the term is the sum of
                        // LiczbaDni over the instalment schedule; for example, instalments of 14
                        // and 30 days give 44. With neither, Termin keeps its default value.
                        if (formaPlatnosci.TerminPlatnosci.HasValue)
                        {
                            wynikForma.Termin = formaPlatnosci.TerminPlatnosci.Value;
                        }
                        else if (formaPlatnosci.HarmonogramSplat != null && formaPlatnosci.HarmonogramSplat.Count > 0)
                        {
                            wynikForma.Termin = formaPlatnosci.HarmonogramSplat.Sum(r => r.LiczbaDni);
                        }
                        wynikForma.Typ = PobierzTypPlatnosciZewn(formaPlatnosci.TypPlatnosci);
                        // A form with no cession entity gets a Podmiot with Id -1 as its
                        // institution. A form with one gets a Podmiot carrying only that entity's
                        // Id.
                        wynikForma.Instytucja = formaPlatnosci.PodmiotCesyjny == null ? new Podmiot()
                        {
                            Id = -1
                        } : new Podmiot()
                        {
                            Id = formaPlatnosci.PodmiotCesyjny.Id
                        };

                        wynikForm.Add(wynikForma.Id, wynikForma);
                    }
                }
                log.Error("Zakończono pobieranie form płatności.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie form płatności:");
                return null;
            }

            return wynikForm;
        }

        /// <summary>
        /// Maps entity groups to GrupaKontrahenta keyed by Id. A repeated Id makes ToDictionary
        /// throw, so the method returns null with the error in wynik.
        /// </summary>
        public override Dictionary<int, GrupaKontrahenta> F_pobierzDaneGrupPodmiotow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie grup podmiotów.");
            Dictionary<int, GrupaKontrahenta> wynikCechePodmiotu = new Dictionary<int, GrupaKontrahenta>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            try
            {
                wynikCechePodmiotu = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IGrupy>().Dane.Wszystkie()
                .Select(g => new GrupaKontrahenta()
                {
                    Id = g.Id,
                    Nazwa = g.Nazwa
                }).ToDictionary(c => c.Id, c => c);

                log.Error("Zakończono pobieranie grup podmiotów.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie grup podmiotów:");
                return null;
            }

            return wynikCechePodmiotu;
        }

        /// <summary>
        /// Maps item groups from IGrupyAsortymentu to GrupaTowaru keyed by Id. Errors, including a
        /// repeated Id, produce null and an error in wynik.
        /// </summary>
        public override Dictionary<int, GrupaTowaru> F_pobierzDaneGrupTowarow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie grup towarów.");
            Dictionary<int, GrupaTowaru> wynikGrupeTowar = new Dictionary<int, GrupaTowaru>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                wynikGrupeTowar = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IGrupyAsortymentu>().Dane.Wszystkie()
                .Select(g => new GrupaTowaru()
                {
                    Id = g.Id,
                    Nazwa = g.Nazwa
                }).ToDictionary(g => g.Id, g => g);

                log.Error("Zakończono pobieranie grup towarów.");
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie cech towarów:");
                return null;
            }

            return wynikGrupeTowar;
        }
    }
}
