/*
 * Makes CzytnikRSUstawienia expandable in a property grid and lists its properties in a fixed
 * order. The properties are read from the type rather than from the edited instance and are
 * filtered by the attributes the grid passes.
 */
using System;
using System.ComponentModel;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    public class CzytnikRSUstawieniaConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
    Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(
            typeof(CzytnikRSUstawienia), attributes);
            return pdc.Sort(new string[] { "Id", "Nazwa", "Opis","Domyslny","PoczatekDanych",
            "KoniecDanych","Port","Parzystosc","PredkoscTransmisji","IloscBitowDanych","IloscBitowStopu" });
        }
    }
}
