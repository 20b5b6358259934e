/*
 * Shows a closing-notice dialog that fades in and displays an image through a fading picture
 * control. It closes itself when that control reports the image has faded out. F_pokazDialog runs
 * the base show logic first and then reloads the picture. The display timer raises Opacity in 0.2
 * steps until it reaches 1.
 */
using MiviNor;
using System.Drawing;

namespace Forest.Presenter.Base
{
    /// <summary>
    /// Formatka dialogu onformujacego o rezygnacji zamkniecia okna
    /// </summary>
    public class ZamknijDialog : ForestDialog
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ZamknijDialog()
        {
            InitializeComponent();
        }
        #endregion Konstruktory

        #region Metody

        /// <summary>
        /// Resetuje formatke dialogu
        /// </summary>
        public override void F_resetuj()
        {
        }

        protected override void F_obsluzZegarWyswietlania()
        {
            // Starting from 0, five ticks reach full opacity, and the timer is then switched off.
            if (this.Opacity < 1)
                this.Opacity += .2;
            else
            {
                c_zegarWyswietlania.Enabled = false;
            }
        }

        public override void F_pokazDialog()
        {
            base.F_pokazDialog();

            // The picture is cleared with PlynnePrzejscie off before c_zdjecieDialogu is assigned,
            // so the image is set afresh on every show.
            c_zdjecie.Zdjecie = null;
            c_zdjecie.PlynnePrzejscie = false;
            c_zdjecie.Zdjecie = c_zdjecieDialogu;
        }

        /// <summary>
        /// Handles c_zdjecie's ZdjecieWygaszono event, which is subscribed in InitializeComponent.
        /// </summary>
        private void c_zdjecie_ZdjecieWygaszono_1()
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.c_zdjecie = new ForestPictureFadeOut();
            this.SuspendLayout();
            // 
            // c_zdjecie
            // 
            this.c_zdjecie.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c_zdjecie.Enabled = false;
            this.c_zdjecie.Location = new Point(0, 0);
            this.c_zdjecie.Name = "c_zdjecie";
            this.c_zdjecie.PlynnePrzejscie = false;
            this.c_zdjecie.Size = new Size(772, 508);
            this.c_zdjecie.Skaluj = true;
            this.c_zdjecie.TabIndex = 0;
            this.c_zdjecie.Zdjecie = null;
            this.c_zdjecie.ZdjecieWygaszono += new ForestPictureFadeOut.ZdjecieWygaszonoDelegat(this.c_zdjecie_ZdjecieWygaszono_1);
            // 
            // ZamknijDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(772, 508);
            this.Controls.Add(this.c_zdjecie);
            this.Name = "ZamknijDialog";
            this.Text = "ZamknijDialog";
            this.Controls.SetChildIndex(this.c_zdjecie, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Metody

        #region Zmienne

        private ForestPictureFadeOut c_zdjecie;
        private System.ComponentModel.IContainer components = null;

        #endregion Zmienne
    }
}
