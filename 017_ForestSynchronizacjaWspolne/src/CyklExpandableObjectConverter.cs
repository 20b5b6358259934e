using System;
using System.Globalization;
// Using the System.ComponentModel namespace for 
// attributes, type converter base class, and descriptor classes.
using System.ComponentModel;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Konwerter (używany przez PropertyGrid) ukrywający możliwość zmiany kolejności wyświetlania właściwośći klasy Cykl.
    /// </summary>
    public class CyklExpandableObjectConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Converts the given value to the specified type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context. You can use this object to get additional information about the environment this converter is being invoked from.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Returns an empty string for any destination type, so the collapsed row of the grid
            // shows no text.
            return ("");
        }
        /// <summary>
        /// Returns whether this object supports properties, using the specified context.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <returns>
        /// Always true.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets the grid expand the object into its properties.
            return true;
        }
        /// <summary>
        /// Gets a collection of properties for the type of array specified by the value parameter using the specified context and attributes.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="value">An <see cref="T:System.Object"></see> that specifies the type of array for which to get properties.</param>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"></see> that is used as a filter.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"></see> with the properties that are exposed for this data type, or null if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            // The explicit name list fixes the display order. Properties missing from the list
            // follow in the default order, and the attributes filter still drops properties that
            // are not browsable.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(Cykl), attributes);
            return (pdc.Sort(new string[] { "PoczatekCyklu", "RazDziennie", "Godzina", "GodzinaDo", "Interwal", "DniTygodnia" , "OstatnioCyklData"}));
        }
    }
}
