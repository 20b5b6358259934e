using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// A workstation's settings, expandable in the property grid.
    /// </summary>
    public class StanowiskoUstawieniaConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// The barcode readers' settings, expandable in the property grid.
    /// </summary>
    public class CzytnikiUstawieniaConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// One barcode reader's settings, expandable in the property grid.
    /// </summary>
    public class CzytnikUstawieniaConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// The fiscal service's address typed as text ("computer", "protocol://computer:port/...") and
    /// shown as text.
    /// </summary>
    public class NazwaSerwisuFiskalizacjiConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string tekst = value as string;
            if (tekst != null)
                return tekst.Trim().Length == 0 ? null : AdresSerwisuFiskalizacji.Parsuj(tekst.Trim());
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? string.Empty : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Edits a list of numbers (the predefined quantities) as a collection.
    /// </summary>
    public class NumericListEditor : CollectionEditor
    {
        public NumericListEditor(Type typ)
            : base(typ)
        {
        }
    }
}
