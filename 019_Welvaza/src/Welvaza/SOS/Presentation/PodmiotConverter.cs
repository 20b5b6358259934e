/*
 * Lets a property grid show and pick a Podmiot value. PodmiotConverter displays a Podmiot as its
 * Nazwa and Symbol joined by a space. PodmiotEditor opens PodmiotyListaForm2 as a modal dialog and
 * chooses the panel mode from the property's display name. For two named properties it rejects a
 * picked entity that lacks the matching centre flag. The old value comes back unchanged if the
 * dialog is cancelled, no editor service is available or a check fails.
 */
using System;
using System.Windows.Forms.Design;
using Forest.Obiekty;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
    
namespace Forest.SOS.Presentation
{
    public class PodmiotConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Podmiot))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only Podmiot-to-string is handled here, so Nazwa "Abc" and Symbol "X1" display as
            // "Abc X1"; anything else falls to the base converter.
            if (destinationType == typeof(string) && value is Podmiot)
            {   
               Podmiot p=(Podmiot)value;
               return String.Format("{0} {1}", p.Nazwa, p.Symbol);
            }
                
            
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
    public class PodmiotEditor : UITypeEditor
    {

        public PodmiotEditor()
            : base()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context)
        {
                // Modal makes the grid offer an ellipsis button that calls EditValue.
                return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value)
        {

            // Without the editor service there is no host to run the dialog in, so the value is
            // returned as is.
            IWindowsFormsEditorService wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (wfes != null)
            {
                
               // A display name containing "rata" (case-sensitive) opens the list in the BON
               // instalment mode, and any other name uses the card mode.
               PodmiotyListaForm2  e = new PodmiotyListaForm2(context.PropertyDescriptor.DisplayName.Contains("rata") ? PodmiotyPanel.TrybEnum.WyboryPodmiotRatalnychBON : PodmiotyPanel.TrybEnum.WyboryPodmiotRatalnychKarta);              

               // This calls the form's own ShowDialog, which readies the panel before the dialog
               // opens.
               if (e.ShowDialog(null) == DialogResult.OK)
                {
                    // For these two property names the picked entity must carry CentrumRaty or
                    // CentrumKarta, or a message is shown and the previous value is kept; other
                    // properties accept any pick.
                    if (context.PropertyDescriptor.Name.Equals("CentrumRatalneBON"))
                    {
                        if (!e.Podmiot.CentrumRaty)
                        {
                            MessageBox.Show("Wybrany kontrahent musi być centrum obsługi sprzedaży ratalnej.");
                            return value;
                        }
                        return e.Podmiot;
                    }
                    else if (context.PropertyDescriptor.Name.Equals("CentrumAutoryzacjiKarta"))
                    {
                        if (!e.Podmiot.CentrumKarta)
                        {
                            MessageBox.Show("Wybrany kontrahent musi być centrum autoryzacji kart płatniczych.");
                            return value;
                        }
                        return e.Podmiot;
                    }
                    return e.Podmiot;
                    
                }
                return value;
            }

            return value;
        }
    }
}
