/*
 * Declares a factory that builds the text components of a printout from XPath-navigable XML nodes,
 * each attached to a given parent component, including labels, containers, tables and tabular
 * containers.
 */
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{  
   public interface IFabrykaElementowWydruku
	{
		IKomponentTekstowy StworzKomponent(IKomponentTekstowy rodzic, IXPathNavigable navigable);
		IEtykietaTekstowa StworzEtykieteTekstowa(IKomponentTekstowy rodzic, IXPathNavigable navigable);
		IKontenerKomponentowTekstowych StworzKontenerKomponentowTekstowych(IKomponentTekstowy rodzic, IXPathNavigable node);
		ITabelaTekstowa StworzTabeleTekstowa(IKomponentTekstowy rodzic, IXPathNavigable navigable);
		ITabelarycznyKontenerKomponentowTekstowych StworzTabelarycznyKontenerKomponentowTekstowych(IKomponentTekstowy rodzic, IXPathNavigable navigable);
		/// <summary>
		/// This overload takes no node, so the container it returns is built from the parent alone.
		/// </summary>
		IKontenerKomponentowTekstowych StworzKontenerKomponentowTekstowych(IKomponentTekstowy rodzic);
	}
}
