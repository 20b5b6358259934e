/*
 * Reads reference data from the Moria system and maps it to Forest objects: units of measure, cash
 * registers, document categories, barcodes, warehouses and which features each business party has.
 * Each method gets its connection from MoriaKonektor.Instance.PolaczZeSfera(_settings) and then
 * reads all records through the module's Dane.Wszystkie(). Each method first sets wynik to a
 * RAPORT-kind result. On an exception it replaces wynik with the result of F_ustawDaneBledu and
 * returns null, so callers must check the return value before using it. The warehouse method is
 * the one exception: it rethrows MoriaException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using ZenleZa.Mox.Core;
using ZenleZa.Mox.ObiektyBiznesowe;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using JednostkaMiary = Forest.Obiekty.JednostkaMiary;
using Kasa = Forest.Obiekty.Kasa;
using KategoriaDokumentu = Forest.Obiekty.KategoriaDokumentu;
using Magazyn = Forest.Obiekty.Magazyn;

namespace Forest.Synchronizator
{
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        /// <summary>
        /// Returns units keyed by their lower-cased symbol. Only units whose Precyzja is set and
        /// not negative are kept, and Precyzja becomes PoziomKwantyfikacji.
        /// </summary>
        public override Dictionary<string, JednostkaMiary> F_pobierzDaneJednostek(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie słownika jednostek miar.");
            Dictionary<string, JednostkaMiary> jednostki = new Dictionary<string, JednostkaMiary>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;

            try
            {
                MoriaKonektor moriaKonektor = MoriaKonektor.Instance;
                var moria = moriaKonektor.PolaczZeSfera(_settings);
                var mod = moria.GetObject<IJednostkiMiar>();
                IJednostkiMiarDane dane = mod.Dane;

                // Lower-casing the key means symbols such as "Szt" and "szt" both map to "szt".
                // ToDictionary then throws on the duplicate key, and the catch turns that into a
                // null return.
                jednostki = dane.Wszystkie()
                    .Where(jm => jm.Precyzja.HasValue && jm.Precyzja.Value >= 0)
                    .Select(jm => new JednostkaMiary { Jednostka = jm.Symbol, Nazwa = jm.Nazwa, PoziomKwantyfikacji = jm.Precyzja.Value })
                    .ToDictionary(jm => jm.Jednostka.ToLower(), jm => jm);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie jednostek miar:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return jednostki;
        }

        /// <summary>
        /// Returns cash registers keyed by their Moria Id.
        /// </summary>
        public override Dictionary<int, Kasa> F_pobierzDaneKas(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie stanowisk kasowych.");
            Dictionary<int, Kasa> kasy = new Dictionary<int, Kasa>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;

            try
            {
                // A missing Opis is stored as an empty string, so consumers never see a null
                // description. Nazwa and Symbol are copied as they are.
                kasy = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IKasy>().Dane
                .Wszystkie()
                .Select(k => new Kasa { IdKasy = k.Id, Nazwa = k.Nazwa, Opis = k.Opis ?? string.Empty, Symbol = k.Symbol })
                .ToDictionary(k => k.IdKasy, k => k);

                log.Error("Zakończono pobieranie stanowisk kasowych.");
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie kas:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return kasy;
        }

        /// <summary>
        /// Returns document categories keyed by Id, carrying only Id and Nazwa.
        /// </summary>
        public override Dictionary<int, KategoriaDokumentu> F_pobierzDaneKategorii(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie kategorii dokumentów.");
            Dictionary<int, KategoriaDokumentu> kategorie = new Dictionary<int, KategoriaDokumentu>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;

            try
            {
                kategorie = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IKategorieDokumentow>().Dane
                    .Wszystkie().Select(kat => new KategoriaDokumentu { Id = kat.Id, Nazwa = kat.Nazwa })
                .ToDictionary(k => k.Id, k => k);

                log.Error("Zakończono pobieranie kategorii dokumentów.");
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie kategorii dokumentów:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return kategorie;
        }

        /// <summary>
        /// Builds a flat list of (barcode, assortment Id, conversion factor) tuples. The same
        /// barcode text may appear under several assortments, because no deduplication is done
        /// across assortments.
        /// </summary>
        public override List<Tuple<string, int, decimal>> F_pobierzDaneKodow(out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;
            var retVal = new List<Tuple<string, int, decimal>>();

            try
            {
                foreach (var asortyment in MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IAsortymenty>().Dane.Wszystkie())
                {
                    // The assortment is skipped when it has no base unit, or when the base unit's
                    // precision is above 3. Because of the negated nullable comparison, a null
                    // precision also gives false inside the brackets, so such assortments are
                    // skipped too.
                    if (asortyment.PodstawowaJednostkaMiaryAsortymentu == null || !(asortyment.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Precyzja <= 3)) continue;

                    foreach (var jednostka in asortyment.JednostkiMiar)
                    {
                        // The factor is the result of converting a quantity of 1 of this unit into
                        // the base unit. It is computed once per unit and shared by all of that
                        // unit's barcodes.
                        var przelicznik = jednostka.PrzeliczIloscNaJednostke(1, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                        if (jednostka.PodstawowyKodKreskowy != null && !string.IsNullOrEmpty(jednostka.PodstawowyKodKreskowy.Kod))
                        {
                            retVal.Add(new Tuple<string, int, decimal>(jednostka.PodstawowyKodKreskowy.Kod, asortyment.Id, przelicznik));
                        }

                        // The primary barcode was already added above, so an extra code equal to
                        // it is left out. Repeats among the extra codes themselves are still added
                        // each time.
                        foreach (var kod in jednostka.KodyKreskowe)
                        {
                            if (string.IsNullOrEmpty(kod.Kod)) continue;

                            if (jednostka.PodstawowyKodKreskowy == null || jednostka.PodstawowyKodKreskowy.Kod != kod.Kod)
                            {
                                retVal.Add(new Tuple<string, int, decimal>(kod.Kod, asortyment.Id, przelicznik));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie kodów kreskowych:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return retVal;
        }

        /// <summary>
        /// Returns warehouses keyed by Id, with the address converted by KonwertujAdres.
        /// </summary>
        public override Dictionary<int, Magazyn> F_pobierzDaneMagazynow(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie magazynów.");
            Dictionary<int, Magazyn> magazyny = new Dictionary<int, Magazyn>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;

            try
            {
                var daneMagazynow = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IMagazyny>().Dane.Wszystkie();

                // ToList materializes the projection, so the null handling and the KonwertujAdres
                // calls that follow run on in-memory objects. A null Opis becomes an empty string,
                // and null address details are replaced by an empty AdresSzczegoly before
                // conversion.
                magazyny = daneMagazynow.Select(m => new
                {
                    m.Id,
                    m.Nazwa,
                    m.Symbol,
                    m.Opis,
                    m.MagazynGlowny,
                    m.Adres.Szczegoly
                }).ToList().AsEnumerable().Select(m => new { m.Id, m.Nazwa, m.Symbol, Opis = m.Opis ?? string.Empty, m.MagazynGlowny, m.Szczegoly })
                .Select(m => new Magazyn
                {
                    Id = m.Id,
                    Nazwa = m.Nazwa,
                    Symbol = m.Symbol,
                    Opis = m.Opis,
                    Glowny = m.MagazynGlowny,
                    Adres = KonwertujAdres(m.Szczegoly ?? new AdresSzczegoly())
                }).ToDictionary(m => m.Id, m => m);

                log.Error("Zakończono pobieranie magazynów.");
            }
            catch (Exception e)
            {
                // A MoriaException reaches the caller instead of being turned into a Wynik. In
                // that case the out value stays the initial RAPORT result.
                if (e is MoriaException) throw;
                wynik = F_ustawDaneBledu(e, "Pobieranie magazynów:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return magazyny;
        }

        /// <summary>
        /// Maps each party Id to the Ids of its features. A party with no features gets an empty
        /// list rather than no entry.
        /// </summary>
        public override Dictionary<int, List<int>> F_pobierzDanePodmiotCecha(out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie powiązań podmiotów z cechami.");
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.RAPORT;
            var podmioty = new Dictionary<int, List<int>>();

            try
            {
                // Parties of type PodmiotMojaFirma are left out, so the result holds only other
                // parties.
                foreach (var podmiot in MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().Where(pdm => !(pdm is PodmiotMojaFirma)))
                {
                    // If an Id is seen again, its feature Ids are appended to the existing list,
                    // so one list can contain the same feature Id more than once.
                    if (podmioty.ContainsKey(podmiot.Id))
                    {
                        podmioty[podmiot.Id].AddRange(podmiot.Cechy.Select(c => c.Id));
                    }
                    else
                    {
                        podmioty.Add(podmiot.Id, new List<int>(podmiot.Cechy.Select(c => c.Id)));
                    }
                }
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, "Pobieranie powiązań podmiotów i cech:");
                return null; // patrz - input.F_ustawDaneBledu
            }

            return podmioty;
        }
    }
}
