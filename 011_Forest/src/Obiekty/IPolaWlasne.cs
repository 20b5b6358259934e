/*
 * Exposes named custom field values together with the table, key column and id that identify their
 * row.
 */
using System;
using System.Collections.Generic;

namespace Obiekty
{
    public interface IPolaWlasne
    {
        SortedDictionary<String, Object> ZwrocPolaWlasne();
        String ZwrocNazweTabeliWdrozeniowej();
        String ZwrocNazweKolumnyIdentyfikujacej();
        int ZwrocIdentyfikator();
    }
}
