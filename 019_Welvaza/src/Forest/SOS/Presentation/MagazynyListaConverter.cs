/*
 * Builds a display string from a Magazyny value by joining the names of its entries whose Synchro
 * flag is set with ", ". Any other conversion goes to the base TypeConverter.
 */
using Forest.Synchronizacja.Wspolne;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Forest.SOS.Presentation
{
    class MagazynyListaConverter:TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Magazyny)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Magazyny)
            {
                string wartosc = "";
                // A null Magazyn collection skips the loop, so the result is an empty string.
                if (((Magazyny) value).Magazyn != null)
                    foreach (var magazyn in ((Magazyny) value).Magazyn.Where(m => m.Synchro))
                    {
                        wartosc += magazyn.Nazwa;
                        // The separator is left out after the last synchronized entry. For
                        // example, entries A and B give "A, B".
                        if (((Magazyny) value).Magazyn.Where(m => m.Synchro).Last() != magazyn)
                            wartosc += ", ";
                    }
                return string.Format(wartosc);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
