/*
 * Supplies the property list shown when a KonfiguracjaZestawu is expanded in a PropertyGrid. It
 * reads descriptors from the type rather than from the value instance and filters them by the
 * attributes passed in.
 */
using System;
using System.ComponentModel;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
    public class KonfiguracjaZestawuConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection descriptorCollection = TypeDescriptor.GetProperties(typeof(KonfiguracjaZestawu), attributes);
            // Names in the array come first, in the given order, and any remaining descriptors
            // follow in the collection's default sort.
            return descriptorCollection.Sort(new[] { "Nazwa", "Skrot", "Priorytet", "Widoczny", "DomyslnaReszta", "AutoDopelniana", "AutoWypelniana", "WalutaWydawanejReszty", "FormaPlatnosci0", "FormaPlatnosci1", "FormaPlatnosci2", "FormaPlatnosci3", "FormaPlatnosci4", "FormaPlatnosci5", "FormaPlatnosci6", "FormaPlatnosci7" });
        }
    }
}
