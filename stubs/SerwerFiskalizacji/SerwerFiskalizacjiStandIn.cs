// Stands in for the fiscal printer service (a device host reached over .NET remoting at the
// address that DrukarkaFiskalnaUstawienia.AdresSerwisu names). It serves the printers named when
// it is published, answers the calls of connecting to a printer and of opening its drawer, and
// counts the drawer openings; the fiscal calls the till makes elsewhere are not served.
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
        private int m_ostatniToken;

        /// <summary>Publishes a service for the named printers on 127.0.0.1 at the address's port.</summary>
        public static SerwerFiskalizacjiStandIn Opublikuj(AdresSerwisuFiskalizacji adres, params string[] urzadzenia)
        {
            int port = adres.Port ?? 3542;
            if (ChannelServices.GetChannel("SerwerFiskalizacji" + port) == null)
                ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "name", "SerwerFiskalizacji" + port }, { "port", port }, { "bindTo", "127.0.0.1" } }, null, null), false);
            var serwer = new SerwerFiskalizacjiStandIn();
            foreach (var u in urzadzenia) serwer.m_otwarciaSzuflady[u] = 0;
            RemotingServices.Marshal(serwer, adres.AdresSerweraFiskalizacji.Substring(adres.AdresSerweraFiskalizacji.LastIndexOf('/') + 1));
            return serwer;
        }

        public override object InitializeLifetimeService() => null;

        public int OtwarciaSzuflady(string nazwaUrzadzenia) => m_otwarciaSzuflady[nazwaUrzadzenia];

        public bool TestujUrzadzenie(string nazwaUrzadzenia) => m_otwarciaSzuflady.ContainsKey(nazwaUrzadzenia);
        public string ZwrocNazweProtokolu(string nazwaUrzadzenia) => GetType().Name;
        public int ZarezerwujUrzadzenie(string nazwaUrzadzenia, string nazwaStanowiska) => TestujUrzadzenie(nazwaUrzadzenia) ? ++m_ostatniToken : -1;
        public void ZwolnijUrzadzenie(int tokenRezerwacji) { }
        public StanFiskalizacjiClass SprawdzStanZadania(int idZadania) => new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);

        public void OtworzSzuflade(string nazwaUrzadzenia)
        {
            if (!TestujUrzadzenie(nazwaUrzadzenia)) throw new ArgumentException("Nieznane urządzenie: " + nazwaUrzadzenia);
            m_otwarciaSzuflady[nazwaUrzadzenia]++;
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu) => throw new NotSupportedException();
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota) => throw new NotSupportedException();
        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota, DokumentFiskalny dokument) => throw new NotSupportedException();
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
        public int WykonajRaportDobowy(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public IList<ZadanieFiskalizacjiInfo> PobierzInformacjeOZadaniachFiskalizacji() => throw new NotSupportedException();
        public void ProgramujNaglowek(string nazwaUrzadzenia, IEnumerable<string> linieNaglowka, string nazwaStanowiska) => throw new NotSupportedException();
        public bool PrzywrocPoBledzie(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public WynikPrzywracaniaPoBledzie PrzywrocPoBledzieEnum(string nazwaUrzadzenia, string nazwaStanowiska) => throw new NotSupportedException();
        public bool TestujSerwer() => throw new NotSupportedException();
        public void WyczyscKolejkeUrzadzenia(string nazwaUrzadzenia) => throw new NotSupportedException();
        public void WznowPetleUrzadzen() => throw new NotSupportedException();
        public bool TokenRezerwacjiUzywany(int tokenRezerwacji) => throw new NotSupportedException();
        public bool ZadanieUzywane(int idZadania) => throw new NotSupportedException();
    }
}
