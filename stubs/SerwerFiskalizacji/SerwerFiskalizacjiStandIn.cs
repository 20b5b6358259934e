// Stands in for the fiscal printer service (a device host reached over .NET remoting at the
// address that DrukarkaFiskalnaUstawienia.AdresSerwisu names). It serves the printers named when
// it is published, under their protocols: connecting, reserving a printer, opening the drawer,
// printing a document line by line (on-line sale: RozpocznijFiskalizacje, FiskalizujPozycje,
// StornoPozycji, ZakonczFiskalizacje or AnulujFiskalizacje) or whole (FiskalizujOffline), and the
// daily report, each printed at once. A print goes, as text, to the file of the printer's name
// (.txt) in the "wydruki" folder under the temporary folder; it also counts the drawer openings,
// the printed documents and the reports. The service's header programming and task list are not
// served. Start: Start/Program.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using Forest.Fiskalizacja.Wspolne;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Stubs.SerwerFiskalizacji
{
    public class SerwerFiskalizacjiStandIn : MarshalByRefObject, ISerwerFiskalizacji
    {
        /// <summary>A document being printed, or printed: its printer, state, lines and total.</summary>
        private class Zadanie
        {
            public string Urzadzenie;
            public StanFiskalizacjiClass.StanFiskalizacjiEnum Stan = StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie;
            public DokumentFiskalny Dokument;
            public int IdParagonu;
            /// <summary>The reservation that a line-by-line document was begun under (0: printed whole).</summary>
            public int Rezerwacja;
            public readonly List<string> Linie = new List<string>();
            public decimal Suma;
        }

        private readonly Dictionary<string, string> m_protokoly = new Dictionary<string, string>();
        private readonly Dictionary<string, int> m_otwarciaSzuflady = new Dictionary<string, int>();
        private readonly Dictionary<string, List<int>> m_wydrukowane = new Dictionary<string, List<int>>();
        private readonly Dictionary<string, int> m_raportyDobowe = new Dictionary<string, int>();
        /// <summary>The printer's sale since its last daily report.</summary>
        private readonly Dictionary<string, decimal> m_sprzedaz = new Dictionary<string, decimal>();
        /// <summary>The reservation of each printer: the token it was given.</summary>
        private readonly Dictionary<string, int> m_rezerwacje = new Dictionary<string, int>();
        private readonly Dictionary<int, Zadanie> m_zadania = new Dictionary<int, Zadanie>();
        private int m_ostatniToken, m_ostatnieZadanie;

        /// <summary>
        /// Publishes a service for the given printers (by name, under their protocol) at the address's port and
        /// protocol (tcp unless http), on 127.0.0.1.
        /// </summary>
        public static SerwerFiskalizacjiStandIn Opublikuj(AdresSerwisuFiskalizacji adres, params DrukarkaFiskalnaUstawienia[] drukarki)
        {
            int port = adres.Port ?? 3542;
            var kanal = new Hashtable { { "name", "SerwerFiskalizacji" + port }, { "port", port }, { "bindTo", "127.0.0.1" } };
            if (ChannelServices.GetChannel("SerwerFiskalizacji" + port) == null)
                ChannelServices.RegisterChannel("http".Equals(adres.Protokol, StringComparison.OrdinalIgnoreCase)
                    ? (IChannel)new HttpChannel(kanal, null, null) : new TcpChannel(kanal, null, null), false);
            var serwer = new SerwerFiskalizacjiStandIn();
            foreach (var d in drukarki)
            {
                serwer.m_protokoly[d.NazwaUrzadzenia] = d.Protokol;
                serwer.m_otwarciaSzuflady[d.NazwaUrzadzenia] = serwer.m_raportyDobowe[d.NazwaUrzadzenia] = 0;
                serwer.m_wydrukowane[d.NazwaUrzadzenia] = new List<int>();
                serwer.m_sprzedaz[d.NazwaUrzadzenia] = 0m;
            }
            RemotingServices.Marshal(serwer, adres.AdresSerweraFiskalizacji.Substring(adres.AdresSerweraFiskalizacji.LastIndexOf('/') + 1));
            return serwer;
        }

        public override object InitializeLifetimeService() => null;

        public int OtwarciaSzuflady(string nazwaUrzadzenia) => m_otwarciaSzuflady[nazwaUrzadzenia];
        /// <summary>The documents printed on the printer, by the document id the till sent.</summary>
        public IList<int> Wydrukowane(string nazwaUrzadzenia) => m_wydrukowane[nazwaUrzadzenia];
        public int RaportyDobowe(string nazwaUrzadzenia) => m_raportyDobowe[nazwaUrzadzenia];
        /// <summary>The file that the printer's prints go to.</summary>
        public static string PlikWydrukow(string nazwaUrzadzenia) => Path.Combine(Path.GetTempPath(), "wydruki", nazwaUrzadzenia + ".txt");

        public bool TestujSerwer() => true;
        public bool TestujUrzadzenie(string nazwaUrzadzenia) => m_protokoly.ContainsKey(nazwaUrzadzenia);
        public string ZwrocNazweProtokolu(string nazwaUrzadzenia) => m_protokoly[nazwaUrzadzenia];

        public int ZarezerwujUrzadzenie(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            lock (m_zadania)
            {
                if (!TestujUrzadzenie(nazwaUrzadzenia)) return -1;
                return m_rezerwacje[nazwaUrzadzenia] = ++m_ostatniToken;
            }
        }
        public int PrzejmijRezerwacje(string nazwaUrzadzenia, string nazwaStanowiska) => ZarezerwujUrzadzenie(nazwaUrzadzenia, nazwaStanowiska);
        public bool TokenRezerwacjiUzywany(int tokenRezerwacji)
        {
            lock (m_zadania) return m_rezerwacje.ContainsValue(tokenRezerwacji);
        }
        public void ZwolnijUrzadzenie(int tokenRezerwacji)
        {
            lock (m_zadania)
                foreach (var u in m_rezerwacje.Where(r => r.Value == tokenRezerwacji).Select(r => r.Key).ToList()) m_rezerwacje.Remove(u);
        }

        public StanFiskalizacjiClass SprawdzStanZadania(int idZadania)
        {
            lock (m_zadania)
            {
                // A line-by-line document whose reservation the station has released: the printer is no longer the station's.
                if (m_zadania.ContainsKey(idZadania) && m_zadania[idZadania].Rezerwacja > 0 && !m_rezerwacje.ContainsValue(m_zadania[idZadania].Rezerwacja))
                    return StanFiskalizacjiClass.UrzadzenieNiedostepne;
                return new StanFiskalizacjiClass(m_zadania.ContainsKey(idZadania) ? m_zadania[idZadania].Stan : StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);
            }
        }
        public bool ZadanieUzywane(int idZadania)
        {
            lock (m_zadania) return m_zadania.ContainsKey(idZadania) && m_zadania[idZadania].Stan == StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie;
        }

        private Zadanie Nowe(string nazwaUrzadzenia, int idParagonu, DokumentFiskalny dokument)
        {
            if (!TestujUrzadzenie(nazwaUrzadzenia)) throw new ArgumentException("Nieznane urządzenie: " + nazwaUrzadzenia);
            var zadanie = new Zadanie { Urzadzenie = nazwaUrzadzenia, IdParagonu = idParagonu, Dokument = dokument };
            m_zadania[++m_ostatnieZadanie] = zadanie;
            return zadanie;
        }

        private Zadanie Otwarte(int idZadania)
        {
            if (!ZadanieUzywane(idZadania)) throw new InvalidOperationException("Zadanie fiskalizacji " + idZadania + " nie jest otwarte.");
            return m_zadania[idZadania];
        }

        /// <summary>A line as printed, and its value in the total (a return or void counts against it).</summary>
        private static void Dodaj(Zadanie zadanie, IElementDokumentFiskalny element, bool zwrot)
        {
            // A line that is neither goods nor packaging has no fiscal form (the till's client sends none on-line).
            if (element == null) return;
            var towar = element as TowarDokumentFiskalny;
            var opakowanie = element as OpakowanieDokumentFiskalny;
            decimal wartosc = towar != null ? towar.Ilosc * towar.CenaPoRabacie : opakowanie.Ilosc * opakowanie.Cena;
            zadanie.Linie.Add((zwrot ? "STORNO " : "") + (towar != null
                ? string.Format("{0} {1} {2} x {3:0.00} = {4:0.00} {5}{6}", towar.Nazwa, towar.Ilosc, towar.Jednostka, towar.Cena, wartosc, towar.StawkaVAT,
                    towar.Rabat != 0 ? string.Format(" (rabat {0:0.00})", towar.Rabat * towar.Ilosc) : "")
                : string.Format("Opakowanie {0} {1} x {2:0.00} = {3:0.00}", opakowanie.Identyfikator, opakowanie.Ilosc, opakowanie.Cena, wartosc)));
            zadanie.Suma += zwrot ? -wartosc : wartosc;
        }

        /// <summary>Ends the document on the printer: prints it (or its cancellation) to the printer's file.</summary>
        private void Drukuj(Zadanie zadanie, StanFiskalizacjiClass.StanFiskalizacjiEnum stan, decimal wplaconaKwota, NumerIdentNabywcyFiskalizacja nrIdNabywcy)
        {
            var d = zadanie.Dokument;
            var tekst = new List<string> { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + (d != null && d.Faktura ? " FAKTURA " + d.Numer : " PARAGON FISKALNY") };
            if (d != null && d.Faktura) tekst.AddRange(new[] { "NIP " + d.NIP }.Concat(d.DaneNabywcy));
            tekst.AddRange(zadanie.Linie);
            if (stan == StanFiskalizacjiClass.StanFiskalizacjiEnum.Anulowany) tekst.Add("ANULOWANY");
            else
            {
                tekst.Add(string.Format("SUMA PLN {0:0.00}", zadanie.Suma));
                if (wplaconaKwota != 0) tekst.Add(string.Format("WPŁATA {0:0.00} RESZTA {1:0.00}", wplaconaKwota, wplaconaKwota - zadanie.Suma));
                if (d != null && !string.IsNullOrEmpty(d.RozbicieFormPlatnosci)) tekst.Add(d.RozbicieFormPlatnosci);
                if (nrIdNabywcy != null && !string.IsNullOrEmpty(nrIdNabywcy.NumerIdentNabywcy)) tekst.Add("NIP nabywcy " + nrIdNabywcy.NumerIdentNabywcy);
                if (zadanie.IdParagonu >= 0) tekst.Add("Nr systemowy " + zadanie.IdParagonu);
                if (d != null) tekst.AddRange(d.DodatkoweLinie.Where(l => !string.IsNullOrEmpty(l)));
                m_wydrukowane[zadanie.Urzadzenie].Add(zadanie.IdParagonu);
                m_sprzedaz[zadanie.Urzadzenie] += zadanie.Suma;
            }
            zadanie.Stan = stan;
            Zapisz(zadanie.Urzadzenie, tekst);
        }

        private static void Zapisz(string nazwaUrzadzenia, IEnumerable<string> tekst)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PlikWydrukow(nazwaUrzadzenia)));
            File.AppendAllLines(PlikWydrukow(nazwaUrzadzenia), tekst.Concat(new[] { "" }));
        }

        public void OtworzSzuflade(string nazwaUrzadzenia)
        {
            if (!TestujUrzadzenie(nazwaUrzadzenia)) throw new ArgumentException("Nieznane urządzenie: " + nazwaUrzadzenia);
            lock (m_zadania) m_otwarciaSzuflady[nazwaUrzadzenia]++;
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, -1);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, 0m);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, wplaconaKwota, null);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota, DokumentFiskalny dokument)
        {
            lock (m_zadania)
            {
                var zadanie = Nowe(nazwaUrzadzenia, idParagonu, dokument);
                foreach (var p in listaPozycji.Where(p => p != null)) Dodaj(zadanie, p.Element, p.Rodzaj == PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot);
                Drukuj(zadanie, StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany, wplaconaKwota, dokument?.NumerIdentNabywcy);
                return m_ostatnieZadanie;
            }
        }

        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu) => RozpocznijFiskalizacje(tokenRezerwacji, idParagonu, null);
        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu, DokumentFiskalny dodatkoweLinie)
        {
            lock (m_zadania)
            {
                var rezerwacja = m_rezerwacje.Where(r => r.Value == tokenRezerwacji).Select(r => r.Key).FirstOrDefault();
                if (rezerwacja == null) return -1;
                Nowe(rezerwacja, idParagonu, dodatkoweLinie).Rezerwacja = tokenRezerwacji;
                return m_ostatnieZadanie;
            }
        }
        public void FiskalizujPozycje(IElementDokumentFiskalny pozycja, int idZadania)
        {
            lock (m_zadania) Dodaj(Otwarte(idZadania), pozycja, false);
        }
        public void StornoPozycji(IElementDokumentFiskalny pozycjaDokumentuFiskalnego, int idZadaniaOnline)
        {
            lock (m_zadania) Dodaj(Otwarte(idZadaniaOnline), pozycjaDokumentuFiskalnego, true);
        }
        /// <summary>Cancels an open document; one already ended stays as it is.</summary>
        public void AnulujFiskalizacje(int idZadania)
        {
            lock (m_zadania)
                if (ZadanieUzywane(idZadania)) Drukuj(m_zadania[idZadania], StanFiskalizacjiClass.StanFiskalizacjiEnum.Anulowany, 0m, null);
        }
        /// <summary>Ends an open document; one already ended stays as it is.</summary>
        public void ZakonczFiskalizacje(int idZadania) => ZakonczFiskalizacje(idZadania, -1, 0m, null);
        public void ZakonczFiskalizacje(int idZadania, int idParagonu) => ZakonczFiskalizacje(idZadania, idParagonu, 0m, null);
        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota) => ZakonczFiskalizacje(idZadania, idParagonu, wplaconaKwota, null);
        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota, NumerIdentNabywcyFiskalizacja nrIdNabywcy)
        {
            lock (m_zadania)
            {
                if (!ZadanieUzywane(idZadania)) return;
                if (idParagonu >= 0) m_zadania[idZadania].IdParagonu = idParagonu;
                Drukuj(m_zadania[idZadania], StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany, wplaconaKwota, nrIdNabywcy);
            }
        }

        public int WykonajRaportDobowy(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            lock (m_zadania)
            {
                var zadanie = Nowe(nazwaUrzadzenia, -1, null);
                zadanie.Stan = StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany;
                m_raportyDobowe[nazwaUrzadzenia]++;
                Zapisz(nazwaUrzadzenia, new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " RAPORT DOBOWY FISKALNY nr " + m_raportyDobowe[nazwaUrzadzenia],
                    string.Format("SPRZEDAŻ PLN {0:0.00}", m_sprzedaz[nazwaUrzadzenia]) });
                m_sprzedaz[nazwaUrzadzenia] = 0m;
                return m_ostatnieZadanie;
            }
        }

        /// <summary>Open documents of the printer are cancelled.</summary>
        public void WyczyscKolejkeUrzadzenia(string nazwaUrzadzenia)
        {
            lock (m_zadania)
                foreach (var z in m_zadania.Values.Where(z => z.Urzadzenie == nazwaUrzadzenia && z.Stan == StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie).ToList())
                    Drukuj(z, StanFiskalizacjiClass.StanFiskalizacjiEnum.Anulowany, 0m, null);
        }
        /// <summary>Each task is done when it is sent, so no printer's loop is ever stopped.</summary>
        public void WznowPetleUrzadzen() { }
        /// <summary>The printer is never left in an error: recovering it succeeds for a printer of the service.</summary>
        public WynikPrzywracaniaPoBledzie PrzywrocPoBledzieEnum(string nazwaUrzadzenia, string nazwaStanowiska)
            => TestujUrzadzenie(nazwaUrzadzenia) ? WynikPrzywracaniaPoBledzie.PrzywrocenieUdane : WynikPrzywracaniaPoBledzie.NieOK;

        public IList<ZadanieFiskalizacjiInfo> PobierzInformacjeOZadaniachFiskalizacji() => throw new NotSupportedException();
        public void ProgramujNaglowek(string nazwaUrzadzenia, IEnumerable<string> linieNaglowka, string nazwaStanowiska) => throw new NotSupportedException();
        public bool PrzywrocPoBledzie(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
    }
}
