using System;
using Forest.Obiekty;
using MiviNor;

namespace Forest.Presenter.Base
{
    public partial class Presenter
    {
        /// <summary>
        /// Modalnie, na cały ekran (jak okna ilości i ceny, których wynik jest czytany zaraz potem).
        /// </summary>
        private void F_wyswietlDialog(ForestDialog dialog)
        {
            F_wyswietlDialog(dialog, true, null, true);
        }

        /// <summary>
        /// Modalnie (klawiatury ekranowe: Rezultat jest czytany zaraz potem).
        /// </summary>
        private void F_wyswietlDialog(ForestDialog dialog, bool pelnyEkran)
        {
            F_wyswietlDialog(dialog, pelnyEkran, null, true);
        }

        /// <summary>
        /// Modalnie, ze stanem działania (zwrot i faktura detaliczna: po zamknięciu okna dokument jest kończony).
        /// </summary>
        private void F_wyswietlDialog(ForestDialog dialog, StanDzialaniaEnum stanDzialania, bool pelnyEkran)
        {
            F_wyswietlDialog(dialog, stanDzialania, pelnyEkran, null, true);
        }

        /// <summary>
        /// Przekazuje odbiorcom uwagi bieżącego dokumentu (jak przy zmianie uwag dokumentu).
        /// </summary>
        private void F_zmienUwagiPobrane()
        {
            if (Kontekst.KontekstInstance.BiezacyDokument != null)
                KontekstInstance_KontekstZmianaUwagDokumentu(Kontekst.KontekstInstance.BiezacyDokument.Uwagi);
        }
    }
}
