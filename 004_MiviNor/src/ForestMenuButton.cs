/*
 * A clickable user control that swaps its picture between normal, hover and pressed images, and
 * shows or hides a shortcut caption. The mouse overrides track whether the pointer is over the
 * control and call F_zmienStan, which copies the matching image into the inner picture box.
 * Setting Zdjecie or Text reruns OnResize with null, which sizes the picture box to the normal
 * image. F_ustawStatusSkrotu copies the stored text into the label or clears it, and does nothing
 * at design time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obiekty;

namespace MiviNor
{
    public partial class ForestMenuButton : UserControl, IPosiadaSkrot
    {
        public ForestMenuButton()
        {
            InitializeComponent();
            F_zmienStan(StanEnum.Zwykly);
            this.BackColor = System.Drawing.Color.Transparent;
        }

        protected override void OnResize(EventArgs e)
        {
            // The Text and Zdjecie setters call OnResize with null; this check skips the base call
            // in that case and only resizes the picture box.
            if (e != null)
            {
                base.OnResize(e);
            }
            if (m_zdjecie != null)
            {
                // The picture box takes the size of the normal image only, even while a hover or
                // pressed image of another size is shown.
                pictureBox1.Size = m_zdjecie.Size;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Bindable(true)]
        public override string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
                this.OnResize(null);
            }
        }

        private string m_text = "Tekst";

        bool m_focusMyszki = false;

        protected override void OnMouseEnter(EventArgs e)
        {
            m_focusMyszki = true;
            F_zmienStan(StanEnum.Najazd);
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            m_focusMyszki = false;
            F_zmienStan(StanEnum.Zwykly);
            base.OnMouseLeave(e);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(new EventArgs());
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            F_zmienStan(StanEnum.Klikniecie);
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // On release, the hover image comes back only if m_focusMyszki shows the pointer is
            // still over the control. Otherwise the normal image is restored.
            if (m_focusMyszki)
            {
                F_zmienStan(StanEnum.Najazd);
            }
            else
            {
                F_zmienStan(StanEnum.Zwykly);
            }
            base.OnMouseUp(e);
        }

        Image m_zdjecie = null;
        Image m_zdjecieNajazd = null;
        Image m_zdjecieKlikniecie = null;
        private void F_zmienStan(StanEnum stan)
        {
            switch (stan)
            {
                case StanEnum.Zwykly:
                    pictureBox1.Zdjecie = m_zdjecie;
                    break;
                case StanEnum.Najazd:
                    pictureBox1.Zdjecie = m_zdjecieNajazd;
                    break;
                case StanEnum.Klikniecie:
                    pictureBox1.Zdjecie = m_zdjecieKlikniecie;
                    break;
            }
            // Bringing the label to the front after each swap keeps the caption above the picture
            // box in z-order.
            forestLabel1.BringToFront();
        }
        public Image Zdjecie
        {
            get
            {
                return m_zdjecie;
            }
            set
            {
                m_zdjecie = value;
                F_zmienStan(StanEnum.Zwykly);
                this.OnResize(null);
            }
        }
        public Image ZdjecieNajazd
        {
            get
            {
                return m_zdjecieNajazd;
            }
            set
            {
                m_zdjecieNajazd = value;
                // Changing the hover or pressed image forces the normal state. A change made while
                // hovering shows the normal image until the next mouse event.
                F_zmienStan(StanEnum.Zwykly);
            }
        }
        public Image ZdjecieKlikniecie
        {
            get
            {
                return m_zdjecieKlikniecie;
            }
            set
            {
                m_zdjecieKlikniecie = value;
                F_zmienStan(StanEnum.Zwykly);
            }
        }

        enum StanEnum
        {
            Zwykly,
            Najazd,
            Klikniecie
        };

        void ForestPhotoButton_MouseLeave(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Ustawia skrot w pod klawiszem
        /// </summary>
        public void F_ustawStatusSkrotu(Boolean widoczny)
        {
            if (this.DesignMode)
            {
                return;
            }
            if (widoczny)
            {
                forestLabel1.Text = m_text;
            }
            else
            {
                forestLabel1.Text = string.Empty;
            }
        }
    }
}
