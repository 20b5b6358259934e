/*
 * The engine contract renders an XML template to a string. It dispatches nodes to the tag parsers
 * registered by name, holds a shared property dictionary, and substitutes ${name} references in
 * strings.
 */
using System.Xml;
using System.Collections.Generic;

namespace Forest.ParserRaportow {
	public interface ISilnikParsujacy {
		IDictionary<string, IParserTagowXml> SlownikParserowTagow { get; }

		IDictionary<string, object> SlownikWlasciwosci { get; }

		IParserTagowXml DomyslnyParserTagow { get; set; }

		string F_ParsujDokument(string dokumentXml);

		string F_ParsujWezelXml(XmlNode wezelXml);

		void F_DodajParserTagow(IParserTagowXml parserTagow);

		string F_PrzetwarzajWlasciwosci(string wejscie);
	}
}
