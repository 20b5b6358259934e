using System;
using System.ComponentModel;
using System.Globalization;
using Forest.Obiekty.Narzedzia;

namespace Forest.Obiekty
{
    /// <summary>
    /// A user's limit in percent: shown with the percent sign, typed with or without it; only
    /// 0 to 100 is taken.
    /// </summary>
    public class RabatUzytkownikaConverter : DecimalConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is decimal)
                return ((decimal)value).ToString("0.##", culture) + " %";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string tekst = value as string;
            if (tekst != null)
            {
                decimal procent = decimal.Parse(tekst.Replace("%", "").Trim(), NumberStyles.Number, culture);
                if (procent < 0 || procent > 100)
                    throw new ArgumentException("Wartość musi mieścić się w przedziale od 0 do 100.");
                return procent;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// The user's role and rights: collapsed it shows the role's name, expanded the rights.
    /// </summary>
    public class UprawnieniaConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? string.Empty : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// The default empty document type, shown by its display name.
    /// </summary>
    public class TypDokumentuPustyConverter : EnumConverter<TypDokumentuPustyEnum>
    {
    }

    /// <summary>
    /// A secret (password, PIN): never shown; a set one shows as asterisks, an unset one as empty.
    /// </summary>
    public class HasloExpandableConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return string.IsNullOrEmpty(value as string) ? string.Empty : "********";
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// A PIN: only digits are taken, and it is shown masked.
    /// </summary>
    public class PINConverter : HasloExpandableConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string tekst = value as string;
            if (tekst != null)
            {
                foreach (char c in tekst)
                    if (!char.IsDigit(c))
                        throw new ArgumentException("PIN może zawierać tylko cyfry.");
                return tekst;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
