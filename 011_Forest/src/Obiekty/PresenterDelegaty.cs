/*
 * Declares the delegate types behind the 23 events of IPresenterInterface, one type per event.
 * Most pass the document, item, customer, user or value that changed; the delegates for document
 * switching, data init, refresh and id retrieval take no arguments.
 */
namespace Forest.Obiekty
{
    #region Eventy

    public delegate void PresenterZmianaPowiazanegoDokumentuDelegat(Dokument dokument);
    public delegate void PresenterNowyKontrahentDelegat(Podmiot kontrahent);
    public delegate void PresenterZmianaPracownikaDelegat(Uzytkownik pracownik);
    public delegate void PresenterNowyDokumentDelegat(Dokument dokument);
    public delegate void PresenterPrzedPrzelaczeniemDokumentuDelegat();
    public delegate void PresenterPoPrzelaczeniuDokumentuDelegat();
    public delegate void PresenterZmianaKlientaDelegat(Podmiot klient);
    /// <summary>
    /// Bound to the PresenterZmianaWybranejPozycji event, and its argument is a Pozycja.
    /// </summary>
    public delegate void PresenterZmianaWybranegoTowaruDelegat(Pozycja prognozowanaPozycja);
    /// <summary>
    /// Carries the quantity both as a number and as ready-made text, so handlers need not format it
    /// themselves.
    /// </summary>
    public delegate void PresenterZmianaIlosciDelegat(decimal ilosc, string sformatowanaIlosc);
    public delegate void PresenterNowaPozycjaDelegat(Pozycja pozycja);
    public delegate void PresenterUsunietoPozycjeDelegat(Pozycja pozycja);
    public delegate void PresenterZmianaStanuAplikacjiDelegat(StanDzialaniaEnum stan);
    /// <summary>
    /// The argument type is the enum nested inside Dokument.
    /// </summary>
    public delegate void PresenterZmianaTypuDokumentuDelegat(Dokument.TypDokumentuEnum typ);
    public delegate void PresenterZmianaTowaruDelegat(Towar towar);
    public delegate void PresenterZmianaRabatuDokumentuDelegat(decimal? rabat);
    public delegate void PresenterZainicjowanoDaneDelegat();
    public delegate void PresenterOdswiezonoDaneDelegat();
    /// <summary>
    /// Bound to the PresenterZmianaStanuFiskalizacji event.
    /// </summary>
    public delegate void PresenterStanFiskalizacjiDelegat(StanFiskalizacjiKlasa stan);
    public delegate void PresenterZakonczonoDokumentDelegat(Dokument dokument);
    public delegate void PresenterAnulowanoDokumentDelegat(Dokument dokument);
    public delegate void PresenterZalogowanoPracownikaDelegat(Uzytkownik pracownik);
    public delegate void PresenterZmianaOpisuDokumentuDelegat(string opis);
    public delegate void PresenterPobranoIdDokumentuDelegat();

    #endregion
}
