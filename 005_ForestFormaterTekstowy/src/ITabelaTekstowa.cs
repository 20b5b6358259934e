/*
 * Defines a text table component that exposes table-wide cell settings, its list of columns and an
 * XML namespace URI.
 */
using System.Collections.Generic;


namespace Forest.FormaterTekstowy
{
	public interface ITabelaTekstowa : IKomponentTekstowy
	{
		#region Properties

		IUstawieniaKomorkiTabeliTekstowej UstawieniaKomorki { get; }
		IList<IKolumnaTabeliTekstowej> Kolumny { get; }
		string XmlNamespaceURI { get; }

		#endregion
	}
}
