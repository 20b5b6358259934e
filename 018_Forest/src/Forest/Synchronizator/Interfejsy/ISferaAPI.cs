/*
 * Defines the calls a synchronizer makes to the external system's API: session login and close,
 * and contractor creation and update. It also covers a NIP check, issuing sales, warehouse and
 * cash documents, a three-call PW document, and warehouse locking and shop registration. Several
 * calls report back through out parameters rather than return values.
 */
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;

namespace Forest.Synchronizator.Interfejsy
{
    public interface ISferaAPI
    {
        /// <summary>
        /// The warehouse argument is nullable, so callers may pass none.
        /// </summary>
        void Loguj(
            string server,
            string loginSQL,
            string hasloSQL,
            string podmiot,
            string userImie,
            string userNazwisko,
            string userHaslo,
            int userId,
            int autentykacja,
            int? magazyn
            );
        void Zamknij();
        void AktualizujKontrahenta(
            Podmiot kontrahentForest,
            bool uprawnienieKodKarty);
        int DodajKontrahenta(
            Podmiot kontrahent,
            int poziomCeny,
            bool uprawnienieKodKarty);

        bool SprawdzCzyIstniejeNIP(string NIP);

        void WystawDokumentSprzedazy(
            SyncDefinicja definicja,
            Dokument dokument,
            string miejsceWystawienia,
            int magazyn,
            int? kasa,
            out string info);


        void WystawDokMagazynowy(SyncDefinicja definicja, DokumentMagazynowy dokument, string miejsceWystawienia, int magazyn, bool licencjaPLUS, out string info);

        void UsunDokument(int id);

        /// <summary>
        /// DodajPozycjeDoPW and ZamknijPW take no document handle, so their link to the PW opened
        /// here rests on the implementing object keeping that state between the three calls.
        /// </summary>
        string OtworzPW(SyncDefinicja definicja, System.DateTime dataOtwarcia, ref string info, out NumeracjaDokumentu nrDok);

        void DodajPozycjeDoPW(object towarId, object ilosc, object jm);

        void ZamknijPW(SyncDefinicja definicja);

        void ZapiszDokumentKasowy(PobranieKasowe pobranieKasowe, decimal kurs, int idKasy, out int idZewn);

        void ZablokujMagazyn(
            int magazynPos,
            System.Guid idSklepu,
            string nazwaSklepu,
            string adresSklepu);

        void OdblokujMagazyn(int magazynPos);

        void Zarejestruj(System.Guid idSklepu);

        void Wyrejestruj();

    }
}
