/*
 * Lists the text template kinds numbered 0 to 5, each with a Polish display text, followed by
 * aliases and three further kinds that have no display text.
 */
using System.ComponentModel;
using Forest.Obiekty.Narzedzia;

namespace Forest.Obiekty
{
    [TypeConverter(typeof(EnumConverter<TypWzorcaTekstowegoEnum>))]
    public enum TypWzorcaTekstowegoEnum
    {
        [EnumName("Faktura")]
        Faktura = 0,
        [EnumName("Paragon")]
        Paragon = 1,
        [EnumName("Paragon imienny")]
        ParagonImienny = 2,
        [EnumName("Zwrot")]
        Zwrot = 3,
        [EnumName("Faktura detaliczna")]
        FSD = 4,
        [EnumName("Faktura uproszczona")]
        FSU = 5,
        // Kinds that the code names besides the ones above.
        DokumentSprzedazyFaktura = Faktura,
        DokumentSprzedazyParagon = Paragon,
        FakturaUproszczona = FSU,
        /// <summary>
        /// No member has 6, 7 or 8, so NonPragonzn, ParagonWRDA and Pragonzn take 9, 10 and 11.
        /// </summary>
        NonPragonzn = 9,
        ParagonWRDA = 10,
        Pragonzn = 11,
    }
}
