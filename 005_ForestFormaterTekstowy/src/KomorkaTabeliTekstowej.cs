/*
 * A table cell joins inherited cell settings with the settings on its own node. It then builds a
 * configured label from the same node and wraps that label in a frame. The frame then supplies the
 * cell's size, position and drawing.
 */
using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy {
	public class KomorkaTabeliTekstowej : KomponentTekstowy, IKomorkaTabeliTekstowej
	{
		private IUstawieniaKomorkiTabeliTekstowej ustawieniaKomorki;
		private IRamkaTekstowa ramkaTekstowa;

		public KomorkaTabeliTekstowej(IUstawieniaKomorkiTabeliTekstowej ustawienia, IXPathNavigable node) : base(null)
		{
			if (ustawienia == null)
				throw new ArgumentNullException("ustawienia");
			if (node == null)
				throw new ArgumentNullException("node");

			IUstawieniaKomorkiTabeliTekstowej settings =
			DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocUstawieniaKomorkiTekstowej(node);
			// The node's own settings are combined with the settings passed in, and the combined
			// result configures everything below.
			ustawieniaKomorki = ustawienia.Polacz(settings);

			IEtykietaTekstowa etykietaTekstowa = DostawcaFabrykiElementowWydruku.FabrykaElementow.StworzEtykieteTekstowa(null, node);

			// The same value is set as minimum and maximum, which fixes the width. A missing value
			// gives 0, which the label treats as unbounded.
			etykietaTekstowa.MinSzerokosc = etykietaTekstowa.MaxSzerokosc = ustawieniaKomorki.Szerokosc ?? 0;
			etykietaTekstowa.MaxWysokosc = ustawieniaKomorki.MaksymalnaWysokosc ?? 0;
			// Set after the size limits because this setter re-runs the label layout.
			etykietaTekstowa.WyrownanieTekstu = ustawieniaKomorki.WyrownanieTekstu ?? 0;
			sekwencjaPrzed = etykietaTekstowa.SekwencjaPrzed = ustawieniaKomorki.SekwencjaSterujacaPrzed;
			sekwencjaPo = etykietaTekstowa.SekwencjaPo = ustawieniaKomorki.SekwencjaSterujacaPo;
			// Built last because the frame draws the label when it is constructed. Any label
			// changes made after this point would not show.
			ramkaTekstowa =
				DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocRamkeTekstowa(ustawieniaKomorki.FlagiRamki ?? 0, etykietaTekstowa);
			width = ramkaTekstowa.Szerokosc;
			height = ramkaTekstowa.Wysokosc;
		}

		/// <summary>
		/// Position and minimum height go through to the frame, which rebuilds itself when the
		/// minimum height changes.
		/// </summary>
		public override int X
		{
			get { return ramkaTekstowa.X; }
			set { ramkaTekstowa.X = value; }
		}

		public override int Y
		{
			get { return ramkaTekstowa.Y; }
			set { ramkaTekstowa.Y = value; }
		}

		public override int MinWysokosc
		{
			get { return ramkaTekstowa.MinWysokosc; }
			set { ramkaTekstowa.MinWysokosc = value; }
		}

		public override void F_Rysuj(IGrafikaTekstowa g)
		{
			ramkaTekstowa.F_Rysuj(g);
		}
	}
}
