/*
 * Draws a single-line text field from a label that shows the text, or a mask of it, and a narrow
 * panel that a timer blinks as a caret. Text changes go through the Text setter, which caps the
 * length, strips line breaks, moves the caret index to the end and raises ZmianaTekstu. The insert
 * and delete methods rebuild the string around the caret index and then restore that index. Stan,
 * Zaznaczony, KaretkaWlaczona and Text all end in F_zmianaTekstu, which copies the text to the
 * label and places the caret panel by measured text width and alignment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace MiviNor
{
    [DefaultEvent("Click")]
    public class ForestTextBox : ForestUserControl
    {
        /// <summary>
        /// Brak turns both caret and highlight off, Karetka starts the blinking caret, and
        /// Zaznaczenie highlights the whole label; the Stan setter applies these.
        /// </summary>
        public enum StanEnum
        {
            Brak,
            Karetka,
            Zaznaczenie
        }

        public delegate void ZmianaTekstuDelegat(string tekst);

        /// <summary>
        /// Values of zero or below, including the default -1, mean no length limit in the Text
        /// setter.
        /// </summary>
        private int m_maksymalnieZnakow = -1;
        private ForestLabel.WyrownanieTekstuEnum m_WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
        private char m_znakMaski = '*';
        private bool m_maskujTekst = false;
        private string m_text = string.Empty;
        private bool m_autoSize = false;
        private StanEnum m_stan = StanEnum.Brak;
        private Color m_kolorZaznaczenia = Color.Gainsboro;
        private Color m_karetkaKolor = Color.Black;
        private bool m_zaznaczona;
        private bool m_rysujKaretke;
        private bool m_karetkaWlaczona;
        /// <summary>
        /// Insertion index into m_text, from 0 to the text length; the Text setter resets it to the
        /// end.
        /// </summary>
        private int m_caretLetterPos;
        /// <summary>
        /// Text length recorded at the last Text assignment; the edit methods treat a caret index
        /// equal to it as the caret being at the end.
        /// </summary>
        private int m_poprzedniaDlugosc;
        private Timer m_zegar = new Timer();
        private IContainer components;
        private ForestLabel c_etykieta;
        private ForestPanel c_karetka;
        /// <summary>
        /// Pixels subtracted from the text end when placing the caret panel.
        /// </summary>
        private int m_marginesKaretki = 6;

        public StanEnum Stan
        {
            get
            {
                return m_stan;
            }
            set
            {
                // Each branch clears one flag before setting the other, so the refresh run by the
                // second setter already sees the final pair of flags.
                m_stan = value;
                switch (m_stan)
                {
                    case StanEnum.Brak:
                        KaretkaWlaczona = false;
                        Zaznaczony = false;
                        break;

                    case StanEnum.Karetka:
                        Zaznaczony = false;
                        KaretkaWlaczona = true;
                        break;

                    case StanEnum.Zaznaczenie:
                        KaretkaWlaczona = false;
                        Zaznaczony = true;
                        break;
                }

                // Not forced, so the refresh is skipped only when both the label and the text are
                // empty.
                F_zmianaTekstu(false);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The label mirrors the control's enabled state so it can draw itself accordingly.
            c_etykieta.Enabled = this.Enabled;
        }

        public int MaksymalnieZnakow
        {
            get
            {
                return m_maksymalnieZnakow;
            }
            set
            {
                m_maksymalnieZnakow = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // The limit is checked on the raw value, before line breaks are removed; with a
                // limit of 5, "abcdef" beeps and leaves the text and caret untouched.
                if (m_maksymalnieZnakow > 0 && value != null && value.Length > m_maksymalnieZnakow)
                {
                    System.Media.SystemSounds.Beep.Play();
                    return;
                }

                // Assigning text ends a whole-text selection and returns to caret mode.
                if (m_stan == StanEnum.Zaznaczenie)
                {
                    Stan = StanEnum.Karetka;
                }

                // Carriage returns and line feeds are dropped, so "a\r\nb" is stored as "ab".
                if (value != null)
                {
                    value = value.Replace("\r", string.Empty);
                    value = value.Replace("\n", string.Empty);
                }

                m_text = value;

                // The caret index moves to the end of the new text, so edit methods that work
                // mid-string must restore it afterwards.
                if (value == null || value == string.Empty)
                {
                    m_caretLetterPos = 0;
                }
                else
                {
                    m_caretLetterPos = value.Length;
                }
                m_poprzedniaDlugosc = value == null ? 0 : value.Length;

                m_text = value;

                F_zmianaTekstu(false);
                // Raised after every accepted assignment, even when the text did not change.
                if (ZmianaTekstu != null)
                {
                    ZmianaTekstu.Invoke(m_text);
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // On show, the caret panel starts hidden and the timer's next tick makes it visible;
            // on hide, the timer stops so it does not tick unseen.
            if (this.Visible)
            {
                if (m_karetkaWlaczona)
                {
                    m_zegar.Enabled = true;
                    c_karetka.Visible = false;
                }
                return;
            }
            else if (m_karetkaWlaczona)
            {
                m_zegar.Enabled = false;
                return;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // A click highlights the text and stops the caret by setting the flags directly, so
            // Stan keeps its previous value.
            if (!m_zaznaczona)
            {
                Zaznaczony = true;
            }
            if (m_karetkaWlaczona)
            {
                KaretkaWlaczona = false;
            }
            base.OnClick(e);
        }

        public ForestLabel.WyrownanieTekstuEnum WyrownanieTekstu
        {
            get
            {
                return m_WyrownanieTekstu;
            }
            set
            {
                m_WyrownanieTekstu = value;

                c_etykieta.WyrownanieTekstu = m_WyrownanieTekstu;

                // The control repaints without invalidating its children.
                Invalidate(false);
            }
        }

        public char ZnakMaski
        {
            get
            {
                return m_znakMaski;
            }
            set
            {
                // Neither this setter nor MaskujTekst refreshes the label; the new mask shows on
                // the next F_zmianaTekstu.
                m_znakMaski = value;
            }
        }

        public bool MaskujTekst
        {
            get
            {
                return m_maskujTekst;
            }
            set
            {
                m_maskujTekst = value;
            }
        }

        /// <summary>
        /// Returns one mask character per text character, so "abc" with '*' gives "***"; it is
        /// called only after F_zmianaTekstu has checked m_text for null.
        /// </summary>
        private string F_zamaskuj()
        {
            string v = string.Empty;

            for (int i = 0; i < m_text.Length; i++)
            {
                v += m_znakMaski.ToString();
            }

            return v;
        }

        /// <summary>
        /// Copies the text or its mask to the label, then positions the label and caret panel for
        /// the current alignment; wymus forces the update even when both texts are empty.
        /// </summary>
        private void F_zmianaTekstu(bool wymus)
        {
            // Returns early while the child controls are not yet created, and when the text is
            // null.
            if (c_etykieta == null || c_karetka == null || m_text == null)
            {
                return;
            }

            if (c_etykieta.Text != m_text || c_etykieta.Text != string.Empty || wymus)
            {
                if (m_maskujTekst)
                {
                    c_etykieta.Text = F_zamaskuj();
                }
                else
                {
                    c_etykieta.Text = m_text;
                }

                if (m_WyrownanieTekstu == ForestLabel.WyrownanieTekstuEnum.Lewo)
                {
                    int szerokoscEtykety = c_etykieta.F_zwrocSzerokoscTekstu();

                    // When the text is wider than the control and the caret is active, the label
                    // shifts left so its end stays visible: with width 305 and text width 400, the
                    // label sits at x = -95 and the caret at 299.
                    if (szerokoscEtykety > this.Width && !m_zaznaczona && m_karetkaWlaczona)
                    {
                        int roznica = szerokoscEtykety - this.Width;

                        c_etykieta.Location = new Point(-roznica, 0);
                        c_etykieta.Width = this.Width + roznica;
                        c_karetka.Location = new Point(this.Width - m_marginesKaretki, 0);
                    }
                    else
                    {
                        // Otherwise the caret sits just before the text end, never below x = 2:
                        // text width 50 puts it at 44, and empty text at 2.
                        int szerokoscTekstu = c_etykieta.F_zwrocSzerokoscTekstu() - m_marginesKaretki;
                        if (szerokoscTekstu<2)
                            szerokoscTekstu = 2;

                        c_etykieta.Location = new Point(0, 0);
                        c_etykieta.Width = this.Width;
                        c_karetka.Location = new Point(szerokoscTekstu, 0);
                    }
                }
                else
                if (m_WyrownanieTekstu == ForestLabel.WyrownanieTekstuEnum.Srodek)
                {
                    int szerokoscTekstu = c_etykieta.F_zwrocSzerokoscTekstu();
                    // For centred text of width 101 in a 305-pixel control the caret goes to (204
                    // / 2) + 101 - 6 = 197.
                    c_karetka.Location = new Point(((this.Width - szerokoscTekstu) / 2) + szerokoscTekstu - m_marginesKaretki, 0);
                }
                else
                {
                    // For any other alignment the caret is fixed near the right edge.
                    c_karetka.Location = new Point(this.Width - m_marginesKaretki, 0);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic size].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic size]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSize
        {
            get
            {
                return m_autoSize;
            }
            set
            {
                // Only true changes the size, setting the height to the font's line height; false
                // leaves it as it is.
                m_autoSize = value;
                if (m_autoSize)
                {
                    this.Height = this.Font.Height;
                }
            }
        }

        public Color KolorZaznaczenia
        {
            get
            {
                return m_kolorZaznaczenia;
            }
            set
            {
                m_kolorZaznaczenia = value;
                c_etykieta.KolorZaznaczenia = m_kolorZaznaczenia;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // The label takes the control's font so its measured width matches what is drawn.
            c_etykieta.Font = this.Font;
        }

        public Color KaretkaKolor
        {
            get
            {
                return m_karetkaKolor;
            }
            set
            {
                m_karetkaKolor = value;
                c_karetka.BackColor = m_karetkaKolor;
            }
        }

        /// <summary>
        /// Private highlight flag kept in step with the label; it does not change Stan.
        /// </summary>
        private bool Zaznaczony
        {
            get
            {
                return m_zaznaczona;
            }
            set
            {
                m_zaznaczona = value;

                // The label is updated only when its value differs, which avoids a needless
                // assignment.
                if (c_etykieta.Zaznaczona != m_zaznaczona)
                {
                    c_etykieta.Zaznaczona = m_zaznaczona;
                }

                F_zmianaTekstu(false);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer the caret is turned off so the timer does not blink it on the design
            // surface.
            if (DesignMode)
            {
                KaretkaWlaczona = false;
            }
            base.OnLoad(e);
        }

        private bool KaretkaWlaczona
        {
            get
            {
                return m_karetkaWlaczona;
            }
            set
            {
                m_karetkaWlaczona = value;
                if (m_karetkaWlaczona)
                {
                    if (!m_zegar.Enabled)
                    {
                        // Clearing the flag and calling the tick handler directly makes the caret
                        // appear at once instead of after one blink interval.
                        m_rysujKaretke = false;

                        m_zegar_Tick(null, null);
                        m_zegar.Enabled = true;
                    }
                }
                else
                {
                    // Turning the caret off stops the timer and hides the panel, whatever phase
                    // the blink was in.
                    m_zegar.Enabled = false;
                    c_karetka.Visible = false;
                }

                // Forced so that caret placement is recomputed even when the text is empty.
                F_zmianaTekstu(true);
            }
        }

        private void F_wlaczKaretke()
        {
            // The caret is the system caret width plus one pixel and one font line high; the size
            // is assigned only when it differs.
            Size rozmiar = new Size(SystemInformation.CaretWidth + 1, Font.Height);
            if (c_karetka.Size != rozmiar)
            {
                c_karetka.Size = rozmiar;
            }

            if (!c_karetka.Visible)
            {
                c_karetka.Visible = true;
            }
        }

        private void F_wylaczKaretke()
        {
            if (c_karetka.Visible)
            {
                c_karetka.Visible = false;
            }
        }

        public ForestTextBox()
        {
            InitializeComponent();
            this.TabStop = false;
            c_etykieta.Multiline = false;
            // AutoSize is set false and then true, so the control ends at the font's line height.
            AutoSize = false;
            m_zegar.Tick += new EventHandler(m_zegar_Tick);
            // The blink rate follows the system caret blink time.
            m_zegar.Interval = SystemInformation.CaretBlinkTime;
            this.Controls.Add(c_karetka);
            this.DoubleBuffered = true;
            BackColor = Color.Transparent;
            AutoSize = true;
            // Keeps the caret panel drawn above the label.
            c_karetka.BringToFront();
            // Set through the field, not the Stan property, so construction triggers no flag
            // changes or refresh.
            m_stan = StanEnum.Brak;

        }

        private void m_zegar_Tick(object sender, EventArgs e)
        {
            // Each tick flips the caret between shown and hidden.
            if (m_rysujKaretke)
            {
                m_rysujKaretke = false;
                F_wylaczKaretke();
            }
            else
            {
                m_rysujKaretke = true;
                F_wlaczKaretke();
            }
        }

        /// <summary>
        /// Receives the stored text, after line-break removal, following each accepted Text
        /// assignment.
        /// </summary>
        public event ZmianaTekstuDelegat ZmianaTekstu;

        private bool m_mozliwePoprawianie = false;

        /// <summary>
        /// Gets or sets a value indicating whether [mozliwe poprawianie].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [mozliwe poprawianie]; otherwise, <c>false</c>.
        /// </value>
        public bool MozliwePoprawianie
        {
            get
            {
                return m_mozliwePoprawianie;
            }
            set
            {
                m_mozliwePoprawianie = value;
            }
        }

        public void F_wstawZnak(char p)
        {
            // Mid-string insert: splits at the caret, joins the new character in, then puts the
            // caret after it, since the Text setter moved it to the end; "abc" at index 1 plus 'x'
            // gives "axbc" with index 2.
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int i = m_caretLetterPos;
                string c = Text.Substring(0,m_caretLetterPos);
                string dalszy = Text.Substring(m_caretLetterPos, Text.Length - c.Length);
                Text = c + p.ToString() + dalszy;
                m_caretLetterPos = i + 1;
            }
            else
                Text += p.ToString();
        }

        public void F_usunZnakPrzedKaretka()
        {
            // Mid-string: a one-character text is cleared, index 0 has nothing before it and
            // changes nothing, and otherwise the character before the caret goes: "abcd" at index
            // 2 becomes "acd" with index 1.
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int i = m_caretLetterPos;

                if (m_text.Length == 1)
                {
                    this.Text = string.Empty;
                }
                else
                if (m_caretLetterPos == 0)
                {
                }
                else
                {
                    string c = this.Text.Substring(0, m_caretLetterPos - 1);
                    string dalszy = this.Text.Substring(m_caretLetterPos,
                        this.Text.Length - c.Length - 1);

                    this.Text = c + dalszy;
                    this.m_caretLetterPos = i - 1;
                }
            }
            else
            {
                // Caret at the end removes the last character; empty text stays empty but is still
                // reassigned, so ZmianaTekstu fires.
                string tekstTemp = this.m_text;
                if (tekstTemp.Length > 0)
                {
                    tekstTemp = tekstTemp.Remove(tekstTemp.Length - 1, 1);
                }

                this.Text = tekstTemp;
            }
        }

        public void F_usunZnakZaKaretka()
        {
            // Deletes the character after the caret only when the caret is not at the end; at the
            // end nothing happens.
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int i = m_caretLetterPos;

                if (m_text.Length == 1)
                {
                    this.Text = string.Empty;
                }
                else
                if (m_caretLetterPos == 0)
                {
                    // At index 0 the first character goes and the caret stays at 0.
                    this.Text = Text.Substring(1, this.Text.Length - 1);
                    m_caretLetterPos = i;
                }
                else
                {
                    // "abcd" at index 2 keeps "ab" and "d", giving "abd" with the caret still at
                    // 2.
                    string c = Text.Substring(0, m_caretLetterPos);
                    string dalszy = Text.Substring(m_caretLetterPos + 1,
                        Text.Length - c.Length - 1);
                    Text = c + dalszy;
                    m_caretLetterPos = i;
                }
            }
        }

        public void F_moveCaretBack()
        {
            // The index stays within 0 to the text length, and the same holds in F_moveCaretNext.
            if (m_caretLetterPos > 0)
            { m_caretLetterPos--;}

            // Passing through Brak stops and hides the caret, then Karetka restarts it shown at
            // once, so the caret is visible right after a move.
            Stan = StanEnum.Brak;
            Stan = StanEnum.Karetka;
        }

        public void F_moveCaretNext()
        {
            if (m_caretLetterPos < m_text.Length)
            { m_caretLetterPos++; }

            Stan = StanEnum.Brak;
            Stan = StanEnum.Karetka;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in the components container, so it is stopped, unhooked and
                // disposed here.
                m_zegar.Enabled = false;
                m_zegar.Tick -= new EventHandler(m_zegar_Tick);
                m_zegar.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            c_karetka = new ForestPanel();
            c_etykieta = new ForestLabel();
            SuspendLayout();
            // 
            // c_karetka
            // 
            c_karetka.BackColor = Color.White;
            c_karetka.Cien = 0;
            c_karetka.CienKolor1 = Color.DimGray;
            c_karetka.CienKolor2 = Color.DarkGray;
            c_karetka.Enabled = false;
            c_karetka.KatRysowania = 90F;
            c_karetka.Kolor1 = Color.Black;
            c_karetka.Kolor2 = Color.Black;
            c_karetka.KolorRamki = Color.Black;
            c_karetka.Location = new Point(613, 6);
            c_karetka.Margin = new Padding(0);
            c_karetka.Name = "c_karetka";
            c_karetka.Podswietlony = false;
            c_karetka.PodswietlonyKolor1 = Color.Orange;
            c_karetka.PodswietlonyKolor2 = Color.Orange;
            c_karetka.PodswietlonyKolorRamki = Color.White;
            c_karetka.RamkaGrubosc = 0;
            c_karetka.RamkaZaokraglenie = 0;
            c_karetka.Size = new Size(81, 130);
            c_karetka.TabIndex = 1;
            c_karetka.Visible = false;
            // 
            // c_etykieta
            // 
            c_etykieta.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            c_etykieta.AutoSize = true;
            c_etykieta.BackColor = Color.Transparent;
            c_etykieta.Enabled = false;
            c_etykieta.Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            c_etykieta.KolorZaznaczenia = Color.Blue;
            c_etykieta.Location = new Point(0, 0);
            c_etykieta.Margin = new Padding(0);
            c_etykieta.MaxLinii = 10;
            c_etykieta.Multiline = true;
            c_etykieta.Name = "c_etykieta";
            c_etykieta.Podswietlona = false;
            c_etykieta.Size = new Size(305, 32);
            c_etykieta.TabIndex = 2;
            c_etykieta.TabStop = false;
            c_etykieta.TekstKolor = Color.Black;
            c_etykieta.TekstZaznaczonyKolor = Color.White;
            c_etykieta.Text = "transparentLabel21";
            c_etykieta.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            c_etykieta.Zaznaczona = false;
            // 
            // ForestTextBox
            // 
            AutoScaleDimensions = new SizeF(12F, 25F);
            Controls.Add(c_etykieta);
            Controls.Add(c_karetka);
            Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            Margin = new Padding(0);
            Name = "ForestTextBox";
            PosiadaFocus = true;
            Size = new Size(305, 32);
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }
}
