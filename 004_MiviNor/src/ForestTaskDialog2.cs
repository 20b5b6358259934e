/*
 * Shows a full-window dialog with a title, a description and a list of options. The caller fills
 * it with F_ustawOpcjeDoWyboru and F_ustawDane, then shows it. The chosen element's Wartosc ends
 * up in m_rezultat, which callers read through Rezultat. Highlighting a row or picking one stores
 * that value, Enter or picking a row closes the dialog, and Cancel or Escape clear the result to
 * null first. The option count sets the panel height, and the panel is centred each time the
 * dialog is shown.
 */
using System.Collections.Generic;

namespace MiviNor
{
    public class ForestTaskDialog2: ForestDialog
    {
        /// <summary>
        /// Panel height computed from the option count; F_pokazDialog puts it back before each
        /// showing.
        /// </summary>
        int m_oryginalnaWysokosc;
        protected object m_rezultat;
        private System.ComponentModel.IContainer components;
        private ForestLista c_listaOpcji;
        private ForestPanel c_panelBledu;
        private ForestButton c_anuluj;
        private ForestLabel c_tytul;
        private ForestPanel forestPanel4;
        private ForestLabel c_opis;
        private ForestPictureBox forestPictureBox1;
        private System.Windows.Forms.Panel c_panelZegara;
        private ForestButton c_ok;

        public ForestTaskDialog2()
        {
            InitializeComponent();
            // The list rows are built from a type looked up by its name as a string.
            System.Type typ=System.Type.GetType("MiviNor.ForestTaskDialogWiersz");
            c_listaOpcji.F_ustawKlaseWiersza(typ);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            if(c_panelZegara!=null)
            {
                // Scales the panel width with the form width: 800 gives 350, 1600 gives 700 and
                // 400 gives 175.
                int r=this.Width-800;
                c_panelZegara.Width=350+(int)(r*(350.0f/800.0f));
            }

        }

        public override void F_pokazDialog()
        {
            // The panel height is restored before the base show, and centring runs after it so it
            // uses the form size at that point; for example an 800x600 form with a 759x444 panel
            // puts the panel at (20, 78).
            forestPictureBox1.Zdjecie=c_zdjecieDialogu;
            c_panelBledu.Height=m_oryginalnaWysokosc;
            base.F_pokazDialog();
            c_panelBledu.Location=new System.Drawing.Point((this.Width-c_panelBledu.Width)/2,
                                                           (this.Height-c_panelBledu.Height)/2);
        }

        public void F_ustawOpcjeDoWyboru(System.Collections.Generic.List< ForestTaskDialogElement> elementy)
        {
            c_listaOpcji.F_usunWszystkieObiekty();
            // Copied into a new list because List<ForestTaskDialogElement> cannot be passed as
            // List<IIdentyfikowalny>.
            System.Collections.Generic.List<IIdentyfikowalny> e=new System.Collections.Generic.List<IIdentyfikowalny>();
            foreach(IIdentyfikowalny i in elementy)
                e.Add(i);
            c_listaOpcji.F_dodajObiekty(e);
            // Allows one extra pixel per row; with a row height of 30 and 4 options this gives
            // 124, so the panel is 344 tall, and an empty list gives 220.
            int max=c_listaOpcji.WysokoscWiersza*elementy.Count+elementy.Count;
            c_panelBledu.Height=max+220;
            this.m_oryginalnaWysokosc=c_panelBledu.Height;
        }

        public void F_ustawDane(string tytul,string opis)
        {
            c_tytul.Text=tytul;
            c_opis.Text=opis;
        }

        public ForestTaskDialog2(string tytul,string opis)
        {
            InitializeComponent();
            System.Type typ=System.Type.GetType("MiviNor.ForestTaskDialogWiersz");
            c_listaOpcji.F_ustawKlaseWiersza(typ);
            c_tytul.Text=tytul;
            c_opis.Text=opis;
        }

        public object Rezultat
        {
            get{return m_rezultat;}
            set{m_rezultat=value;}
            }
        
        private void c_anuluj_Click(object sender,System.EventArgs e)
        {
            // A null result tells the caller the dialog was cancelled.
            m_rezultat=null;
            this.F_zamknijDialog();
        }

       public override void F_zamknijDialog()
        {
            // Clears the shown flag before closing the form.
            m_wyswietlony=false;
            this.Close();
     }
        public override void F_resetuj()
        {
            base.F_resetuj();
        }

