using System.Drawing;
using System.Windows.Forms;

namespace RaportBledow
{
    /// <summary>
    /// Shown over the report form while the report is being sent; the form closes it when the
    /// sending ends.
    /// </summary>
    public class WysylanieDialog : Form
    {
        public WysylanieDialog()
        {
            Text = "Wysyłanie";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 70);
            Controls.Add(new Label { Text = "Trwa wysyłanie, proszę czekać...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
