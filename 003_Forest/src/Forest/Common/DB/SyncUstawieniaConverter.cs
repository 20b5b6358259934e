/*
 * Makes SyncUstawienia expandable in a property grid with an empty summary text, and lists its
 * properties in a fixed order.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace Forest.Common.DB
{
    public class SyncUstawieniaConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            return "";
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(SyncUstawienia), attributes);
            // Sort puts the named properties first in this order: address and port, then the
            // switch followed by the account fields it shows or hides.
            return pdc.Sort(new string[] { "Adres", "Port", "Zaawansowane", "Uzytkownik", "Domena", "Haslo", "AreCorrect" });
        }

    }
}
