/*
 * Type converter for Adres that lets an address show as an expandable node: the collapsed row
 * converts to an empty string, and the sub-properties are listed in a fixed order rather than
 * alphabetically. It reports Adres as a valid conversion target, and every case other than Adres
 * to string is left to the base converter.
 */
using System.ComponentModel;
using System.Globalization;

namespace Forest.Obiekty
{
    public class AdresConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,
                                          System.Type destinationType)
        {
            if (destinationType == typeof(Adres))
            {
                return true;
            }
            else
            {
                return base.CanConvertTo(context, destinationType);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                         CultureInfo culture, object value,
                                         System.Type destinationType)
        {
            // Only an Adres value bound for string gets the empty text; a null value or any other
            // pair falls through to the base conversion.
            if (destinationType == typeof(string) && value is Adres)
            {
                return string.Empty;
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public override PropertyDescriptorCollection GetProperties
                                   (ITypeDescriptorContext context,
                                    object value, System.Attribute[] attributes)
        {
            // Descriptors come from the Adres type, not from the passed instance. Sort with a name
            // array puts the named properties first in the array's order and appends any others in
            // the default order.
            return TypeDescriptor.GetProperties(
               typeof(Adres), attributes).Sort(
                   new[] {"Miejscowosc", "Kod","Ulica","NrDomu",
                          "NrLokalu","Poczta","Skrytka","Gmina",
                          "Powiat","Wojewodztwo","Telefon","Faks",
                          "DomyslnyAdresSklepu","NazwaTypu",
                          "AdresSformatowany","Id"});    
        }
    }
}
