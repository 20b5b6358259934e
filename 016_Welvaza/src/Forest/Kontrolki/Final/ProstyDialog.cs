using System;
using System.Drawing;
using System.Windows.Forms;
using MiviNor;

namespace Forest.Kontrolki.Final
{
    /// <summary>
    /// Wspólny układ okien stanowiska: ramka na środku ekranu z tytułem, treścią i rzędem przycisków,
    /// na tle (ZdjecieDialogu) przygotowanym przez prezentera. Enter wybiera pierwszy przycisk, Esc ostatni.
    /// </summary>
    public class ProstyDialog : ForestDialog
    {
        protected Panel c_ramka;
        protected Label c_tytul;
        protected Label c_komunikat;
        protected FlowLayoutPanel c_przyciski;

        public ProstyDialog()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(95, 126, 144);
            Size = new Size(800, 600);

            c_ramka = new Panel { Size = new Size(560, 300), BackColor = Color.FromArgb(217, 224, 227), BorderStyle = BorderStyle.FixedSingle };
            c_tytul = new Label { Dock = DockStyle.Top, Height = 36, Font = new Font("Tahoma", 12, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0) };
            c_przyciski = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 56, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            c_komunikat = new Label { Dock = DockStyle.Fill, Font = new Font("Tahoma", 10), Padding = new Padding(8) };
            // The Fill label is added first and the docked bars after it. The bars therefore take
            // the top and bottom edges, and the message gets what remains.
            c_ramka.Controls.Add(c_komunikat);
            c_ramka.Controls.Add(c_przyciski);
            c_ramka.Controls.Add(c_tytul);
            Controls.Add(c_ramka);
            // Centred for the initial 800×600 size: (800 − 560) / 2 = 120 and (600 − 300) / 2 =
            // 150. OnResize recentres it afterwards.
            F_wysrodkujRamke();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            F_wysrodkujRamke();
        }

        private void F_wysrodkujRamke()
        {
            // Setting Size in the constructor raises OnResize before c_ramka exists, hence the
            // null check. Math.Max pins the frame to 0 when the window is smaller than it.
            if (c_ramka != null)
                c_ramka.Location = new Point(Math.Max(0, (ClientSize.Width - c_ramka.Width) / 2), Math.Max(0, (ClientSize.Height - c_ramka.Height) / 2));
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (c_zdjecieDialogu != null)
                e.Graphics.DrawImage(c_zdjecieDialogu, ClientRectangle);
        }

        /// <summary>
        /// Dodaje przycisk do rzędu przycisków (od prawej); kolejność dodawania to kolejność dla Enter/Esc.
        /// </summary>
        public void F_przypiszKomunikat(string komunikat)
        {
            c_komunikat.Text = komunikat;
        }

        /// <summary>
        /// The row flows right to left, so the first button added is the rightmost one and
        /// Controls[0]. Enter clicks the first button added and Esc the last.
        /// </summary>
        protected Button F_dodajPrzycisk(string tekst, Action akcja)
        {
            Button przycisk = new Button { Text = tekst, Size = new Size(130, 40), Font = new Font("Tahoma", 10, FontStyle.Bold) };
            przycisk.Click += (s, e) => akcja();
            c_przyciski.Controls.Add(przycisk);
            return przycisk;
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            // Backspace edits the dialog's text as a character would.
            if (e == Keys.Back) { F_obsluzZnakZwykly('\b'); return; }
            // A dialog without buttons ignores Enter and Esc.
            if (c_przyciski.Controls.Count == 0) return;
            if (e == Keys.Enter || e == Keys.Return)
                ((Button)c_przyciski.Controls[0]).PerformClick();
            else if (e == Keys.Escape)
                ((Button)c_przyciski.Controls[c_przyciski.Controls.Count - 1]).PerformClick();
        }
    }
}
