/*
 * A tag parser lists its tag names and renders one node.
 */
using System.Xml;
using System.Collections.Generic;

namespace Forest.ParserRaportow {
	public interface IParserTagowXml {
		ICollection<string> ObslugiwaneTagi { get; }
		string F_ParsujWezelXml(XmlNode wezelXml);
	}
}
