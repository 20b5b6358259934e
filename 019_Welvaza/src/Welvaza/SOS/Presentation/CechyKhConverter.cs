/*
 * Turns a list of customer features into one display string for the property grid, joining each
 * item's text with "; ". Every other conversion goes to the base TypeConverter.
 */
namespace Forest.SOS.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Text;    
    using System.ComponentModel;
    using Forest.Obiekty;

    public class CechyKhConverter : TypeConverter
    {
        /// <summary>
        /// The list type itself is reported as a supported target. The text conversion in ConvertTo
        /// runs only when the target is string.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(List<CechaKontrahenta>))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) && value is List<CechaKontrahenta>)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CechaKontrahenta cecha in (List<CechaKontrahenta>)value)
                {
                    sb.Append(cecha);
                    sb.Append("; ");
                }
                // Each item leaves a trailing "; ", so the last two characters are cut: items A
                // and B build "A; B; " and return "A; B". An empty list skips the trim and gives
                // an empty string.
                if (sb.Length > 0)
                    sb.Remove(sb.Length - 2, 2);
                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
