using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace MiviNor
{
    /// <summary>
    /// Pokazuje listę w siatce właściwości jako jej elementy po przecinku, np. "Monday, Friday".
    /// Zmiana listy idzie przez ListUIEditor.
    /// </summary>
    public class ListTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            IEnumerable lista = value as IEnumerable;
            if (destinationType == typeof(string) && lista != null && !(value is string))
            {
                return string.Join(", ", lista.Cast<object>().Select(element => Convert.ToString(element, culture)));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
