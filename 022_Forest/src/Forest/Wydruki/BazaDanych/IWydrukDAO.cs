/*
 * Declares the store for WydrukInformacje records: listing all or by station id, insert-or-update,
 * deletion, and fetching the one record bound to a TypWydruku and StanowiskoUstawienia pair.
 */
using System.Collections.Generic;

using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych
{
   public interface IWydrukDAO
    {
       IList<WydrukInformacje> ZwrocListeWydrukow();

       IList<WydrukInformacje> ZwrocListeWydrukowStanowiska(int idStanowiska);

       void DodajLubZmienWydruk(WydrukInformacje wydruk);

       void UsunWydruk(WydrukInformacje wydruk);

       IWydrukInformacje ZwrocWydruk(TypWydruku typWydruku, StanowiskoUstawienia stanowisko);
    }
}
