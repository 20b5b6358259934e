/*
 * Maps printout XML elements to text components and passes each one its parent. Component types
 * are chosen by element name in StworzKomponent. The other methods create one concrete type each
 * and can be called directly, as table cells do for labels.
 */
using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy {
	public class FabrykaElementowWydruku : IFabrykaElementowWydruku
	{
		public IKomponentTekstowy StworzKomponent(IKomponentTekstowy rodzic, IXPathNavigable navigable)
		{
			XPathNavigator navigator = navigable.CreateNavigator();

			IKomponentTekstowy element = null;
			// The dispatch uses the node's local name, so a namespace prefix does not matter. Any
			// name outside these four throws.
			switch (navigator.LocalName)
			{
				case "box":
					// Each component gets a clone, so the caller's navigator can move on while the
					// component keeps its own position.
					element = StworzKontenerKomponentowTekstowych(rodzic, (IXPathNavigable) navigator.Clone());
					break;
				case "label":
					element = StworzEtykieteTekstowa(rodzic, navigator.Clone());
					break;
				case "table":
					element = StworzTabeleTekstowa(rodzic, navigator.Clone());
					break;
				case "layout":
					element = StworzTabelarycznyKontenerKomponentowTekstowych(rodzic, navigator.Clone());
					break;
				default:
					throw new Exception("Unknown child");
			}

			return element;
		}

		public ITabelaTekstowa StworzTabeleTekstowa(IKomponentTekstowy rodzic, IXPathNavigable navigable)
		{
			return new TabelaTekstowa(rodzic, navigable);
		}

		public ITabelarycznyKontenerKomponentowTekstowych StworzTabelarycznyKontenerKomponentowTekstowych(IKomponentTekstowy rodzic, IXPathNavigable navigable)
		{
			return new TabelarycznyKontenerKomponentowTekstowych(rodzic, navigable);
		}

		public IEtykietaTekstowa StworzEtykieteTekstowa(IKomponentTekstowy rodzic, IXPathNavigable navigable)
		{
			return new EtykietaTekstowaZKodamiSterujacymi(rodzic, navigable);
		}

		public IKontenerKomponentowTekstowych StworzKontenerKomponentowTekstowych(IKomponentTekstowy rodzic, IXPathNavigable node)
		{
			return new KontenerKomponentowTekstowych(rodzic, node);
		}

		public IKontenerKomponentowTekstowych StworzKontenerKomponentowTekstowych(IKomponentTekstowy rodzic)
		{
			return new KontenerKomponentowTekstowych(rodzic);
		}
	}
}
