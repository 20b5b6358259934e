/*
 * Watches the pointer for a horizontal drag in the chosen Kierunek and raises UczynionoGest once
 * the drag is long enough. Setting Wlaczony to true records an anchor point and starts a 30 ms
 * timer. Each tick moves a snapshot of KontrolkaDoZdjecia with the pointer, shows it after a short
 * drag, cancels on vertical drift and completes after a long drag. The snapshot is a
 * ForestPictureBox placed on the target's topmost ancestor, while this control itself stays
 * hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MiviNor
{
    public class ForestGestPoziomy : Control
    {
        public enum KierunekEnum { Lewo,Prawo }
        public delegate void UczynionoGestDelegat();
        public event UczynionoGestDelegat UczynionoGest;

        KierunekEnum m_kierunek;

        /// <summary>
        /// Horizontal distance in pixels from the anchor that completes the gesture.
        /// </summary>
        int m_minimalnePrzesuniecie = 100;
        Bitmap m_zdjecieKontrolki;        
        Point m_poprzedniBiezacy;
        Control m_kontrolkaDoZdjecia;
        Timer c_zegarGestu;
        Point m_punktZaczepienia;
        bool m_wlaczony;
        /// <summary>
        /// Shorter drag in pixels after which the snapshot appears, well before completion.
        /// </summary>
        int m_progPokazaniaZdjecia = 10;
        Point m_polozenieZdjecia;

        ForestPictureBox c_pictureBox = new ForestPictureBox();
        object m_obiektGestu;

        public ForestGestPoziomy()
        {
            c_zegarGestu = new System.Windows.Forms.Timer();
            c_zegarGestu.Interval = 30;
            c_zegarGestu.Tick += new EventHandler(c_zegarGestu_Tick);
            c_pictureBox.Skaluj = false;
            c_pictureBox.Enabled = false;
            c_pictureBox.Visible = false;
            this.Visible = false;
            this.Enabled = false;
        }

        public KierunekEnum Kierunek
        {
            get { return m_kierunek; }
            set { m_kierunek = value; }
        }

        /// <summary>
        /// roznica is anchor X minus pointer X, so it is positive for a move left. With Lewo and
        /// anchor (500, 300): pointer at (485, 305) gives 15 and shows the snapshot; at (395, 305)
        /// gives 105 and completes the gesture; at (450, 340) the vertical drift of 40 stops the
        /// timer and hides the snapshot.
        /// </summary>
        void c_zegarGestu_Tick(object sender, EventArgs e)
        {
            if (m_wlaczony)
            {
                F_przesunBitmape();
                Point biezacy = System.Windows.Forms.Cursor.Position;
                int roznica = m_punktZaczepienia.X - biezacy.X;
                int roznicaY = Math.Abs(m_punktZaczepienia.Y - biezacy.Y);

                if (roznica > m_progPokazaniaZdjecia && m_kierunek == KierunekEnum.Lewo)
                {
                    F_pokazBitmape();
                }
                else
                    if (roznica < -m_progPokazaniaZdjecia && m_kierunek == KierunekEnum.Prawo)
                {
                    F_pokazBitmape();
                }
                if (roznicaY >= 30)
                {
                    F_wylacz();
                }

                // F_wylacz stops the timer before the event is raised, so it fires once per
                // gesture; m_wlaczony itself stays true.
                if (roznica > m_minimalnePrzesuniecie && m_kierunek == KierunekEnum.Lewo)
                {
                    F_wylacz();
                    if (UczynionoGest != null) UczynionoGest();
                }
                else if (roznica < -m_minimalnePrzesuniecie && m_kierunek == KierunekEnum.Prawo)
                {
                    F_wylacz();
                    if (UczynionoGest != null) UczynionoGest();
                }
            }
            else c_zegarGestu.Enabled = false;
        }

        public Control KontrolkaDoZdjecia
        {
            get { return m_kontrolkaDoZdjecia; }
            set
            {
                m_kontrolkaDoZdjecia = value;
                // Sums Location of the control and each ancestor below the topmost one, giving its
                // offset in that ancestor's client area; a control at (5, 10) in a panel at (20,
                // 30) on a form gives (25, 40). A control without a parent is stored, but the
                // picture box is not attached and the stored position keeps its old value.
                if (value != null) {

                    Control kontrolka = m_kontrolkaDoZdjecia;
                    Point punkt = new Point(0, 0);
                    if (kontrolka.Parent == null) return;
                    while (kontrolka.Parent != null)
                    {
                        punkt.X += kontrolka.Location.X;
                        punkt.Y += kontrolka.Location.Y;
                        kontrolka = kontrolka.Parent;
                    }
                    m_polozenieZdjecia = punkt;
                    kontrolka.Controls.Add(c_pictureBox);
                    c_pictureBox.Location = punkt;                    
                }
            }
        }

        /// <summary>
        /// Shifts the snapshot by the pointer's movement since the last tick, so a move from X=480
        /// to X=470 moves it 10 pixels left.
        /// </summary>
        void F_przesunBitmape()
        {
            if (m_zdjecieKontrolki == null) return;
            Point biezacy = Cursor.Position;
            int roznicaX = m_poprzedniBiezacy.X - biezacy.X;
            int roznicaY = m_poprzedniBiezacy.Y - biezacy.Y;
            m_poprzedniBiezacy = biezacy;
            // wykonaj efekt
            c_pictureBox.Location = new Point(c_pictureBox.Location.X - roznicaX, c_pictureBox.Location.Y - roznicaY);
        }

        void F_schowajBitmape()
        {
            c_pictureBox.Zdjecie = null;
            c_pictureBox.Visible = false;
            m_zdjecieKontrolki = null;
        }

        void F_pokazBitmape()
        {
            if (m_kontrolkaDoZdjecia == null) return;
            // Ensures the control is captured only once per gesture; F_schowajBitmape hides it so
            // the next gesture takes a fresh snapshot.
            if (c_pictureBox.Visible) return;
            m_zdjecieKontrolki = Funkcje.F_zwrocZdjecieWybranejKontrolki(m_kontrolkaDoZdjecia);
            c_pictureBox.Size = m_zdjecieKontrolki.Size;            
            c_pictureBox.Zdjecie = m_zdjecieKontrolki;
            c_pictureBox.Location = m_polozenieZdjecia;
            c_pictureBox.Visible = true;
            c_pictureBox.BringToFront();
        }

        public object ObiektGestu
        {
            get { return m_obiektGestu; }
            set { m_obiektGestu = value; }
        }

        public bool Wlaczony
        {
            get { return m_wlaczony; }
            set
            {
                m_wlaczony = value;
                if (m_wlaczony) F_wlacz();
                else F_wylacz();
            }
        }

        /// <summary>
        /// Leaves m_wlaczony unchanged.
        /// </summary>
        void F_wylacz()
        {
            F_schowajBitmape();
            c_zegarGestu.Enabled = false;
        }

        /// <summary>
        /// The current pointer position becomes both the anchor for distance checks and the
        /// previous point for moving the snapshot.
        /// </summary>
        void F_wlacz()
        {
            m_obiektGestu = null;
            c_zegarGestu.Enabled = true;
            m_punktZaczepienia = Cursor.Position;
            m_poprzedniBiezacy = m_punktZaczepienia;
        }
    }
}
