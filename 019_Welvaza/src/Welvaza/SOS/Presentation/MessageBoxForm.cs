/*
 * Modal progress box that runs a delegate on a background thread while an animated arrow spins.
 * When the work ends it shows a result message or an error, or closes itself. The worker must wait
 * until the window handle exists before it can marshal UI changes back with Invoke. For that
 * reason HandleCreated sets a flag that the worker polls.
 */
namespace Forest.SOS.Presentation
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Threading;
    using global::Synchronizator.Kontroler;
    using System.Drawing.Drawing2D;

    public partial class MessageBoxForm : Form
    {
        public MessageBoxForm()
        {
            this.InitializeComponent();
            this.HandleCreated += new EventHandler(this.MessageBoxForm_HandleCreated);
        }

        private void MessageBoxForm_HandleCreated(object sender, EventArgs e)
        {
            this.jestHandle = true;
        }

        /// <summary>
        /// Set once by HandleCreated. The worker thread polls it every 100 ms before each Invoke,
        /// because Invoke needs a created handle.
        /// </summary>
        private bool jestHandle = false;

        /// <summary>
        /// metoda can start before ShowDialog has created the window. base.ShowDialog blocks the
        /// calling thread until some handler sets DialogResult.
        /// </summary>
        public DialogResult ShowDialog(String opis, String opisWynik, MethodInvoker metoda)
        {
            label1.Text = opis;
            buba.Visible = true;
            buba.Animuj = true;
            Thread t = new Thread(delegate()
            {
                try
                {                   
                    metoda();
                    // oczekuje na to aż uchwyt zostanie stworzony
                    while (!jestHandle)
                        Thread.Sleep(100);

                    // A null opisWynik closes the box with OK as soon as the work ends. Otherwise
                    // the text is replaced with the result and the Close button waits for the
                    // user.
                    if (opisWynik == null)
                       this.Invoke((MethodInvoker)delegate{
                            buba.Animuj = false;
                            buba.Visible = false;
                            this.DialogResult = DialogResult.OK;
                        });       
                    else
                        this.Invoke((MethodInvoker)delegate
                        {
                            buba.Animuj = false;
                            buba.Visible = false;
                            pictureBox1.Visible = true;                            
                            pictureBox1.Image = global::Synchronizator.Kontroler.Properties.Resources.dialog_informacja2;
                            label1.Text = opisWynik;
                            button1.Visible = true;
                        });                    
                }
                catch (Exception ex)
                {                                                                
                    while (!jestHandle)
                        Thread.Sleep(100);
                    this.Invoke((MethodInvoker)delegate
                    {
                        buba.Animuj = false;
                        buba.Visible = false;
                        // The inner exception's message is appended when present, so a wrapped
                        // error still shows its cause.
                        if (ex.InnerException != null)
                            label1.Text = ex.Message + " " + ex.InnerException.Message;
                        else
                            label1.Text = ex.Message;
                        
                        button1.Visible = true;
                        pictureBox1.Visible = true;                        
                        pictureBox1.Image = global::Synchronizator.Kontroler.Properties.Resources.dialog_blad2;
                    });
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            return base.ShowDialog();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyPreview is on, so Enter or Escape reach the form even when a child control has
            // focus, and either key closes it with OK.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                this.DialogResult = DialogResult.OK;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;            
        }
    }
}