        public override void F_obsluzZnakSpecjalnyDown(System.Windows.Forms.Keys klawisz)
        {
            // Only the four navigation keys are passed to the list; other keys are ignored.
            switch(klawisz)
            {
                case System.Windows.Forms.Keys.Up:
                    c_listaOpcji.F_obsluzZnakSpecjalnyDown(klawisz);
                    break;
                case System.Windows.Forms.Keys.Down:
                    c_listaOpcji.F_obsluzZnakSpecjalnyDown(klawisz);
                    break;
                 case System.Windows.Forms.Keys.PageUp:
                    c_listaOpcji.F_obsluzZnakSpecjalnyDown(klawisz);
                    break;
                case System.Windows.Forms.Keys.PageDown:
                    c_listaOpcji.F_obsluzZnakSpecjalnyDown(klawisz);
                    break;
            }
        }

        public override void F_obsluzZnakSpecjalnyUp(System.Windows.Forms.Keys klawisz)
        {
            switch(klawisz)
            {
                case System.Windows.Forms.Keys.Return:
                    // Return closes the dialog and keeps whatever value the last highlighted row
                    // stored.
                    this.F_zamknijDialog();
                    break;
                case System.Windows.Forms.Keys.Escape:
                    m_rezultat=null;
                    this.F_zamknijDialog();
                    break;
            }
        }


       private void c_listaOpcji_WybranoWiersz(ForestWierszListy wiersz)
       {
            // Assumes each list object is a ForestTaskDialogElement, as F_ustawOpcjeDoWyboru adds
            // them.
            ForestTaskDialogElement element=(ForestTaskDialogElement)wiersz.ZwrocObiekt();
            m_rezultat=element.Wartosc;
            this.F_zamknijDialog();
        }

    
       private void c_listaOpcji_ZaznaczonoWiersz(ForestWierszListy wiersz)
       {
            // A null row or element keeps the previous result.
            if(wiersz!=null)
            {
                ForestTaskDialogElement element=(ForestTaskDialogElement)wiersz.ZwrocObiekt();
                if(element!=null)
                    m_rezultat=element.Wartosc;
            }
        }


      private void c_ok_Click(object sender,System.EventArgs e)
      {
            // OK does not close the dialog itself; it passes Return on to the list, which handles
            // the choice.
            c_listaOpcji.F_obsluzZnakSpecjalnyUp(System.Windows.Forms.Keys.Return);
        }


