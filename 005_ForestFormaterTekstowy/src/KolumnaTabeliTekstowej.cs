/*
 * A table column reads cell settings from its XML node through the current table factory and
 * exposes them, presumably for cells in that column.
 */
using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy {
	public class KolumnaTabeliTekstowej : IKolumnaTabeliTekstowej
	{
		private readonly IUstawieniaKomorkiTabeliTekstowej ustawieniaKomorki;

		public KolumnaTabeliTekstowej(IXPathNavigable node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			ustawieniaKomorki = DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocUstawieniaKomorkiTekstowej(node);
		}

		public IUstawieniaKomorkiTabeliTekstowej UstawieniaKomorki
		{
			get { return ustawieniaKomorki; }
		}
	}
}
