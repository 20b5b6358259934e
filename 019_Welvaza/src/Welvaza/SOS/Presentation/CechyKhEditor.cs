/*
 * Property-grid editor for a customer-feature list. It opens CechyKhEditorControl as a modal
 * dialog on the current list. It returns the list the user saved, or the unchanged value when the
 * dialog is cancelled or no editor service is available.
 */
namespace Forest.SOS.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;
    using System.Windows.Forms;
    using Forest.Common;
    using MiviNor;
    using Forest.Obiekty;

    public class CechyKhEditor : UITypeEditor
    {

        public CechyKhEditor()
            : base()
        { 
        }
        
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)
                provider.GetService(typeof(IWindowsFormsEditorService));

            if (svc != null)
            {

                // A null value passes this cast and the dialog treats it as nothing selected. A
                // value of any other type than List<CechaKontrahenta> makes the cast throw.
                CechyKhEditorControl combobox = new CechyKhEditorControl((List<CechaKontrahenta>)value);                                                

                if (svc.ShowDialog(combobox) == DialogResult.OK)
                {
                    return combobox.Cechy;
                }
                else
                    return value;
            }
            else
                return value;
        }
    }
}
