/*
 * A property-grid editor that swaps inline text editing for a modal login dialog on a
 * SyncUstawienia object. EditValue gets the Windows Forms editor service and fills the dialog with
 * the edited object's user and domain. On OK it writes user, domain and password back to that
 * object and returns only the login as the property's new value.
 */
namespace Forest.SOS.Presentation
{
    using System;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;
    using System.Windows.Forms;
    using Forest.Common;
    using MiviNor;
    using Forest.Common.DB;


    public class AutentykacjaEditor : UITypeEditor
    {

        public AutentykacjaEditor()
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
                global::SOS.Forms.LogowanieWindowsDialog dialogLogowania = new global::SOS.Forms.LogowanieWindowsDialog();
                // context.Instance is cast directly, so the editor works only on properties whose
                // owner is a SyncUstawienia; any other owner makes this cast throw.
                SyncUstawienia us = (SyncUstawienia)context.Instance;
                dialogLogowania.Login = us.Uzytkownik;
                dialogLogowania.Domena = us.Domena;
                if (svc.ShowDialog(dialogLogowania) == DialogResult.OK)
                {
                    us.Uzytkownik = dialogLogowania.Login;
                    us.Domena = dialogLogowania.Domena;
                    us.Haslo = dialogLogowania.Haslo;              
                    return dialogLogowania.Login;
                }
                else
                    return value;
            }
            else
                return value;
        }
    }
}
