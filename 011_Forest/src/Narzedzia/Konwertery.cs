using System;
using System.ComponentModel;
using System.Globalization;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Text property shown in the property grid as it is: a null value shows as an empty text and
    /// an empty text given back is stored as null.
    /// </summary>
    public class MyStringConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? string.Empty : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return ((string)value).Length == 0 ? null : value;
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Text in, text out: the property grid edits the value as typed, with no list of values.
    /// </summary>
    public class StringInStringOutConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return value;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? string.Empty : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

namespace Forest.Narzedzia
{
    /// <summary>
    /// Shows an object that carries its own name (a text template, a document category, a device
    /// setting) by that name, i.e. its ToString(); an unset value shows as an empty text.
    /// </summary>
    public class NamedParamConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? string.Empty : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
