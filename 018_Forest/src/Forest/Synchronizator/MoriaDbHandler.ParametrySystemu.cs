using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.Waluty;
using ZenleZa.Mox.DataAccess;
using Magazyn = Forest.Obiekty.Magazyn;
using Towar = Forest.Obiekty.Towar;
using NumeracjaDokumentu = Forest.Obiekty.NumeracjaDokumentu;

namespace Forest.Synchronizator
{
    /// <summary>
    /// The members of the external-system handler that the nexo handler lacked, read through the
    /// nexo business objects like the rest of this class.
    /// </summary>
    public partial class MoriaDbHandler
    {
        public override SystemZewnetrzny RodzajSystemu
        {
            get { return SystemZewnetrzny.Moria; }
        }

        /// <summary>The version of the nexo database the session is connected to.</summary>
        private Version WersjaSystemuZewnetrznego()
        {
            return MoriaKonektor.Instance.PolaczZeSfera(_settings).Baza.Wersja;
        }

        public override string WersjaBazy()
        {
            try
            {
                return WersjaSystemuZewnetrznego().ToString();
            }
            catch (Exception ex)
            {
                log.Error("Błąd przy pobieraniu wersji bazy systemu Subiekt nexo.", ex);
                return "BŁAD PRZY POBIERANIU";
            }
        }

        /// <summary>
        /// The currencies with their latest rate and its date, keyed by the lower-case symbol. A
        /// currency with no rate gets 1 on today's date, as in F_pobierzDaneWalut.
        /// </summary>
        public override Dictionary<string, Forest.Obiekty.Waluta> F_pobierzKursyWalut(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                return MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IWaluty>().Dane.Wszystkie().ToList()
                    .Select(w =>
                    {
                        var kurs = w.Kursy.OrderByDescending(k => k.Data).FirstOrDefault();
                        return new Forest.Obiekty.Waluta()
                        {
                            Symbol = w.Symbol,
                            Nazwa = w.Nazwa,
                            Kurs = kurs != null ? kurs.Kurs : 1.0M,
                            DataKursu = kurs != null ? kurs.Data : DateTime.Today
                        };
                    }).ToDictionary(w => w.Symbol.ToLower(), w => w);
            }
            catch (Exception ex)
            {
                if (ex is MoriaException)
                    throw;
                wynik = F_ustawDaneBledu(ex, "Pobieranie kursów walut:");
                return null;
            }
        }

