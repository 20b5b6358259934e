/*
 * A selectable row for a list. It shows an optional image at the left and a description beside it,
 * both inside a full-size background panel. Its background switches between the highlight colours
 * and white, and it raises ZaznaczonoElement with itself as soon as the mouse button goes down.
 * The image layout is worked out from the current Height when Zdjecie is assigned, so the row
 * should be sized first. Index, Id and Wartosc are stored here but not used by this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
	public class ForestComboBoxWiersz : ForestUserControl
	{
		private System.ComponentModel.IContainer components = null;
		private ForestPictureBox c_zdjecie;
		private ForestPanel forestPanel1;
		private ForestLabel c_opis;
		private ForestPanel forestPanel2;

		public ForestComboBoxWiersz()
		{
			InitializeComponent();
		}

		private int m_index = 0;
		public int Index
		{
			get { return m_index; }
			set { m_index = value; }
		}

		public Font FontOpisu
		{
			get { return c_opis.Font; }
		}

		public delegate void ZaznaczonoElementDelegat(ForestComboBoxWiersz element);

		public event ZaznaczonoElementDelegat ZaznaczonoElement;

		/// <summary>
		/// WS_EX_COMPOSITED makes Windows paint the control and its children together with double
		/// buffering, which reduces flicker. It is left off in the designer.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (!DesignMode)
				{
					cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED 
				}
				return cp;
			}
		}

		private bool m_podswietlony = false;
		private Color m_podswietlonyKolor1 = Color.Gray;
		public Color PodswietlonyKolor1
		{
			get { return m_podswietlonyKolor1; }
			set { m_podswietlonyKolor1 = value; }
		}

		private Color m_podswietlonyKolor2 = Color.Gray;
		public Color PodswietlonyKolor2
		{
			get { return m_podswietlonyKolor2; }
			set { m_podswietlonyKolor2 = value; }
		}

		public bool Podswietlony
		{
			get { return m_podswietlony; }
			// Turning the highlight off goes back to white, not to KolorWierszaTlo.
			set
			{
				m_podswietlony = value;
				if (m_podswietlony)
				{
					forestPanel1.Kolor1 = m_podswietlonyKolor1;
					forestPanel1.Kolor2 = m_podswietlonyKolor2;
				}
				else
				{
					forestPanel1.Kolor1 = Color.White;
					forestPanel1.Kolor2 = Color.White;
				}
			}
		}

		private Color m_kolorFont = Color.Black;
		public Color KolorFont
		{
			get { return m_kolorFont; }
			set
			{
				m_kolorFont = value;
				c_opis.TekstKolor = m_kolorFont;
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			c_opis.Font = Font;
			// The label gets 10 pixels more than the font's line height.
			c_opis.Height = Font.Height + 10;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (c_opis != null)
			{
				// This centres the label vertically by font height. For example, Height 51 and a
				// font height of 25 give y = (51 - 25) / 2 = 13.
				c_opis.Location = new Point(c_opis.Location.X, (Height - c_opis.Font.Height) / 2);
			}

		}

		private object m_wartosc = null;
		public object Wartosc
		{
			get { return m_wartosc; }
			set { m_wartosc = value; }
		}

		/// <summary>
		/// Width the row needs: image width plus measured text width plus a 20-pixel margin.
		/// </summary>
		public int F_zwrocSzerokosc()
		{
			return c_zdjecie.Width + c_opis.F_zwrocSzerokoscTekstu() + 20;
		}

		private Color m_kolorWierszaTlo = Color.White;
		public Color KolorWierszaTlo
		{
			get { return m_kolorWierszaTlo; }
			set
			{
				m_kolorWierszaTlo = value;
				forestPanel1.Kolor1 = m_kolorWierszaTlo;
				forestPanel1.Kolor2 = m_kolorWierszaTlo;
			}
		}

		private Image m_zdjecie;
		public Image Zdjecie
		{
			get { return m_zdjecie; }
			set
			{
				m_zdjecie = value;
				if (m_zdjecie != null)
				{
					// For example, a 200x100 image in a 51-high row gives a ratio of 2.0. The
					// panel and picture become (51 - 4) * 2 = 94 wide and 47 high, placed at y =
					// 25 - 23 - 1 = 1, and the text starts at x = 94.
					float stosunek = (float)m_zdjecie.Width / (float)m_zdjecie.Height;

					c_zdjecie.Zdjecie = m_zdjecie;
					int szerPanelu = (int)((Height - 4) * stosunek);
					forestPanel2.Width = szerPanelu;
					c_zdjecie.Size = new Size(szerPanelu, Height - 4);
					c_zdjecie.Location = new Point(0, Height / 2 - c_zdjecie.Height / 2 - 1);

					c_opis.Location = new Point(c_zdjecie.Width, c_opis.Location.Y);
				}
				else
				{
					// With no image, the text moves to the left edge and both the picture and its
					// panel are hidden.
					c_opis.Location = new Point(1, c_opis.Location.Y);
					c_zdjecie.Visible = false;
					forestPanel2.Visible = false;
				}
			}
		}

		private string m_opis;
		public string Opis
		{
			get { return m_opis; }
			set
			{
				m_opis = value;
				c_opis.Text = m_opis;
			}
		}

		private int m_id = 0;
		public int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		/// <summary>
		/// Selection fires on mouse down rather than on click. The null check lets the row work
		/// with no subscribers.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (ZaznaczonoElement != null)
				ZaznaczonoElement(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			forestPanel1 = new ForestPanel();
			c_opis = new ForestLabel();
			forestPanel2 = new ForestPanel();
			c_zdjecie = new ForestPictureBox();
			forestPanel1.SuspendLayout();
			forestPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// forestPanel1
			// 
			forestPanel1.Aktywny = false;
			forestPanel1.BackColor = Color.FromArgb(64, 64, 0);
			forestPanel1.CausesValidation = false;
			forestPanel1.Cien = 0;
			forestPanel1.CienKolor1 = Color.DimGray;
			forestPanel1.CienKolor2 = Color.DarkGray;
			forestPanel1.Controls.Add(c_opis);
			forestPanel1.Controls.Add(forestPanel2);
			forestPanel1.Dock = DockStyle.Fill;
			forestPanel1.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
			forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
			forestPanel1.Enabled = false;
			forestPanel1.KatRysowania = 90;
			forestPanel1.Kolor1 = Color.White;
			forestPanel1.Kolor2 = Color.White;
			forestPanel1.KolorKreskowany = null;
			forestPanel1.KolorNajechanoMyszkaTlo1 = null;
			forestPanel1.KolorNajechanoMyszkaTlo2 = null;
			forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
			forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
			forestPanel1.KolorRamki = Color.Black;
			forestPanel1.Location = new Point(0, 0);
			forestPanel1.Margin = new Padding(0);
			forestPanel1.Name = "forestPanel1";
			forestPanel1.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
			forestPanel1.Podswietlony = false;
			forestPanel1.PodswietlonyKolor1 = Color.Orange;
			forestPanel1.PodswietlonyKolor2 = Color.Orange;
			forestPanel1.PodswietlonyKolorRamki = Color.White;
			forestPanel1.PrzezroczystoscCienia = 100;
			forestPanel1.RamkaGrubosc = 0;
			forestPanel1.RamkaZaokraglenie = 0;
			forestPanel1.RysowanieBezGradientu = false;
			forestPanel1.Size = new Size(318, 51);
			forestPanel1.TabIndex = 1;
			// 
			// c_opis
			// 
			c_opis.BackColor = Color.Transparent;
			c_opis.Enabled = false;
			c_opis.Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
			c_opis.KolorZaznaczenia = Color.Gainsboro;
			c_opis.Location = new Point(59, 15);
			c_opis.MaskujTekst = false;
			c_opis.MaxLinii = 10;
			c_opis.Multiline = false;
			c_opis.Name = "c_opis";
			c_opis.Opaque = true;
			c_opis.Podswietlona = false;
			c_opis.RysujOdbicie = false;
			c_opis.Size = new Size(259, 26);
			c_opis.TabIndex = 1;
			c_opis.TekstKolor = Color.Black;
			c_opis.TekstZaznaczonyKolor = Color.White;
			c_opis.Text = "jjj";
			c_opis.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
			c_opis.Zaznaczona = false;
			c_opis.ZnakMaski = '•';
			// 
			// forestPanel2
			// 
			forestPanel2.Aktywny = false;
			forestPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			forestPanel2.CausesValidation = false;
			forestPanel2.Cien = 0;
			forestPanel2.CienKolor1 = Color.DimGray;
			forestPanel2.CienKolor2 = Color.DarkGray;
			forestPanel2.Controls.Add(c_zdjecie);
			forestPanel2.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
			forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
			forestPanel2.KatRysowania = 90;
			forestPanel2.Kolor1 = Color.White;
			forestPanel2.Kolor2 = Color.White;
			forestPanel2.KolorKreskowany = null;
			forestPanel2.KolorNajechanoMyszkaTlo1 = null;
			forestPanel2.KolorNajechanoMyszkaTlo2 = null;
			forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
			forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
			forestPanel2.KolorRamki = Color.Black;
			forestPanel2.Location = new Point(0, 0);
			forestPanel2.Margin = new Padding(0);
			forestPanel2.Name = "forestPanel2";
			forestPanel2.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
			forestPanel2.Podswietlony = false;
			forestPanel2.PodswietlonyKolor1 = Color.Orange;
			forestPanel2.PodswietlonyKolor2 = Color.Orange;
			forestPanel2.PodswietlonyKolorRamki = Color.White;
			forestPanel2.PrzezroczystoscCienia = 100;
			forestPanel2.RamkaGrubosc = 0;
			forestPanel2.RamkaZaokraglenie = 0;
			forestPanel2.RysowanieBezGradientu = false;
			forestPanel2.Size = new Size(67, 51);
			forestPanel2.TabIndex = 2;
			// 
			// c_zdjecie
			// 
			c_zdjecie.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			c_zdjecie.BackColor = Color.White;
			c_zdjecie.Enabled = false;
			c_zdjecie.Location = new Point(0, 0);
			c_zdjecie.Name = "c_zdjecie";
			c_zdjecie.PlynnePrzejscie = false;
			c_zdjecie.Size = new Size(67, 51);
			c_zdjecie.Skaluj = true;
			c_zdjecie.TabIndex = 0;
			c_zdjecie.Zdjecie = null;
			// 
			// ForestComboBoxWiersz
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.FromArgb(0, 0, 192);
			Controls.Add(forestPanel1);
			Name = "ForestComboBoxWiersz";
			PosiadaFocus = true;
			Size = new Size(318, 51);
			forestPanel1.ResumeLayout(false);
			forestPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
