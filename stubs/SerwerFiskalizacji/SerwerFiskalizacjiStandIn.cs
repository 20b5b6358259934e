// Stands in for the fiscal printer service (a device host reached over .NET remoting at the
// address that DrukarkaFiskalnaUstawienia.AdresSerwisu names). It serves the printers named when
// it is published: connecting, opening the drawer, printing a whole document (FiskalizujOffline)
// and the daily report, each done at once; it counts the drawer openings, the printed documents
// and the reports. Printing line by line and the service's maintenance calls are not served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Forest.Fiskalizacja.Wspolne;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Stubs.SerwerFiskalizacji
{
    public class SerwerFiskalizacjiStandIn : MarshalByRefObject, ISerwerFiskalizacji
    {
        private readonly Dictionary<string, int> m_otwarciaSzuflady = new Dictionary<string, int>();
        private readonly Dictionary<string, List<int>> m_wydrukowane = new Dictionary<string, List<int>>();
        private readonly Dictionary<string, int> m_raportyDobowe = new Dictionary<string, int>();
        private readonly Dictionary<int, StanFiskalizacjiClass.StanFiskalizacjiEnum> m_zadania = new Dictionary<int, StanFiskalizacjiClass.StanFiskalizacjiEnum>();
        private int m_ostatniToken, m_ostatnieZadanie;

        /// <summary>Publishes a service for the named printers on 127.0.0.1 at the address's port.</summary>
        public static SerwerFiskalizacjiStandIn Opublikuj(AdresSerwisuFiskalizacji adres, params string[] urzadzenia)
        {
            int port = adres.Port ?? 3542;
            if (ChannelServices.GetChannel("SerwerFiskalizacji" + port) == null)
                ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "name", "SerwerFiskalizacji" + port }, { "port", port }, { "bindTo", "127.0.0.1" } }, null, null), false);
            var serwer = new SerwerFiskalizacjiStandIn();
            foreach (var u in urzadzenia)
            {
                serwer.m_otwarciaSzuflady[u] = serwer.m_raportyDobowe[u] = 0;
                serwer.m_wydrukowane[u] = new List<int>();
            }
            RemotingServices.Marshal(serwer, adres.AdresSerweraFiskalizacji.Substring(adres.AdresSerweraFiskalizacji.LastIndexOf('/') + 1));
            return serwer;
        }

        public override object InitializeLifetimeService() => null;

        public int OtwarciaSzuflady(string nazwaUrzadzenia) => m_otwarciaSzuflady[nazwaUrzadzenia];
        /// <summary>The documents printed on the printer, by the document id the till sent.</summary>
        public IList<int> Wydrukowane(string nazwaUrzadzenia) => m_wydrukowane[nazwaUrzadzenia];
        public int RaportyDobowe(string nazwaUrzadzenia) => m_raportyDobowe[nazwaUrzadzenia];

        public bool TestujUrzadzenie(string nazwaUrzadzenia) => m_otwarciaSzuflady.ContainsKey(nazwaUrzadzenia);
        public string ZwrocNazweProtokolu(string nazwaUrzadzenia) => GetType().Name;
        public int ZarezerwujUrzadzenie(string nazwaUrzadzenia, string nazwaStanowiska) => TestujUrzadzenie(nazwaUrzadzenia) ? ++m_ostatniToken : -1;
        public void ZwolnijUrzadzenie(int tokenRezerwacji) { }
        public StanFiskalizacjiClass SprawdzStanZadania(int idZadania)
        {
            StanFiskalizacjiClass.StanFiskalizacjiEnum stan;
            return new StanFiskalizacjiClass(m_zadania.TryGetValue(idZadania, out stan) ? stan : StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);
        }

        /// <summary>A task of the printer, done at once.</summary>
        private int Wykonane(string nazwaUrzadzenia)
        {
            if (!TestujUrzadzenie(nazwaUrzadzenia)) throw new ArgumentException("Nieznane urządzenie: " + nazwaUrzadzenia);
            m_zadania[++m_ostatnieZadanie] = StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany;
            return m_ostatnieZadanie;
        }

        public void OtworzSzuflade(string nazwaUrzadzenia)
        {
            if (!TestujUrzadzenie(nazwaUrzadzenia)) throw new ArgumentException("Nieznane urządzenie: " + nazwaUrzadzenia);
            m_otwarciaSzuflady[nazwaUrzadzenia]++;
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, -1);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, 0m);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota) => FiskalizujOffline(listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, wplaconaKwota, null);
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota, DokumentFiskalny dokument)
        {
            int zadanie = Wykonane(nazwaUrzadzenia);
            m_wydrukowane[nazwaUrzadzenia].Add(idParagonu);
            return zadanie;
        }
        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu) => throw new NotSupportedException();
        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu, DokumentFiskalny dodatkoweLinie) => throw new NotSupportedException();
        public void FiskalizujPozycje(IElementDokumentFiskalny pozycja, int idZadania) => throw new NotSupportedException();
        public void StornoPozycji(IElementDokumentFiskalny pozycjaDokumentuFiskalnego, int idZadaniaOnline) => throw new NotSupportedException();
        public void AnulujFiskalizacje(int idZadania) => throw new NotSupportedException();
        public void ZakonczFiskalizacje(int idZadania) => throw new NotSupportedException();
        public void ZakonczFiskalizacje(int idZadania, int idParagonu) => throw new NotSupportedException();
        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota) => throw new NotSupportedException();
        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota, NumerIdentNabywcyFiskalizacja nrIdNabywcy) => throw new NotSupportedException();
        public int PrzejmijRezerwacje(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public int WykonajRaportDobowy(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            int zadanie = Wykonane(nazwaUrzadzenia);
            m_raportyDobowe[nazwaUrzadzenia]++;
            return zadanie;
        }
        public IList<ZadanieFiskalizacjiInfo> PobierzInformacjeOZadaniachFiskalizacji() => throw new NotSupportedException();
        public void ProgramujNaglowek(string nazwaUrzadzenia, IEnumerable<string> linieNaglowka, string nazwaStanowiska) => throw new NotSupportedException();
        public bool PrzywrocPoBledzie(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public WynikPrzywracaniaPoBledzie PrzywrocPoBledzieEnum(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        /// <summary>The service answers while it runs (an unreachable one fails the remoting call).</summary>
        public bool TestujSerwer() => true;
        public void WyczyscKolejkeUrzadzenia(string nazwaUrzadzenia) => throw new NotSupportedException();
        public void WznowPetleUrzadzen() => throw new NotSupportedException();
        public bool TokenRezerwacjiUzywany(int tokenRezerwacji) => throw new NotSupportedException();
        public bool ZadanieUzywane(int idZadania) => throw new NotSupportedException();
    }
}
