/*
 * Declares the store for SzablonWydruku objects: lookup by id or by name, listing all of them or
 * only the ZwrocGraficzneSzablonyWydruku subset, a combined insert-or-update, and deletion.
 */
using System.Collections.Generic;

using Forest.Obiekty;

namespace Forest.Wydruki.BazaDanych
{
    public interface ISzablonWydrukuDAO
    {
        SzablonWydruku ZwrocSzablonWydrukuPoId(int p);

        IList<SzablonWydruku> ZwrocSzablonyWydruku();

        void DodajLubZmienSzablonWydruku(SzablonWydruku szablon);

        void UsunSzablon(SzablonWydruku szablon);

        List<SzablonWydruku> ZwrocGraficzneSzablonyWydruku();

        SzablonWydruku ZwrocSzablonWydrukuPoNazwie(string nazwaSzablonu);
    }
}
