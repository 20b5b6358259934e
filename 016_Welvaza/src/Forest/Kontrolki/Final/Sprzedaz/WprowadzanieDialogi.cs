using System;
using System.Globalization;
using Forest.Obiekty;
using Forest.Kontrolki.Final.Inne;

namespace Forest.Kontrolki.Final.Sprzedaz
{
    /// <summary>
    /// Podanie ilości (np. dla towaru ważonego); WprowadzonaIlosc jest null po anulowaniu.
    /// </summary>
    public class IloscDialog : KlawiaturaNumeryczna
    {
        public IloscDialog()
        {
            NazwaWartosci = "Ilość";
            IloscCyfrPoPrzecinku = 3;
            // The mass read from the station's scale (the presenter sets it as the current quantity) fills the field.
            c_przyciski.Controls.SetChildIndex(F_dodajPrzycisk("Waga", () => Kontekst.IPresenter.F_wyslijZadanieOdczytuMasy()), 1);
            Kontekst.KontekstInstance.KontekstZmianaIlosci += ilosc => { if (Visible) BiezacaWartosc = ilosc.ToString(CultureInfo.CurrentCulture); };
        }

        public decimal? WprowadzonaIlosc
        {
            get
            {
                decimal ilosc;
                return Rezultat != null && decimal.TryParse(Rezultat, NumberStyles.Number, CultureInfo.CurrentCulture, out ilosc) ? ilosc : (decimal?)null;
            }
        }
    }

    /// <summary>
    /// Podanie ceny towaru z ceną otwartą; WprowadzonaCena jest null po anulowaniu.
    /// </summary>
    public class CenaDialog : KlawiaturaNumeryczna
    {
        public CenaDialog()
        {
            NazwaWartosci = "Cena";
            IloscCyfrPoPrzecinku = 2;
        }

        public decimal? WprowadzonaCena
        {
            get
            {
                decimal cena;
                return Rezultat != null && decimal.TryParse(Rezultat, NumberStyles.Number, CultureInfo.CurrentCulture, out cena) ? cena : (decimal?)null;
            }
        }
    }

    /// <summary>
    /// Rabat końcowy dokumentu: kwota, do której ma zostać obniżona wartość dokumentu.
    /// </summary>
    public class RabatKoncowyDokumentu : KlawiaturaNumeryczna
    {
        public RabatKoncowyDokumentu()
        {
            NazwaWartosci = "Kwota końcowa dokumentu";
            IloscCyfrPoPrzecinku = 2;
        }

        protected override void F_zatwierdz()
        {
            base.F_zatwierdz();
            decimal kwota;
            if (Rezultat != null && decimal.TryParse(Rezultat, NumberStyles.Number, CultureInfo.CurrentCulture, out kwota))
                Kontekst.IPresenter.F_wprowadzRabat(null, kwota);
        }
    }
}
