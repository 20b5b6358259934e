/*
 * Makes a category expandable in a property grid and lists its properties in a fixed order rather
 * than alphabetically.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Forest.Obiekty
{
    public class KategorieConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {

            // Properties are read from the Kategoria type itself, filtered by the attributes the
            // caller passes.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(Kategoria), attributes);
            // Sort puts the named properties first, in this order.
            return pdc.Sort(new string[] { "Nazwa","Zdjecie", "Typ", "Cechy", "Grupy", "Towary", "ZapytanieSQL", "Dzial", "WidocznaNaPasku", "Id","Parametr","Priorytet","Domyslna"});
        }
    }
}
