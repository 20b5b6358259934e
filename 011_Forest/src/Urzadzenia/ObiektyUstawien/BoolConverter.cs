using System;
using System.ComponentModel;
using System.Globalization;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Shows a bool in the property grid as "Tak"/"Nie" and offers the two as a drop-down list.
    /// </summary>
    public class BoolConverter : System.ComponentModel.BooleanConverter
    {
        public const string Tak = "Tak";
        public const string Nie = "Nie";

        /// <summary>
        /// Only bool to string is translated to Tak/Nie. Every other conversion goes to
        /// BooleanConverter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
                return (bool)value ? Tak : Nie;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string tekst = value as string;
            if (tekst != null)
            {
                // The match ignores surrounding spaces and case, so " tak " gives true. Other text
                // such as "True" falls through to BooleanConverter.
                if (string.Equals(tekst.Trim(), Tak, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (string.Equals(tekst.Trim(), Nie, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The list holds bools, not text. The grid shows them through ConvertTo as Tak and Nie.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new bool[] { true, false });
        }
    }
}
