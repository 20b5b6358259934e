/*
 * Drives the rendering of an XML template. Each node goes to the tag parser registered for its
 * local name when it lies in the engine's namespace, and to the default parser otherwise. Tag
 * parsers call back into F_ParsujWezelXml for their children, so rendering recurses through the
 * engine. The parsers share state through the property dictionary, whose ${name} references
 * F_PrzetwarzajWlasciwosci substitutes into strings.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using System.Xml;

using Forest.ParserRaportow.Parsery;

using log4net;

namespace Forest.ParserRaportow {
	public class SilnikParsujacy : ISilnikParsujacy {

		/// <summary>
		/// Tags must be in this namespace to reach a registered parser.
		/// </summary>
		public static readonly string SilnikParsujacyXmlNamespace = "http://www.insert.com.pl/PrintDataSource";
		
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Maps a local name to its parser; each tag has exactly one parser.
		/// </summary>
		private IDictionary<string, IParserTagowXml> tagParsersDictionary = new Dictionary<string, IParserTagowXml>();

		/// <summary>
		/// Shared by all parsers, for example property values, row_number and element_number.
		/// </summary>
		private IDictionary<string, object> propertiesDictionary = new Dictionary<string, object>();

		public IDictionary<string, IParserTagowXml> SlownikParserowTagow {
			get { return tagParsersDictionary; }
		}

		private IParserTagowXml defaultTagParser;
		public IParserTagowXml DomyslnyParserTagow {
			get { return defaultTagParser; }
			set { defaultTagParser = value; }
		}

		public IDictionary<string, object> SlownikWlasciwosci {
			get { return propertiesDictionary; }
		}

		/// <summary>
		/// The name may hold word characters, parentheses and commas, so "${column_data(q,Id)}"
		/// matches with the name "column_data(q,Id)".
		/// </summary>
		private readonly Regex propertyPattern = new Regex(@"\$\{(?<name>[\w\(\),]+)\}");

		/// <summary>
		/// Registers eleven distinct tag names across four parsers. Each parser gets this engine as
		/// a back reference, and the database tags need a connectionString tag unless one is passed
		/// here.
		/// </summary>
		public static SilnikParsujacy F_ZwrocDomyslnySilnikParsujacy(IDictionary<string, object> slownikObiektow, string connectionString = null) {
			SilnikParsujacy result = new SilnikParsujacy();

			result.DomyslnyParserTagow = new ParserTagowDomyslny(result);
			
			result.F_DodajParserTagow(new PaserTagowObiektow(slownikObiektow, result));

			ParserTagowBazy parserTagownBazy = new ParserTagowBazy(result, connectionString);
			parserTagownBazy.DostawcaPolaczeniaSql = new DostawcaPolaczeniaSql();
			result.F_DodajParserTagow(parserTagownBazy);

			result.F_DodajParserTagow(new ParserTagowWlasciwosci(result));
			
			result.F_DodajParserTagow(new ParserTaguGlownego(result));

			return result;
		}

		public string F_PrzetwarzajWlasciwosci(string wejscie) {
			if (wejscie == null) {
				throw new ArgumentNullException("wejscie");
			}

			return propertyPattern.Replace(wejscie, PropertyMatchEvaluator);
		}

		/// <summary>
		/// With id stored as 5, "WHERE id=${id}" becomes "WHERE id=5". An unknown "${x}" is left
		/// unchanged.
		/// </summary>
		private string PropertyMatchEvaluator(Match match) {
			string member = match.Groups["name"].Value;
			if (propertiesDictionary.ContainsKey(member)) {
				return propertiesDictionary[member].ToString();
			}
			else {
				return match.Value;
			}
		}

		public string F_ParsujDokument(string dokumentXml) {
			using (Stream dokument = new MemoryStream(Encoding.UTF8.GetBytes(dokumentXml))) {
				return F_ParsujDokument(dokument);
			}
		}

		public string F_ParsujDokument(Stream dokumentStream) {
			if (dokumentStream == null) {
				throw new ArgumentNullException("dokument");
			}

			XmlDocument xmlDocument = new XmlDocument();
			try {
				XmlTextReader xmlTextReader = new XmlTextReader(dokumentStream);
				// Whitespace-only nodes are dropped while loading, so they never reach the output.
				xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
				xmlDocument.Load(xmlTextReader);
			}
			catch (XmlException ex) {
				throw new ArgumentException("Invalid document", ex);
			}

			StringBuilder resultStringBuilder = new StringBuilder();

			// Top-level children include the XML declaration as well as the root element.
			foreach (XmlNode node in xmlDocument.ChildNodes) {
				resultStringBuilder.Append(F_ParsujWezelXml(node));
			}

			return resultStringBuilder.ToString();
		}

		public string F_ParsujWezelXml(XmlNode wezelXml) {
			string localName = wezelXml.LocalName;
			string namespaceURI = wezelXml.NamespaceURI;
			string result = null;
			try {
				// A node is dispatched to a parser only when both the namespace and a registered
				// local name match.
				if (namespaceURI == SilnikParsujacyXmlNamespace && tagParsersDictionary.ContainsKey(localName)) {
					result = tagParsersDictionary[localName].F_ParsujWezelXml(wezelXml);
				}
				else {
					result = defaultTagParser.F_ParsujWezelXml(wezelXml);
				}
			}
			catch (Exception e) {
				string opisWezla = (localName == "connectionString" ? localName : wezelXml.OuterXml);
				log.Error(string.Format("Błąd podczas parsowania {0}", opisWezla), e);
				result = "";
			}

			return result;
		}


		public void F_DodajParserTagow(IParserTagowXml parserTagow) {
			if (parserTagow == null) {
				throw new ArgumentNullException("parserTagow");
			}

			// Duplicates are checked tag by tag, so tags listed before a clashing one stay
			// registered when the exception is thrown.
			foreach (string tag in parserTagow.ObslugiwaneTagi) {
				if (tagParsersDictionary.ContainsKey(tag)) {
					throw new System.ArgumentException(
						string.Format("Tag \"{0}\" repeated.", tag)
					);
				}

				tagParsersDictionary[tag] = parserTagow;
			}
		}
	}
}
