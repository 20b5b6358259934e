/*
 * Creates the default concrete table elements, each method building one type straight from its
 * arguments. It is installed through DostawcaFabrykiElementowTabeliTekstowej. The row and frame
 * methods pass their arguments to the constructors in swapped order.
 */
using System.Xml.XPath;

namespace Forest.FormaterTekstowy {
	/// <summary>
	/// Zapewnia operacje tworzenia elementów tabeli tekstowej.
	/// </summary>
	internal class FabrykaElementowTabeliTekstowej : IFabrykaElementowTabeliTekstowej {
		public IKomorkaTabeliTekstowej ZwrocKomorkeTabeliTekstowej(
		IUstawieniaKomorkiTabeliTekstowej ustawieniaKomorki, IXPathNavigable node) {
			return new KomorkaTabeliTekstowej(ustawieniaKomorki, node);
		}

		public IUstawieniaKomorkiTabeliTekstowej ZwrocUstawieniaKomorkiTekstowej(IXPathNavigable node) {
			return new UstawieniaKomorkiTabeliTekstowej(node);
		}

		public IKolumnaTabeliTekstowej ZwrocKolumneTabeliTekstowej(IXPathNavigable xmlNode) {
			return new KolumnaTabeliTekstowej(xmlNode);
		}

		public IWierszTabeliTekstowej ZwrocWierszTabeliTekstowej(IXPathNavigable node, ITabelaTekstowa tabela) {
			return new WierszTabeliTekstowej(tabela, node);
		}

		public IRamkaTekstowa ZwrocRamkeTekstowa(FlagiRamki flagiRamki, IKomponentTekstowy komponent) {
			return new RamkaTekstowa(komponent, flagiRamki);
		}
	}
}