        /// <summary>
        /// One row (product id, warehouse id, available quantity) per stock entry of each given
        /// warehouse, in the order of the warehouses.
        /// </summary>
        public override List<Tuple<int, int, decimal>> F_pobierzStanyMagazynoweZewn(List<Magazyn> magazyny, int magGlId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                var asortymenty = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IAsortymenty>().Dane.Wszystkie().ToList();
                var tabela = new List<Tuple<int, int, decimal>>();
                foreach (Magazyn magazyn in magazyny)
                {
                    foreach (var asortyment in asortymenty)
                    {
                        foreach (var stan in asortyment.StanyMagazynowe.Where(s => s.Magazyn != null && s.Magazyn.Id == magazyn.Id))
                            tabela.Add(new Tuple<int, int, decimal>(asortyment.Id, magazyn.Id, stan.IloscDostepna));
                    }
                }
                return tabela;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie tabeli stanów magazynowych:");
                return null;
            }
        }

        /// <summary>
        /// The nexo system keeps the current stock only, so the stock of a product in a warehouse
        /// on a day is its stock now, less what the warehouse documents dated after that day
        /// brought in and plus what they took out.
        /// </summary>
        public override decimal StanNaDzien(int towarId, int magId, DateTime data)
        {
            var sfera = MoriaKonektor.Instance.PolaczZeSfera(_settings);
            var asortyment = sfera.GetObject<IAsortymenty>().Dane.Wszystkie().First(a => a.Id == towarId);
            var stan = asortyment.StanyMagazynowe.FirstOrDefault(s => s.Magazyn != null && s.Magazyn.Id == magId);
            decimal ilosc = stan != null ? stan.IloscDostepna : 0m;
            foreach (var dokument in sfera.Baza.Wszystkie<InsERT.Moria.ModelDanych.DokumentMagazynowy>()
                .Where(d => d.Magazyn != null && d.Magazyn.Id == magId && d.DataWprowadzenia.Date > data.Date))
            {
                decimal zmiana = dokument.Pozycje.Where(p => p.AsortymentAktualnyId == towarId).Sum(p => p.Ilosc);
                ilosc -= dokument.Przychodowy ? zmiana : -zmiana;
            }
            return ilosc;
        }

        public override string SymbolTowaru(int towId)
        {
            return MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IAsortymenty>().Dane.Wszystkie().First(a => a.Id == towId).Symbol;
        }

        /// <summary>The cashbox whose cash desks the user works at; null when there is none.</summary>
        public override int? PobierzIdKasy(int userId)
        {
            var kasa = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IKasy>().Dane.Wszystkie()
                .FirstOrDefault(k => k.Stanowiska.Any(s => s.Operatorzy.Any(u => (u.Id.Equals(GuidSzefa) ? 1 : u.Id.GetHashCode()) == userId)));
            return kasa != null ? (int?)kasa.Id : null;
        }

        /// <summary>
        /// Which payments the sales forms of payment of the nexo system allow: trade credit
        /// (deferred), instalments (a cessionary lender), card (cashless at the till) and transfer.
        /// </summary>
        public override SuParametr PobierzParametrySystemuHandlowego()
        {
            var formy = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IFormyPlatnosci>().Dane.Wszystkie()
                .Where(fp => fp.TypPlatnosci != null && fp.TypPlatnosci.Sprzedazy).ToList();
            var raty = formy.FirstOrDefault(fp => fp.TypPlatnosci.Cesyjny);
            var karta = formy.FirstOrDefault(fp => fp.TypPlatnosci.Kasowy && !fp.TypPlatnosci.Gotowkowy && !fp.TypPlatnosci.Cesyjny);
            return new SuParametr
            {
                KredytKupieckiDostepny = formy.Any(fp => fp.TypPlatnosci.Odroczony && !fp.TypPlatnosci.Cesyjny),
                RatyDostepne = raty != null,
                KartaDostepna = karta != null,
                PrzelewDostepny = formy.Any(fp => !fp.TypPlatnosci.Gotowkowy && !fp.TypPlatnosci.Kasowy && !fp.TypPlatnosci.Odroczony),
                RatyId = raty != null ? (int?)raty.Id : null,
                KartaId = karta != null ? (int?)karta.Id : null
            };
        }

        /// <summary>The head office of the customer with the given id; null when it has none.</summary>
        public override int? F_pobierzIdCentrum(string nazwaZapytaniaSql, int id, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                var podmiot = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().First(p => p.Id == id);
                return podmiot.Centrala != null ? (int?)podmiot.Centrala.Id : null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
        }

        /// <summary>
        /// The nexo system keeps the number extension on each document (RozszerzenieNumeru), so
        /// there is nothing to force; this only reports success.
        /// </summary>
        public override void F_wymusRozszerzenieNrDokumentow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
        }

        /// <summary>
        /// One numbering entry per register of a document kind the shop issues, with whether its
        /// number restarts per month or per warehouse.
        /// </summary>
        public override List<NumeracjaDokumentu> F_pobierzParametryNumeracji(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                var repozytorium = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IRejestrRepository>();
                var numeracja = new List<NumeracjaDokumentu>();
                foreach (var rejestr in repozytorium.StoreQuery().ToList())
                {
                    NumeracjaDokumentu.TypEnum typ;
                    switch (rejestr.Symbol)
                    {
                        case "FS": typ = NumeracjaDokumentu.TypEnum.FV; break;
                        case "KFS": typ = NumeracjaDokumentu.TypEnum.KF; break;
                        case "PZ": typ = NumeracjaDokumentu.TypEnum.PZ; break;
                        case "PW": typ = NumeracjaDokumentu.TypEnum.PW; break;
                        case "RW": typ = NumeracjaDokumentu.TypEnum.RW; break;
                        default: continue;
                    }
                    var numer = new NumeracjaDokumentu();
                    numer.TypDokumentu = (int)typ;
                    numer.Magazynowy = !(typ == NumeracjaDokumentu.TypEnum.FV || typ == NumeracjaDokumentu.TypEnum.KF);
                    numeracja.Add(PobierzParametryNumeracji(repozytorium, rejestr.Id, numer));
                }
                return numeracja;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "Pobieranie parametrów numeracji:");
                return null;
            }
        }

        /// <summary>
        /// The kind of a nexo item as a Forest goods type: items without stock are services (an
        /// additional fee among them), subtype 1 is returnable packaging, the rest are goods.
        /// </summary>
        private Towar.TypTowaru KonwertujRodzajAsortymentu(InsERT.Moria.ModelDanych.RodzajAsortymentu rodzaj)
        {
            if (rodzaj == null)
                return Towar.TypTowaru.towar;
            if (!rodzaj.StanyMagazynowe)
                return rodzaj.DodatkowaOplata ? Towar.TypTowaru.uslugaDodatkowa : Towar.TypTowaru.usluga;
            if (rodzaj.Podrodzaj == 1)
                return Towar.TypTowaru.Opakowanie;
            return Towar.TypTowaru.towar;
        }
    }

    /// <summary>Adding many items to any collection at once, as List.AddRange does.</summary>
    public static class KolekcjeRozszerzenia
    {
        public static void AddRange<T>(this ICollection<T> kolekcja, IEnumerable<T> elementy)
        {
            foreach (var element in elementy)
                kolekcja.Add(element);
        }
    }
}
