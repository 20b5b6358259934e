using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Forest.Obiekty
{
    /// <summary>
    /// The system parameters, expandable in the property grid.
    /// </summary>
    public class ParametrySystemuConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// A printer's name: typed, or picked from the printers installed on this computer.
    /// </summary>
    public class DrukarkaStringConveter : StringConverter
    {
        /// <summary>
        /// The drop-down offers the installed printers but is not exclusive, so a name that is not
        /// installed here can still be typed.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // With no printers installed the list is empty, and only a typed name can be entered.
            string[] drukarki = new string[PrinterSettings.InstalledPrinters.Count];
            PrinterSettings.InstalledPrinters.CopyTo(drukarki, 0);
            return new StandardValuesCollection(drukarki);
        }
    }

    /// <summary>
    /// Edits a print script in a window with a multi-line text box.
    /// </summary>
    public class ScriptEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the edited text only on OK. Cancel or closing the window returns the old value
        /// unchanged. A value that is not a string opens as empty text.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (Form okno = new Form())
            using (TextBox tekst = new TextBox())
            using (Button ok = new Button())
            using (Button anuluj = new Button())
            {
                okno.Text = "Skrypt";
                okno.Width = 640;
                okno.Height = 480;
                okno.StartPosition = FormStartPosition.CenterParent;
                tekst.Multiline = true;
                tekst.ScrollBars = ScrollBars.Both;
                tekst.WordWrap = false;
                tekst.AcceptsReturn = true;
                tekst.AcceptsTab = true;
                tekst.Dock = DockStyle.Fill;
                tekst.Text = value as string ?? string.Empty;
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.Dock = DockStyle.Bottom;
                anuluj.Text = "Anuluj";
                anuluj.DialogResult = DialogResult.Cancel;
                anuluj.Dock = DockStyle.Bottom;
                // The text box is added first, so it is docked last and fills the space left above
                // the two buttons docked at the bottom, with Anuluj at the very bottom.
                okno.Controls.Add(tekst);
                okno.Controls.Add(ok);
                okno.Controls.Add(anuluj);
                // Because AcceptsReturn is set, Enter in the text box adds a new line instead of
                // pressing OK. Esc still cancels.
                okno.AcceptButton = ok;
                okno.CancelButton = anuluj;
                return okno.ShowDialog() == DialogResult.OK ? tekst.Text : value;
            }
        }
    }
}
