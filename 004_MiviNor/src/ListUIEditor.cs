using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MiviNor
{
    /// <summary>
    /// Edytor siatki właściwości dla listy wartości wyliczenia (np. List&lt;DayOfWeek&gt;):
    /// rozwija listę wszystkich wartości do zaznaczenia i zwraca nową listę zaznaczonych, w
    /// kolejności wyliczenia, tak że setter właściwości sprawdza ją jak każde przypisanie.
    /// </summary>
    public class ListUIEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService serwis = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // The element type comes from the declared property type, or from the value itself
            // outside a property grid.
            Type typListy = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : value == null ? null : value.GetType();
            Type typElementu = typListy == null || !typListy.IsGenericType ? null : typListy.GetGenericArguments()[0];
            // Without the editor service, or unless the type is a generic list of an enum, the
            // value is returned unchanged.
            if (serwis == null || typElementu == null || !typElementu.IsEnum)
            {
                return value;
            }

            IList stara = value as IList;
            CheckedListBox c_lista = new CheckedListBox();
            c_lista.CheckOnClick = true;
            c_lista.BorderStyle = BorderStyle.None;
            foreach (object element in Enum.GetValues(typElementu))
            {
                c_lista.Items.Add(element, stara != null && stara.Contains(element));
            }
            c_lista.Height = c_lista.ItemHeight * (c_lista.Items.Count + 1);
            // Blocks until the drop-down closes.
            serwis.DropDownControl(c_lista);

            // A fresh list of the property's own type, so the old list is never changed; items
            // follow Enum.GetValues order.
            IList nowa = (IList)Activator.CreateInstance(typListy);
            foreach (object element in c_lista.CheckedItems)
            {
                nowa.Add(element);
            }
            c_lista.Dispose();
            return nowa;
        }
    }
}
