/*
 * Lists document kinds, with Brak at 0 meaning none, each shown with a Polish display text; the
 * numbers 2 and 5 have no member, and ParagonZwykly shares 1 with Paragon.
 */
using System.ComponentModel;
using Forest.Obiekty.Narzedzia;

namespace Forest.Obiekty
{
    [TypeConverter(typeof(EnumConverter<TypDokumentuPustyEnum>))]
    public enum TypDokumentuPustyEnum
    {
        [EnumName("(brak)")]
        Brak = 0,
        [EnumName("Paragon")]
        Paragon = 1,
        [EnumName("Faktura")]
        Faktura = 3,
        [EnumName("Faktura uproszczona")]
        FakturaUproszczona = 4,
        // Kinds that the code names besides the ones above.
        ParagonZwykly = Paragon,
        RachunekVatWewnetrzny = 6,
    }
}
