/*
 * An owner-drawn, non-focusable label that keeps its own text and paints it itself, with left,
 * centre or right alignment, optional masking, a selection bar, a mirrored reflection, font
 * shrinking, an ellipsis, or word wrapping up to a line cap. The setters for text, alignment,
 * selection, multiline, line cap and selected-text colour route through F_odswiez, which
 * recomputes Height and invalidates; OnResize applies the same height rule. OnPaint measures the
 * text once, then takes one of three paths: text that fits, single-line overflow, or multiline
 * lines built by F_zwrocLinie. When layout is initialised, the font family is taken from the
 * global GUI settings unless NadpiszCzcionke is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Common;
using Common.Global;
using Control = System.Windows.Forms.Control;

namespace MiviNor
{
	[DefaultEvent("Click")]
	public class ForestLabel : Label
	{
		/// <summary>
		/// Chooses both the x position of the selection bar and the TextFormatFlags used by every
		/// drawing branch in OnPaint.
		/// </summary>
		public enum WyrownanieTekstuEnum
		{
			Lewo,
			Srodek,
			Prawo
		}

		private WyrownanieTekstuEnum m_wyrownanieTekstu = WyrownanieTekstuEnum.Lewo;
		public WyrownanieTekstuEnum WyrownanieTekstu
		{
			get { return m_wyrownanieTekstu; }
			set
			{
				m_wyrownanieTekstu = value;
				F_odswiez();
			}
		}

		/// <summary>
		/// When true, InitLayout keeps the font set on the control instead of switching to the
		/// global family; the setter does not refresh the control.
		/// </summary>
		private bool m_nadpiszCzcionke = false;
		public bool NadpiszCzcionke
		{
			get { return m_nadpiszCzcionke; }
			set { m_nadpiszCzcionke = value; }
		}

		/// <summary>
		/// Starts disabled and out of the tab order, with a transparent, double-buffered
		/// background. OnPaint never calls the base Label painting, so all visible output comes
		/// from this class.
		/// </summary>
		public ForestLabel()
		{
			this.TabStop = false;
			this.Enabled = false;
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true); // transparency for labels
			this.DoubleBuffered = true; //reduce flicker on resizing
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.BackColor = System.Drawing.Color.Transparent;
			this.CausesValidation = true;
		}

		private bool m_opaque = true;
		public bool Opaque
		{
			get { return m_opaque; }
			set { }
		}


		/// <summary>
		/// Every assignment stores false, so the getter always reports false; assigning true only
		/// snaps Height to one font line.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get
			{
				return m_autoSize;
			}
			set
			{
				m_autoSize = false;
				if (value)
				{
					this.Height = this.Font.Height;
				}
			}
		}

		private bool m_autoSize = false;
		/// <summary>
		/// Only switches the text colour to TekstZaznaczonyKolor; the setter does not invalidate,
		/// so the change appears on the next repaint.
		/// </summary>
		private bool m_podswietlona;
		public bool Podswietlona
		{
			get
			{
				return m_podswietlona;
			}
			set
			{
				m_podswietlona = value;
			}
		}

		/// <summary>
		/// Measures any string in the current Font through Funkcje; wrapping and ellipsis fitting
		/// both rely on it.
		/// </summary>
		private int F_zwrocSzerokoscTekstu(string tekst)
		{
			return Funkcje.F_zwrocSzerokoscTekstu(tekst, this.Font);
		}

		/// <summary>
		/// Measures the unmasked Text in the given font, so the font-shrinking loop in OnPaint
		/// sizes masked text by its plain width.
		/// </summary>
		public int F_zwrocSzerokoscTekstu(System.Drawing.Font font)
		{
			return Funkcje.F_zwrocSzerokoscTekstu(Text, font);
		}

		/// <summary>
		/// Measures the masked or plain text on a throwaway control's Graphics. NoPrefix keeps
		/// '&amp;' literal, and the zero proposed size puts no width limit on the measurement;
		/// OnPaint compares this width with Width to pick its branch.
		/// </summary>
		public int F_zwrocSzerokoscTekstu()
		{
			Control control = new Control();
			System.Drawing.Graphics g = control.CreateGraphics();
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			int price;
			if (m_maskujTekst)
			{
				price = System.Windows.Forms.TextRenderer.MeasureText(g, F_zwrocZamaskowany(), this.Font, new System.Drawing.Size(0, 0), TextFormatFlags.NoPrefix).Width;
			}
			else
			{
				price = System.Windows.Forms.TextRenderer.MeasureText(g, Text, this.Font, new System.Drawing.Size(0, 0), TextFormatFlags.NoPrefix).Width;
			}
			g.Dispose();
			control.Dispose();
			return price;
		}

		/// <summary>
		/// Draws a gradient bar behind the text; it does not affect the text colour, which
		/// Podswietlona controls.
		/// </summary>
		private bool m_zaznaczona;
		public bool Zaznaczona
		{
			get { return m_zaznaczona; }
			set
			{
				m_zaznaczona = value;
				F_odswiez();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			F_odswiez();
		}

		/// <summary>
		/// For multiline text, Height becomes wrapped lines times line height, for example 3 lines
		/// at 15 px gives 45. Otherwise Height is one line, unless a reflection is drawn, in which
		/// case OnPaint sets it to two lines.
		/// </summary>
		private void F_odswiez()
		{
			if (m_text != null && m_multiline)
			{
				var listaLinii = F_zwrocLinie();
				Height = listaLinii.Count * Font.Height;
			}
			else if (!m_rysujOdbicie)
			{
				Height = Font.Height;
			}

			Invalidate(false);
		}

		/// <summary>
		/// Top colour of the selection gradient; the setter does not repaint.
		/// </summary>
		private System.Drawing.Color m_kolorZaznaczenia = System.Drawing.Color.Gainsboro;
		public System.Drawing.Color KolorZaznaczenia
		{
			get { return m_kolorZaznaczenia; }
			set { m_kolorZaznaczenia = value; }
		}


		private bool m_multiline;
		public bool Multiline
		{
			get
			{
				return m_multiline;
			}
			set
			{
				m_multiline = value;
				F_odswiez();
			}
		}

		/// <summary>
		/// The text lives only in this field, and equal assignments return early, so they cause no
		/// height recalculation.
		/// </summary>
		private string m_text = "Forest Label";
		[Bindable(true)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				if (m_text != value)
				{
					m_text = value;
					F_odswiez();
				}
			}
		}

		private System.Drawing.Color m_tekstKolor = System.Drawing.Color.Black;
		public System.Drawing.Color TekstKolor
		{
			get { return m_tekstKolor; }
			set { m_tekstKolor = value; }
		}

		private System.Drawing.Color m_tekstZaznaczonyKolor = System.Drawing.Color.White;
		public System.Drawing.Color TekstZaznaczonyKolor
		{
			get { return m_tekstZaznaczonyKolor; }
			set
			{
				m_tekstZaznaczonyKolor = value;
				F_odswiez();
			}
		}

		/// <summary>
		/// Reapplies the F_odswiez height rule, so a height set by layout or the designer is
		/// replaced by the text-derived one.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (m_text != null && m_multiline)
			{
				var listaLinii = F_zwrocLinie();
				Height = listaLinii.Count * Font.Height;
			}
			else if (!m_rysujOdbicie)
			{
				Height = Font.Height;
			}
			this.Invalidate(false);
		}

		private int m_marginesZaznaczenia = 5;

		private bool m_maskujTekst;
		public bool MaskujTekst
		{
			get { return m_maskujTekst; }
			set { m_maskujTekst = value; }
		}

		private char m_znakMaski = '•';
		public char ZnakMaski
		{
			get { return m_znakMaski; }
			set { m_znakMaski = value; }
		}

		private string F_zwrocZamaskowany()
		{
			var tekst = Text.Replace('\u00A0'.ToString(), ""); // NBSP znajdź.wklej
			var tekstZamaskowany = string.Empty;
			for (var i = 0; i < tekst.Length; i++)
			{
				tekstZamaskowany += m_znakMaski;
			}
			tekst = tekstZamaskowany;
			return tekst;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			System.Drawing.Graphics g = pevent.Graphics;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

			int szerokoscTekstu;
			// The margin is reset on every paint, so the selection rectangles below start at the
			// text edge.
			m_marginesZaznaczenia = 0;
			szerokoscTekstu = F_zwrocSzerokoscTekstu();

			// A reflection is drawn only for single-line text. It doubles the height and draws the
			// text sheared, flipped and squashed to 0.6 with a grey-to-black vertical gradient;
			// the transform is reset before normal drawing.
			if (m_rysujOdbicie && m_multiline == false)
			{
				this.Height = this.Font.Height * 2;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				System.Drawing.Drawing2D.Matrix mx = new System.Drawing.Drawing2D.Matrix(1, 0.01f, 1, 1, 1, 1);
				System.Drawing.SizeF rozmiarOdbicia = F_zwrocRozmiarOdbicia();
				mx.Translate(-this.Font.Height / 1.1f, rozmiarOdbicia.Height + this.Font.Height / 3);
				mx.Scale(1, -0.6f);
				g.Transform = mx;
				System.Drawing.Drawing2D.LinearGradientBrush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.Gray, System.Drawing.Color.Black, 90.0F);
				g.DrawString(m_maskujTekst ? F_zwrocZamaskowany() : m_text, this.Font, gradientBrush, new System.Drawing.Rectangle(0, 0, this.Width, Height));
				g.ResetTransform();
				gradientBrush.Dispose();
				mx.Dispose();
			}

			// The bar is as wide as the text minus 2 px and one line tall. For example, with
			// centre alignment, Width 100 and text width 60, it starts at x = 20 and is 58 px
			// wide.
			if (m_zaznaczona)
			{
				System.Drawing.Brush gradientBrush = null;
				var ciemniejszyKolor = Funkcje.F_zwrocKolor(m_kolorZaznaczenia, -20, -20, -20);
				if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
				{
					var rect = new System.Drawing.Rectangle(m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, this.Font.Height);
					gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, m_kolorZaznaczenia, ciemniejszyKolor, 90.0F);
					g.FillRectangle(gradientBrush, rect);
				}
				else if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
				{

					var rect = new System.Drawing.Rectangle((Width - szerokoscTekstu) / 2 + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, this.Font.Height);
					gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, m_kolorZaznaczenia, ciemniejszyKolor, 90.0F);
					g.FillRectangle(gradientBrush, rect);
				}
				else
				{
					var rect = new System.Drawing.Rectangle(this.Width - szerokoscTekstu + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, this.Font.Height);
					gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, m_kolorZaznaczenia, ciemniejszyKolor, 90.0F);
					g.FillRectangle(gradientBrush, rect);
				}
				gradientBrush.Dispose();
			}

			System.Drawing.Color kolor;
			if (m_podswietlona)
			{
				kolor = m_tekstZaznaczonyKolor;
			}
			else
			{
				kolor = m_tekstKolor;
			}
			string text = Text;
			if (m_maskujTekst)
			{
				text = F_zwrocZamaskowany();
			}

			// The check uses the full unwrapped width, so multiline text narrow enough for one row
			// also ends here.
			if (szerokoscTekstu <= this.Width)
			{
				if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
				{
					System.Windows.Forms.TextRenderer.DrawText(g, text, this.Font, new System.Drawing.Rectangle(0, 0, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix);
				}
				else if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
				{
					// Both halves of the x expression are equal, so x is 0; the HorizontalCenter
					// flag does the centring.
					System.Windows.Forms.TextRenderer.DrawText(g, text, this.Font, new System.Drawing.Rectangle((Width - szerokoscTekstu) / 2 - (Width - szerokoscTekstu) / 2, 0, this.Width, this.Height), kolor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
				}
				else
				{
					System.Windows.Forms.TextRenderer.DrawText(g, text, this.Font, new System.Drawing.Rectangle(0, 0, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
				}
				return;
			}

			if (m_multiline == false)
			{
				var f = this.Font;
				// Shrinks the font one point at a time until the text fits within Width minus 10.
				// For example, 150 px text at size 12 in a 100 px label tries size 11, then 10,
				// and so on. If the size falls below 1, nothing is drawn.
				if (m_skalujFont)
				{
					var w = F_zwrocSzerokoscTekstu(f);
					float size = f.Size;
					while (w > this.Width - 10)
					{
						size--;
						if (size < 1)
						{
							return;
						}
						f = new System.Drawing.Font(f.FontFamily, size, f.Style);
						w = F_zwrocSzerokoscTekstu(f);
					}
				}
				else
				{
					// Plain text is replaced by its ellipsis version here; masked text keeps its
					// mask.
					if (!m_maskujTekst)
					{
						text = F_zwrocSkroconyTekst();
					}
				}
				if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
				{
					System.Windows.Forms.TextRenderer.DrawText(g, text, f, new System.Drawing.Rectangle(0, 0, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix);
				}
				else if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
				{
					System.Windows.Forms.TextRenderer.DrawText(g, text, f, new System.Drawing.Rectangle(0, 0, this.Width, this.Height), kolor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
				}
				else
				{
					// This branch runs only when the text is wider than Width, so p is clamped to
					// 0 here.
					int p = this.Width - szerokoscTekstu;
					if (p < 0) { p = 0; }
					System.Windows.Forms.TextRenderer.DrawText(g, text, f, new System.Drawing.Rectangle(p, 0, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
				}
				return;
			}

			// Only the first MaxLinii lines are drawn, while F_odswiez sizes Height for all of
			// them.
			var listaLinii = F_zwrocLinie();
			var iloscLinii = listaLinii.Count;
			if (iloscLinii > m_maxLinii) iloscLinii = m_maxLinii;

			for (int i = 0; i < iloscLinii; i++)
			{
				if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
				{
					System.Windows.Forms.TextRenderer.DrawText(g, listaLinii[i], this.Font, new System.Drawing.Rectangle(0, i * this.Font.Height, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix);
				}
				else if (m_wyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
				{
					szerokoscTekstu = F_zwrocSzerokoscTekstu(listaLinii[i]);
					System.Windows.Forms.TextRenderer.DrawText(g, listaLinii[i], this.Font, new System.Drawing.Rectangle(0, i * this.Font.Height, this.Width, this.Font.Height), kolor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
				}
				else
				{
					szerokoscTekstu = F_zwrocSzerokoscTekstu(listaLinii[i]);
					System.Windows.Forms.TextRenderer.DrawText(g, listaLinii[i], this.Font, new System.Drawing.Rectangle(0, i * this.Font.Height, this.Width, this.Height), kolor, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
				}
			}
		}

		private bool m_skalujFont = false;
		public bool SkalujFont
		{
			get { return m_skalujFont; }
			set { m_skalujFont = value; }
		}

		private bool m_rysujOdbicie;
		public bool RysujOdbicie
		{
			get { return m_rysujOdbicie; }
			set { m_rysujOdbicie = value; }
		}

		/// <summary>
		/// Measures the unmasked text with GDI+ MeasureString; OnPaint uses the height to shift the
		/// flipped reflection down.
		/// </summary>
		private System.Drawing.SizeF F_zwrocRozmiarOdbicia()
		{
			Control control = new Control();
			System.Drawing.Graphics g = control.CreateGraphics();
			System.Drawing.Drawing2D.Matrix mx = new System.Drawing.Drawing2D.Matrix(1, 0, 1, 1, 1, 1);
			mx.Scale(1, -0.6f);
			var rozmiar = g.MeasureString(m_text, this.Font);
			mx.Dispose();
			g.Dispose();
			control.Dispose();
			return rozmiar;
		}

		private int m_maxLinii = 10;
		public int MaxLinii
		{
			get
			{
				return m_maxLinii;
			}
			set
			{
				m_maxLinii = value;
				F_odswiez();
			}
		}

		/// <summary>
		/// Returns 1 for single-line mode, otherwise the uncapped count of wrapped lines.
		/// </summary>
		public int F_zwrocIloscLiniiTekstu()
		{
			if (m_multiline == false) return 1;
			var listaLinii = F_zwrocLinie();
			return listaLinii.Count;
		}

		/// <summary>
		/// Greedy word wrap on spaces: words are appended with a trailing space until the buffer
		/// plus the next word is wider than Width. A word holding "\r\n" closes the current line
		/// and adds an empty line, so "a\r\nb" yields "a", "" and "b ".
		/// </summary>
		private List<string> F_zwrocLinie()
		{
			var rys = new List<string>();

			var linie = (m_maskujTekst ? F_zwrocZamaskowany() : Text).Split(' ');
			var bufor = string.Empty;
			for (int i = 0; i < linie.Length; i++)
			{
				string element = linie[i];
				if (element.Contains("\r\n"))
				{
					int pozycja = element.IndexOf("\r\n");
					bufor += element.Substring(0, pozycja);
					if (element.Length > 2)
					{
						element = element.Substring(pozycja + 2, element.Length - pozycja - 2);
					}
					rys.Add(bufor);
					bufor = string.Empty;
					rys.Add(string.Empty);
				}
				if (F_zwrocSzerokoscTekstu(bufor + " " + element) > Width)
				{
					rys.Add(bufor);
					bufor = element + " ";
				}
				else
				{
					bufor += element + " ";
				}
			}

			rys.Add(bufor);
			return rys;
		}


		/// <summary>
		/// Tries ever-shorter prefixes with "..." appended and returns the first that fits. For
		/// example, "Hello" tries "Hello...", then "Hell...". If none fits, the full Text is
		/// returned.
		/// </summary>
		private string F_zwrocSkroconyTekst()
		{
			for (int i = Text.Length; i > 0; i--)
			{
				var tekst = Text.Substring(0, i);
				tekst += "...";
				if (F_zwrocSzerokoscTekstu(tekst) <= this.Width)
				{
					return tekst;
				}
			}
			return Text;
		}

		/// <summary>
		/// The global font family is applied here, once layout is initialised, keeping the current
		/// size and style.
		/// </summary>
		protected override void InitLayout()
		{
			base.InitLayout();

			if (this.NadpiszCzcionke == false)
			{
				this.UstawCzcionke(this, GuiGlobalneUstawienia.Instance.CzcionkaTyp);
			}
		}

		/// <summary>
		/// Reads size and style from the given control but always assigns the new font to this
		/// label.
		/// </summary>
		public virtual void UstawCzcionke(Control control, string czcionkaTyp)
		{
			var fontSize = control.Font.Size;
			var fontStyle = control.Font.Style;
			this.Font = new System.Drawing.Font(czcionkaTyp, fontSize, fontStyle);
		}
	}
}
