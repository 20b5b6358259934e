using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Forest.ParserRaportow.Parsery {
	/// <summary>
	/// Domyślny parser tagów obsługujący węzły wszelkiego typu. Na wyjściu
	/// wyrzuca zaczytany XML po wykonaniu na nim rekurencji.
	/// </summary>
	public class ParserTagowDomyslny : IParserTagowXml {
		private ISilnikParsujacy parsingEngine;

		public ParserTagowDomyslny(ISilnikParsujacy silnikParsujacy) {
			if (silnikParsujacy == null) {
				throw new ArgumentNullException("silnikParsujacy");
			}

			this.parsingEngine = silnikParsujacy;
		}

		public string F_ParsujWezelXml(XmlNode wezelXml) {
			if (wezelXml == null) {
				throw new ArgumentNullException("wezelXml");
			}

			// Non-element nodes are copied as OuterXml writes them, with no property substitution.
			if (wezelXml.NodeType == XmlNodeType.Text ||
				wezelXml.NodeType == XmlNodeType.Comment ||
				wezelXml.NodeType == XmlNodeType.Whitespace ||
				wezelXml.NodeType == XmlNodeType.XmlDeclaration ||
				wezelXml.NodeType == XmlNodeType.CDATA ||
				wezelXml.NodeType == XmlNodeType.ProcessingInstruction ||
				wezelXml.NodeType == XmlNodeType.DocumentType) {
				return wezelXml.OuterXml;
			}

			// bierzemy zewnętrzny XML
			//    <table attr1="val1" attr2="val2">zawartość</table>
			string outerXml = wezelXml.OuterXml;

			// i pozyskujemy od strony lewej element początkowy
			//    <table attr1="val1" attr2="val2">
			int stopIndex = outerXml.IndexOf('>');
			// An element's OuterXml starts with its start tag, so the first '>' ends it. For <a/>
			// this is the whole element.
			StringBuilder resultStringBuilder = new StringBuilder(outerXml.Substring(0, stopIndex + 1));

			// przechodzimy wszystkie dzieci, parsujemy je, dopisujemy do bufora
			if (wezelXml.HasChildNodes) {
				foreach (XmlNode childNode in wezelXml.ChildNodes) {
					resultStringBuilder.Append(parsingEngine.F_ParsujWezelXml(childNode));
				}
			}

			// gdy element końcowy istnieje tj. np. <tag></tag>, a nie <tag/>
			if (!Regex.IsMatch(outerXml, ".+/\\s*>$")) {
				// ostatnia pozycja symbolu '<' - jest to początek elementu końcowego
				int resultIndex = outerXml.LastIndexOf('<');
				// bierzemy element końcowy
				string closingXmlTag = outerXml.Substring(resultIndex);
				// i również dopisujemy do bufora
				resultStringBuilder.Append(closingXmlTag);
			}

			// zwracamy bufor w postaci stringu
			return resultStringBuilder.ToString();
		}

		public ICollection<string> ObslugiwaneTagi {
			// Claims no tags. The engine uses this parser as the fallback for every unmatched
			// node.
			get { return new string[0]; }
		}
	}
}
