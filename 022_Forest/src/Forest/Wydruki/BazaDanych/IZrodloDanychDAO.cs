/*
 * Declares the store for ZrodloDanych objects: lookup by id or by name, listing, saving new or
 * existing entries, and deletion.
 */
using System.Collections.Generic;

using Forest.Obiekty;

namespace Forest.Wydruki.BazaDanych
{
   public interface IZrodloDanychDAO
    {
       ZrodloDanych ZwrocZrodloDanychPoId(int p);

       IList<ZrodloDanych> ZwrocZrodlaDanych();

       void ZapiszZrodloDanych(ZrodloDanych zrodlo);

       void UsunZrodloDanych(ZrodloDanych zrodlo);

       ZrodloDanych ZwrocZrodloDanychPoNazwie(string nazwaZrodlaDanych);
    }
}