		protected override void Dispose(bool disposing)
		{
			if(disposing)
            {
				if(components!=null) 
                {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.c_panelBledu = new ForestPanel();
			this.c_anuluj = new ForestButton();
			this.c_tytul = new ForestLabel();
			this.forestPanel4 = new ForestPanel();
			this.c_opis = new ForestLabel();
			this.c_listaOpcji = new ForestLista();
			this.forestPictureBox1 = new ForestPictureBox();
			this.c_panelZegara = new System.Windows.Forms.Panel();
			this.c_ok = new ForestButton();
			this.c_panelBledu.SuspendLayout();
			this.forestPanel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// c_panelBledu
			// 
			this.c_panelBledu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.c_panelBledu.Cien = 2;
			this.c_panelBledu.CienKolor1 = System.Drawing.Color.Black;
			this.c_panelBledu.CienKolor2 = System.Drawing.Color.Black;
			this.c_panelBledu.Controls.Add(this.c_ok);
			this.c_panelBledu.Controls.Add(this.c_anuluj);
			this.c_panelBledu.Controls.Add(this.c_tytul);
			this.c_panelBledu.Controls.Add(this.forestPanel4);
			this.c_panelBledu.KatRysowania = 0;
			this.c_panelBledu.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.c_panelBledu.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.c_panelBledu.KolorRamki = System.Drawing.Color.Black;
			this.c_panelBledu.Location = new System.Drawing.Point(9, 66);
			this.c_panelBledu.Margin = new System.Windows.Forms.Padding(0);
			this.c_panelBledu.Name = "c_panelBledu";
			this.c_panelBledu.Podswietlony = false;
			this.c_panelBledu.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.c_panelBledu.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.c_panelBledu.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.c_panelBledu.RamkaGrubosc = 2;
			this.c_panelBledu.RamkaZaokraglenie = 15;
			this.c_panelBledu.Size = new System.Drawing.Size(759, 444);
			this.c_panelBledu.TabIndex = 10;
			// 
			// c_anuluj
			// 
			this.c_anuluj.Aktywny = true;
			this.c_anuluj.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.c_anuluj.BackColor = System.Drawing.Color.Transparent;
			this.c_anuluj.CausesValidation = false;
			this.c_anuluj.Cien = 0;
			this.c_anuluj.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_anuluj.KatRysowania = 270;
			this.c_anuluj.KliknietyKolorFont = System.Drawing.Color.White;
			this.c_anuluj.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
			this.c_anuluj.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
			this.c_anuluj.KolorFont = System.Drawing.Color.White;
			this.c_anuluj.KolorRamki = System.Drawing.Color.Black;
			this.c_anuluj.KolorSkrotu = System.Drawing.Color.White;
			this.c_anuluj.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(165)))), ((int)(((byte)(42)))));
			this.c_anuluj.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(139)))), ((int)(((byte)(35)))));
			this.c_anuluj.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.c_anuluj.Location = new System.Drawing.Point(508, 379);
			this.c_anuluj.Margin = new System.Windows.Forms.Padding(0);
			this.c_anuluj.Multiline = false;
			this.c_anuluj.Name = "c_anuluj";
			this.c_anuluj.PosiadaFocus = true;
			this.c_anuluj.PowiekszajFontPoKliknieciu = true;
			this.c_anuluj.PowiekszajPrzyciskPoKliknieciu = false;
			this.c_anuluj.RamkaGrubosc = 0;
			this.c_anuluj.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.c_anuluj.Size = new System.Drawing.Size(109, 53);
			this.c_anuluj.Skrot = "escape";
			this.c_anuluj.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
			this.c_anuluj.TabIndex = 14;
			this.c_anuluj.TabStop = false;
			this.c_anuluj.Text = "Anuluj";
			this.c_anuluj.WymuszajOdswiezanie = true;
			this.c_anuluj.Zainicjowana = false;
			this.c_anuluj.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.c_anuluj.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
			this.c_anuluj.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(162)))), ((int)(((byte)(162)))));
			this.c_anuluj.Zdjecie = null;
			this.c_anuluj.Click += new System.EventHandler(this.c_anuluj_Click);
			// 
			// c_tytul
			// 
			this.c_tytul.AutoSize = true;
			this.c_tytul.BackColor = System.Drawing.Color.Transparent;
			this.c_tytul.Enabled = false;
			this.c_tytul.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_tytul.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.c_tytul.Location = new System.Drawing.Point(0, 7);
			this.c_tytul.MaxLinii = 10;
			this.c_tytul.Multiline = false;
			this.c_tytul.Name = "c_tytul";
			this.c_tytul.Opaque = true;
			this.c_tytul.Podswietlona = false;
			this.c_tytul.Size = new System.Drawing.Size(756, 26);
			this.c_tytul.TabIndex = 12;
			this.c_tytul.TabStop = false;
			this.c_tytul.TekstKolor = System.Drawing.Color.White;
			this.c_tytul.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.c_tytul.Text = "forestLabel1";
			this.c_tytul.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
			this.c_tytul.Zaznaczona = false;
			// 
			// forestPanel4
			// 
			this.forestPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.forestPanel4.Cien = 0;
			this.forestPanel4.CienKolor1 = System.Drawing.Color.DimGray;
			this.forestPanel4.CienKolor2 = System.Drawing.Color.DarkGray;
			this.forestPanel4.Controls.Add(this.c_opis);
			this.forestPanel4.Controls.Add(this.c_listaOpcji);
			this.forestPanel4.KatRysowania = 90;
			this.forestPanel4.Kolor1 = System.Drawing.Color.White;
			this.forestPanel4.Kolor2 = System.Drawing.Color.White;
			this.forestPanel4.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel4.Location = new System.Drawing.Point(2, 40);
			this.forestPanel4.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel4.Name = "forestPanel4";
			this.forestPanel4.Podswietlony = false;
			this.forestPanel4.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel4.RamkaGrubosc = 0;
			this.forestPanel4.RamkaZaokraglenie = 0;
			this.forestPanel4.Size = new System.Drawing.Size(753, 314);
			this.forestPanel4.TabIndex = 11;
			// 
			// c_opis
			// 
			this.c_opis.AutoSize = true;
			this.c_opis.BackColor = System.Drawing.Color.Transparent;
			this.c_opis.Enabled = false;
			this.c_opis.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_opis.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.c_opis.Location = new System.Drawing.Point(12, 10);
			this.c_opis.MaxLinii = 4;
			this.c_opis.Multiline = true;
			this.c_opis.Name = "c_opis";
			this.c_opis.Opaque = true;
			this.c_opis.Podswietlona = false;
			this.c_opis.Size = new System.Drawing.Size(719, 32);
			this.c_opis.TabIndex = 6;
			this.c_opis.TabStop = false;
			this.c_opis.TekstKolor = System.Drawing.Color.Black;
			this.c_opis.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.c_opis.Text = "Trwa komunikacja z sd d 32323 2323 323 23 3 233 323  23233232 23 32 323232 323sd sdssd s ds sd sdssdss dsd sdbazą danych. Jeśli ten komunikat jest za długo widoczny skontaktuj się z przełożonym";
			this.c_opis.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
			this.c_opis.Zaznaczona = false;
			// 
			// c_listaOpcji
			// 
			this.c_listaOpcji.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_listaOpcji.BackColor = System.Drawing.Color.White;
			this.c_listaOpcji.CausesValidation = false;
			this.c_listaOpcji.DanePosortowane = false;
			this.c_listaOpcji.Location = new System.Drawing.Point(12, 66);
			this.c_listaOpcji.Name = "c_listaOpcji";
			this.c_listaOpcji.NigdyNieWyswietlajDolnegoPanela = true;
			this.c_listaOpcji.Podswietlony = false;
			this.c_listaOpcji.Size = new System.Drawing.Size(726, 232);
			this.c_listaOpcji.TabIndex = 4;
			this.c_listaOpcji.UkrywajDolnyPanel = true;
			this.c_listaOpcji.ZaznaczonoWiersz += new MiviNor.ForestLista.ZaznaczonoWierszDelegat(this.c_listaOpcji_ZaznaczonoWiersz);
			this.c_listaOpcji.WybranoWiersz += new MiviNor.ForestLista.WybranoWierszDelegat(this.c_listaOpcji_WybranoWiersz);
			// 
			// forestPictureBox1
			// 
			this.forestPictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.forestPictureBox1.Enabled = false;
			this.forestPictureBox1.Location = new System.Drawing.Point(0, 0);
			this.forestPictureBox1.Name = "forestPictureBox1";
			this.forestPictureBox1.Size = new System.Drawing.Size(800, 600);
			this.forestPictureBox1.Skaluj = true;
			this.forestPictureBox1.TabIndex = 11;
			this.forestPictureBox1.TabStop = false;
			this.forestPictureBox1.Text = "forestPictureBox1";
			this.forestPictureBox1.Zdjecie = null;
			// 
			// c_panelZegara
			// 
			this.c_panelZegara.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_panelZegara.Location = new System.Drawing.Point(0, 0);
			this.c_panelZegara.Name = "c_panelZegara";
			this.c_panelZegara.Size = new System.Drawing.Size(350, 40);
			this.c_panelZegara.TabIndex = 19;
			// 
			// c_ok
			// 
			this.c_ok.Aktywny = true;
			this.c_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.c_ok.BackColor = System.Drawing.Color.Transparent;
			this.c_ok.CausesValidation = false;
			this.c_ok.Cien = 0;
			this.c_ok.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_ok.KatRysowania = 270;
			this.c_ok.KliknietyKolorFont = System.Drawing.Color.White;
			this.c_ok.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
			this.c_ok.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
			this.c_ok.KolorFont = System.Drawing.Color.White;
			this.c_ok.KolorRamki = System.Drawing.Color.Black;
			this.c_ok.KolorSkrotu = System.Drawing.Color.White;
			this.c_ok.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(165)))), ((int)(((byte)(42)))));
			this.c_ok.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(139)))), ((int)(((byte)(35)))));
			this.c_ok.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.c_ok.Location = new System.Drawing.Point(625, 364);
			this.c_ok.Margin = new System.Windows.Forms.Padding(0);
			this.c_ok.Multiline = false;
			this.c_ok.Name = "c_ok";
			this.c_ok.PosiadaFocus = true;
			this.c_ok.PowiekszajFontPoKliknieciu = true;
			this.c_ok.PowiekszajPrzyciskPoKliknieciu = false;
			this.c_ok.RamkaGrubosc = 0;
			this.c_ok.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.c_ok.Size = new System.Drawing.Size(123, 68);
			this.c_ok.Skrot = "enter";
			this.c_ok.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
			this.c_ok.TabIndex = 15;
			this.c_ok.TabStop = false;
			this.c_ok.Text = "Zatwierdź";
			this.c_ok.WymuszajOdswiezanie = true;
			this.c_ok.Zainicjowana = false;
			this.c_ok.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.c_ok.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
			this.c_ok.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(162)))), ((int)(((byte)(162)))));
			this.c_ok.Zdjecie = null;
			this.c_ok.Click += new System.EventHandler(this.c_ok_Click);
			// 
			// ForestTaskDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.c_panelZegara);
			this.Controls.Add(this.c_panelBledu);
			this.Controls.Add(this.forestPictureBox1);
			this.Name = "ForestTaskDialog";
			this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.Controls.SetChildIndex(this.forestPictureBox1, 0);
			this.Controls.SetChildIndex(this.c_panelBledu, 0);
			this.Controls.SetChildIndex(this.c_panelZegara, 0);
			this.c_panelBledu.ResumeLayout(false);
			this.c_panelBledu.PerformLayout();
			this.forestPanel4.ResumeLayout(false);
			this.forestPanel4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
