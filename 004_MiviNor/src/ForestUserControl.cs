/*
 * Base user control that turns on double buffering and text caching. It keeps plain flags for
 * initialisation and focus. Caption mirrors its value into Text. When the control's layout is
 * first initialised, it replaces the font family of the whole control tree with the globally
 * configured one, keeping each control's size and style, unless NadpiszCzcionke is set.
 * F_przyjmijFocus and F_oddajFocus are virtual hooks that show and bring to front, or hide, the
 * control.
 */
using Common.Global;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestUserControl : UserControl
    {
        #region PROPERTY
        /// <summary>
        /// Protected so subclasses can set it directly; nothing in this class reads it.
        /// </summary>
        protected bool m_zainicjowana = false;

        public bool Zainicjowana
        {
            get { return m_zainicjowana; }
            set { m_zainicjowana = value; }
        }

        /// <summary>
        /// Must be set before InitLayout runs, or the global font will already have been applied.
        /// </summary>
        private bool m_nadpiszCzcionke = false;
        public bool NadpiszCzcionke
        {
            get { return m_nadpiszCzcionke; }
            set { m_nadpiszCzcionke = value; }
        }

        private bool m_aktywna = false;
        public bool PosiadaFocus
        {
            get { return m_aktywna; }
            set { m_aktywna = value; }
        }

        /// <summary>
        /// Starts as String.Empty; Text is only changed when Caption is assigned.
        /// </summary>
        private String m_caption = String.Empty;

        #endregion

        public ForestUserControl()
        {
            InitializeComponent();
            CausesValidation = false;
            DoubleBuffered = true;
            
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.CacheText, true);
        }

        public string Caption
        {
            get { return m_caption; }
            set
            {
                m_caption = value;
                Text = m_caption;
            }
        }
        
        /// <summary>
        /// Funkcja wywoływana w momencie oddawania focusa
        /// </summary>
        public virtual void F_oddajFocus()
        {
            // Only hides the control; PosiadaFocus stays as it was.
            this.Visible = false;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            bool v = Visible;
            
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        public virtual void F_pokazano()
        {

        }

        /// <summary>
        /// Funkcja wywoływana w momencie przyjmowania elementu focusa
        /// </summary>
        public virtual void F_przyjmijFocus()
        {
            // Visible is set before BringToFront so the control is raised as a shown control.
            m_aktywna = true;
            Visible = true;
            this.BringToFront();
        }

        protected override void InitLayout()
        {
            base.InitLayout();

            if (!NadpiszCzcionke)
            {
                // InitLayout runs when the control is added to a container, so the font comes from
                // the global settings at that moment.
                UstawCzcionke(this, GuiGlobalneUstawienia.Instance.CzcionkaTyp);
            }
        }

        /// <summary>
        /// Replaces only the family name, keeping size and style: a 9.75 pt bold label becomes 9.75
        /// pt bold in czcionkaTyp. It recurses into every child that has children, so the whole
        /// subtree is covered. Such a child gets its font set here in the loop and again at the
        /// start of its own recursive call.
        /// </summary>
        public virtual void UstawCzcionke(System.Windows.Forms.Control control, string czcionkaTyp)
        {
            float fontSize = control.Font.Size;
            FontStyle fontStyle = control.Font.Style;

            control.Font = new Font(czcionkaTyp, fontSize, fontStyle);

            foreach (System.Windows.Forms.Control c in control.Controls)
            {
                fontSize = c.Font.Size;
                fontStyle = c.Font.Style;

                c.Font = new Font(czcionkaTyp, fontSize, fontStyle);

                if (c.HasChildren)
                {
                    UstawCzcionke(c, czcionkaTyp);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        #region HELPERS
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ForestUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "ForestUserControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
