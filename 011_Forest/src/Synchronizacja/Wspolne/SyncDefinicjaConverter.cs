/*
 * Type converter that lets SyncDefinicja expand into sub-properties, listed in the order of the
 * names SyncDefinicja.GetPropNames returns, with any property it does not name appended in the
 * default order.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncDefinicjaConverter
        : System.ComponentModel.ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.PropertyDescriptorCollection
            GetProperties(System.ComponentModel.ITypeDescriptorContext context,
                          object value, System.Attribute[] attributes)
        {
            // Descriptors are taken from the SyncDefinicja type on each request; the value passed
            // in is not used, and GetPropNames is called again every time.
            return System.ComponentModel.TypeDescriptor.GetProperties(
                typeof(SyncDefinicja), attributes).Sort(
                   SyncDefinicja.GetPropNames());
        }
    }
}
