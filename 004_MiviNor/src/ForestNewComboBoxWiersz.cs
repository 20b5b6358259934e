/*
 * A single selectable row for the combo box, made of a gradient panel holding an optional image
 * and a text label. Property setters push their values straight into the child controls, so the
 * row's look follows from whichever property was set last. Set Zdjecie before Tekst, because Tekst
 * places the label using the image as it is at that moment. Podswietlony switches the panel
 * between the highlight colours and plain white. A mouse press on the panel raises
 * ZaznaczonoElement with the row itself, and Wartosc and Index only carry caller data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Wiersz którego używa kontrolka Forest ComboBox
    /// </summary>
    public partial class ForestNewComboBoxWiersz : ForestUserControl
    {
        private int m_index = 0;
        private string m_tekst;
        private bool m_podswietlony;
        private object m_wartosc;
        private Image m_zdjecie;
        private Color m_kolorFont = System.Drawing.Color.Black;
        private Color m_kolorTla1 = System.Drawing.Color.White;
        private Color m_kolorTla2 = System.Drawing.Color.White;
        /// <summary>
        /// Not applied to the panel until KolorRamki is set, so until then the panel keeps the
        /// border colour given in InitializeComponent.
        /// </summary>
        private Color? m_kolorRamki = System.Drawing.Color.Black;
        /// <summary>
        /// Read only when Podswietlony is set to true; changing these while the row is highlighted
        /// shows nothing until Podswietlony is set again.
        /// </summary>
        private Color m_podswietlonyKolor1 = System.Drawing.Color.Gray;
        private Color m_podswietlonyKolor2 = System.Drawing.Color.Gray;

        /// <summary>
        /// Obsługuje zdarzenie Kliknięcia w element
        /// </summary>
        public event ZaznaczonoElementDelegat ZaznaczonoElement;

        /// <summary>
        /// Index wiersza
        /// </summary>
        public int Index { get => m_index; set => m_index = value; }

        /// <summary>
        /// Inicjalizuje nową instancje wiersza
        /// </summary>
        public ForestNewComboBoxWiersz()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Odpowiada za podwójne buforowanie bez migotania
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {

                CreateParams cp = base.CreateParams;
                // The extended style flag is added only at run time, so the designer keeps its
                // default painting.
                if (!DesignMode) cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// Aktualizuje czcionke kontrolek w przypadku gdy użytkownik zmieni czcionke dla tej kontrolki
        /// </summary>
        /// <param name="e"></param>
        protected override void  OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The label is stretched to the row's height and moved to the top, keeping the X
            // offset that Tekst gave it next to an image.
            c_opis.Font = Font;
            c_opis.Height = Height;
            c_opis.Location = new Point(c_opis.Location.X, 0);
        }

        /// <summary>
        /// Kolor tekstu 
        /// </summary>
        public Color KolorFont
        {
            get { return m_kolorFont; }
            set
            {
                m_kolorFont = value;
                c_opis.TekstKolor = m_kolorFont; 
            }
        }
        
        /// <summary>
        /// Kolor tła lewego
        /// </summary>
        public Color KolorTla1
        {
            get { return m_kolorTla1; }
            set { 
                m_kolorTla1 = value;
                c_tlo.Kolor1 = m_kolorTla1;
                // With no explicit border colour, the border tracks the left background colour.
                if (!m_kolorRamki.HasValue)
                    c_tlo.KolorRamki = c_tlo.Kolor1;
            } 
        }

        /// <summary>
        /// Kolor tła prawego
        /// </summary>
        public Color KolorTla2
        {
            get { return m_kolorTla2; }
            set { 
                m_kolorTla2 = value;
                c_tlo.Kolor2 = m_kolorTla2; } 
        }

        /// <summary>
        /// Kolor ramki
        /// </summary>
        public Color? KolorRamki
        {
            get { return m_kolorRamki; }
            set { m_kolorRamki = value;
            if (!m_kolorRamki.HasValue)
            {
                // Null falls back to the current left colour, and later KolorTla1 changes keep the
                // border in step with it.
                c_tlo.KolorRamki = c_tlo.Kolor1;
            }
            else
            {
                c_tlo.KolorRamki = m_kolorRamki.Value;
            }
            } 
        }

        /// <summary>
        /// Tekst wyświetlany w wierszu
        /// </summary>
        public string Tekst
        {
            get { return m_tekst; }
            set {
                m_tekst = value;
                c_opis.Text = m_tekst;
                // The label starts 2 pixels to the right of the image; for example, an image at X
                // 5 that is 30 wide gives X 37, and with no image the label sits at X 1.
                if (m_zdjecie != null)
                {
                    c_opis.Location = new Point(c_zdjecie.Location.X + c_zdjecie.Width + 2, c_opis.Location.Y);
                }
                else
                {
                    c_opis.Location = new Point(1, c_opis.Location.Y);
                }
            } 
        }

        /// <summary>
        /// Zwraca szerokość napisu
        /// </summary>
        /// <returns></returns>
        public int F_zwrocDlugoscTekstu()
        {
            // Right edge of the text in row coordinates, which is the label offset plus the
            // measured text width; for example, 37 + 120 gives 157.
            return c_opis.Location.X + c_opis.F_zwrocSzerokoscTekstu();
        }

        /// <summary>
        /// Wykrywa zmianę rozmiaru by dopasować wysokość napisu do wysokości wiersza
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Guards against size changes raised before InitializeComponent has created the label.
            if(c_opis != null)
                c_opis.Height = Height;
        }

        private void c_tloPierwszy_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Kolor 1 tła w przypadku podświetlenia
        /// </summary>
        public Color PodswietlonyKolor1
        {
            get => m_podswietlonyKolor1;
            set => m_podswietlonyKolor1 = value;
        }

        /// <summary>
        /// Kolor 2 tła w przypadku podświetlenia
        /// </summary>
        public Color PodswietlonyKolor2
        {
            get => m_podswietlonyKolor2;
            set => m_podswietlonyKolor2 = value;
        }

        /// <summary>
        /// Wartość przypisana do wiersza
        /// </summary>
        public object Wartosc
        {
            get => m_wartosc; 
            set
            {
                m_wartosc = value;
            }
        }

        /// <summary>
        /// Zdjęcie wyświetlane w wierszu
        /// </summary>
        public Image Zdjecie
        {
            get => m_zdjecie; 
            set
            {
                m_zdjecie = value;
                c_zdjecie.Zdjecie = m_zdjecie;
                if (m_zdjecie != null)
                {
                    // Scaled toward the row height minus 6, using Height at the time of
                    // assignment, then centred vertically at X 5; for example, a 47-high row and a
                    // 40-high result give Y = 23 - 20 = 3.
                    c_zdjecie.Size = Funkcje.F_zwrocWyskalowanyRozmiar(m_zdjecie.Size, Height - 6, false);
                    c_zdjecie.Location = new Point(5, (Height / 2) - c_zdjecie.Height / 2);
                    c_zdjecie.Visible = true;
                }
                else
                {
                    c_zdjecie.Visible = false;
                }
            }
        }

        /// <summary>
        /// Czy wiersz jest podświetlony
        /// </summary>
        public bool Podswietlony
        {
            get => m_podswietlony; 
            set
            {
                m_podswietlony = value;
                if (m_podswietlony)
                {
                    c_tlo.Kolor1 =  m_podswietlonyKolor1;
                    c_tlo.Kolor2 =  m_podswietlonyKolor2;
                }
                else
                {
                    // Turning the highlight off restores plain white, not KolorTla1 or KolorTla2.
                    c_tlo.Kolor1 = System.Drawing.Color.White;
                    c_tlo.Kolor2 = System.Drawing.Color.White;
                }
            }
        }

        private void c_tlo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Fires on mouse press rather than click, and passes the row so listeners can read its
            // Wartosc and Index.
            ZaznaczonoElement?.Invoke(this);
        }

        #region Delegaty
        /// <summary>
        /// Handler signature for ZaznaczonoElement, which receives the pressed row.
        /// </summary>
        public delegate void ZaznaczonoElementDelegat(ForestNewComboBoxWiersz element);
        #endregion

    }
}
