/*
 * Lists the invalidation states of a document, three of them with Polish display texts, and adds
 * alias names that share the same numbers.
 */
using System.ComponentModel;
using Forest.Obiekty.Narzedzia;

namespace Forest.Obiekty
{
    [TypeConverter(typeof(EnumConverter<StatusUniewaznienia>))]
    public enum StatusUniewaznienia
    {
        [EnumName("Ważny")]
        Wazny = 0,
        [EnumName("Unieważniony w sklepie")]
        UniewaznionySOS = 1,
        [EnumName("Unieważniony w Systemie handlowym")]
        UniewaznionySysHandl = 2,
        /// <summary>Cancelled in part (the currency lines).</summary>
        CzesciowoAnulowanyWalutowo = 3,
        // The same states under the other names that the code uses.
        NieUniewazniony = Wazny,
        nie = Wazny,
        Uniewaznij = UniewaznionySOS,
        DoUniewaznieniaWForest = UniewaznionySOS,
        Uniewazniony = UniewaznionySysHandl,
        UniewaznioneWForest = UniewaznionySysHandl,
    }

    /// <summary>
    /// The numbers here do not line up with StatusUniewaznienia: Uniewazniony is 3 here but 2
    /// there, so casting the filter value 3 gives CzesciowoAnulowanyWalutowo.
    /// </summary>
    public enum StatusUniewaznieniaFiltr
    {
        Wazny = 0,
        UniewaznionySOS = 1,
        UniewaznionySysHandl = 2,
        Uniewazniony = 3,
    }
}
