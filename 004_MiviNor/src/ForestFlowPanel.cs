/*
 * A panel that stacks its rows top to bottom inside an inner panel, c_panel, which fills it.
 * Controls added to the outer panel are moved into c_panel, stretched to the outer width and
 * placed one under another. The stack is recomputed whenever a control is added, the panel is
 * resized, or a moved row changes size. Colour, border and highlight properties are passed through
 * to c_panel, so they change the inner panel's look. Click and mouse enter/leave on c_panel are
 * re-raised as the outer panel's own events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MiviNor
{
	public class ForestFlowPanel : ForestPanel
	{
		private IContainer components = null;
		private ForestPanel c_panel;

		public ForestFlowPanel()
		{
			InitializeComponent();

			// Adding c_panel also runs OnControlAdded, which is why that method skips c_panel
			// itself.
			Controls.Add(c_panel);

			c_panel.Click += new EventHandler(c_panel_Click);
			c_panel.MouseEnter += new EventHandler(c_panel_MouseEnter);
			c_panel.MouseLeave += new EventHandler(c_panel_MouseLeave);

			c_panel.Enabled = true;
			Enabled = true;


			RamkaGrubosc = 0;
			RamkaZaokraglenie = 0;
		}

		private void c_panel_MouseLeave(object sender, EventArgs e)
		{
			// This calls the base handlers so that subscribers to the outer panel receive the
			// inner panel's mouse and click events.
			base.OnMouseLeave(e);
		}

		private void c_panel_MouseEnter(object sender, EventArgs e)
		{
			base.OnMouseEnter(e);
		}

		private void c_panel_Click(object sender, EventArgs e)
		{
			base.OnClick(e);
		}

		public override Color KolorRamki
		{
			get { return c_panel.KolorRamki; }
			set { c_panel.KolorRamki = value; }
		}

		public override Color Kolor1
		{
			get { return c_panel.Kolor1; }
			set { c_panel.Kolor1 = value; }
		}

		public override Color Kolor2
		{
			get { return c_panel.Kolor2; }
			set { c_panel.Kolor2 = value; }
		}

		public override int RamkaZaokraglenie
		{
			get { return c_panel.RamkaZaokraglenie; }
			set { c_panel.RamkaZaokraglenie = value; }
		}

		public override int RamkaGrubosc
		{
			get { return c_panel.RamkaGrubosc; }
			set { c_panel.RamkaGrubosc = value; }
		}

		public override bool Podswietlony
		{
			get { return c_panel.Podswietlony; }
			set { c_panel.Podswietlony = value; }
		}

		public override Color PodswietlonyKolorRamki
		{
			get
			{
				return c_panel.PodswietlonyKolorRamki;
			}
			set
			{
				c_panel.PodswietlonyKolorRamki = value;
			}
		}

		public override Color PodswietlonyKolor1
		{
			get { return c_panel.PodswietlonyKolor1; }
			set { c_panel.PodswietlonyKolor1 = value; }
		}

		public override Color PodswietlonyKolor2
		{
			get { return c_panel.PodswietlonyKolor2; }
			set { c_panel.PodswietlonyKolor2 = value; }
		}

		/// <summary>
		/// Rows added directly through Wiersze go into c_panel without passing through
		/// OnControlAdded. They are not stacked or subscribed to SizeChanged until the next layout
		/// pass.
		/// </summary>
		public ControlCollection Wiersze
		{
			get { return c_panel.Controls; }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			// Each newly added control is moved into c_panel and watched for size changes, so a
			// row that grows or shrinks pushes the rows below it.
			foreach (Control kontrolka in Controls)
			{
				if (kontrolka != c_panel)
				{
					c_panel.Controls.Add(kontrolka);
					kontrolka.SizeChanged += new EventHandler(kontrolka_SizeChanged);
				}
			}

			// This stacks rows by their current heights. For example, rows 51 and 30 high land at
			// y = 0 and y = 51.
			int pozycja = 0;
			foreach (Control kontrolka in c_panel.Controls)
			{
				kontrolka.Width = Width;
				kontrolka.Location = new Point(0, pozycja);
				pozycja += kontrolka.Height;
			}

			base.OnControlAdded(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			int pozycja = 0;
			foreach (Control kontrolka in c_panel.Controls)
			{
				kontrolka.Width = Width;
				kontrolka.Location = new Point(0, pozycja);
				pozycja += kontrolka.Height;
			}
		}

		private void kontrolka_SizeChanged(object sender, EventArgs e)
		{
			// One row's change of height moves all rows below it, so the whole stack is laid out
			// again.
			int pozycja = 0;
			foreach (Control kontrolka in c_panel.Controls)
			{
				kontrolka.Width = Width;
				kontrolka.Location = new Point(0, pozycja);
				pozycja += kontrolka.Height;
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

		private void InitializeComponent()
		{
			c_panel = new ForestPanel();
			SuspendLayout();
			// 
			// c_panel
			// 
			c_panel.BackColor = Color.Transparent;
			c_panel.Dock = DockStyle.Fill;
			c_panel.KatRysowania = 0;
			c_panel.Kolor1 = Color.LightSkyBlue;
			c_panel.Kolor2 = Color.CornflowerBlue;
			c_panel.KolorRamki = Color.Black;
			c_panel.Location = new Point(0, 0);
			c_panel.Name = "c_panel";
			c_panel.RamkaGrubosc = 0;
			c_panel.RamkaZaokraglenie = 0;
			c_panel.Size = new Size(380, 342);
			c_panel.TabIndex = 0;
			// 
			// ForestFlowPanel
			// 
			BackColor = Color.White;
			Size = new Size(380, 342);
			ResumeLayout(false);
		}
	}
}
