/*
 * Hosts a PodmiotyPanel in a modal dialog and turns its events into a dialog result. A selection
 * stores the chosen Podmiot and closes with OK, and a close request ends with Cancel, so callers
 * read Podmiot after an OK result.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Forest.Obiekty;

namespace Forest.SOS.Presentation
{
    public class PodmiotyListaForm2 : Form
    {
        private Podmiot m_podmiot;

        private IContainer components;

        private PodmiotyPanel podmiotyPanel1;

        public Podmiot Podmiot
        {
            get { return m_podmiot; }
            set { m_podmiot = value;}
        }

        public PodmiotyListaForm2(PodmiotyPanel.TrybEnum tryb)
        {
            // The panel must exist before InitializeComponent, which sets its layout and
            // subscribes to its events.
            podmiotyPanel1 = new PodmiotyPanel(true, tryb);

            InitializeComponent();
        }        

        private void podmiotyPanel1_WybranoPodmiot(object sender, PodmiotyPanel.PodmiotyPanelEventArgs e)
        {
            m_podmiot = e.Podmiot;

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// This hides rather than overrides Form.ShowDialog, so PokazPanel runs only when the call
        /// goes through a PodmiotyListaForm2 reference.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window parent)
        {
            podmiotyPanel1.PokazPanel();

            return base.ShowDialog(parent);
        }

        private void Button_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so keys pressed anywhere in the form reach here first and are
            // passed on to the panel.
            podmiotyPanel1.BatonNacisniety(e);
        }

        private void podmiotyPanel1_Zamknieto(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private new void InitializeComponent()
        {
            this.SuspendLayout();
            
            // podmiotyPanel1
            // 
            this.podmiotyPanel1.BackColor = System.Drawing.Color.FromArgb(238, 237, 228);
            this.podmiotyPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.podmiotyPanel1.Location = new System.Drawing.Point(0, 0);
            this.podmiotyPanel1.Name = "podmiotyPanel1";
            this.podmiotyPanel1.Size = new System.Drawing.Size(792, 566);
            this.podmiotyPanel1.TabIndex = 3;
            this.podmiotyPanel1.WybranoPodmiot += new System.EventHandler<Forest.SOS.Presentation.PodmiotyPanel.PodmiotyPanelEventArgs>(this.podmiotyPanel1_WybranoPodmiot);
            this.podmiotyPanel1.Zamknieto += new System.EventHandler(this.podmiotyPanel1_Zamknieto);
            // 
            // PodmiotyListaForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(238, 237, 228);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.podmiotyPanel1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "PodmiotyListaForm2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Lista kontrahentów";
            this.KeyDown += new KeyEventHandler(Button_KeyDown);           
            this.ResumeLayout(false);
        }        
    }
}
