/*
 * Makes UstawieniaInwentaryzatora expandable in a property grid. It reads the properties from the
 * type using the grid's attribute filter and lists the export application and parameters before
 * the import ones.
 */
using System;
using System.ComponentModel;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    public class UstawieniaInwentaryzatoraConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
    Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(
            typeof(UstawieniaInwentaryzatora), attributes);
            return pdc.Sort(new string[] { "EksportAplikacja", "EksportParametr",
            "ImportAplikacja", "ImportParametr"});
        }
    }
}
