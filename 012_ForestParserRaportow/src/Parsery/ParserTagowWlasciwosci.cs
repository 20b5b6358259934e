/*
 * Handles the property and propertyValue tags, which write to and read from the engine's shared
 * property dictionary. property stores a named int or string value and renders nothing.
 * propertyValue renders a stored value through an optional format, including the row_number,
 * column_data and element_number entries set by the query and collection tags.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Forest.ParserRaportow.Parsery {
	public class ParserTagowWlasciwosci : IParserTagowXml {
		private ISilnikParsujacy parsingEngine;

		private readonly string[] handledTags = {"property", "propertyValue"};

		public ParserTagowWlasciwosci(ISilnikParsujacy silnikParsujacy) {
			if (silnikParsujacy == null) {
				throw new ArgumentNullException("silnikParsujacy");
			}

			this.parsingEngine = silnikParsujacy;
		}

		public ICollection<string> ObslugiwaneTagi {
			get { return handledTags; }
		}

		public string F_ParsujWezelXml(XmlNode wezelXml) {
			// Dispatches on LocalName; the engine routes only the two registered names here.
			switch (wezelXml.LocalName) {
				case "property":
					return HandlePropertyTag(wezelXml);
				
				case "propertyValue":
					return HandlePropertyValueTag(wezelXml);
				
				default:
					throw new ParsingException(string.Format("Unknown tag {0}", wezelXml.Name));
			}
		}

		/// <summary>
		/// For example, after count has been stored as 42, &lt;propertyValue name="count"
		/// format="{0:D4}"/&gt; renders "0042". A name that was never set throws.
		/// </summary>
		private string HandlePropertyValueTag(XmlNode node) {
			if (node.Attributes["name"] == null) {
				throw new ParsingException(string.Format(
					"Name attribute expected in {0}",
					node.OuterXml
				));
			}

			string name = node.Attributes["name"].Value;
			if (!parsingEngine.SlownikWlasciwosci.ContainsKey(name)) {
				throw new ParsingException(string.Format("No such property as {0}", name));
			}

			object value = parsingEngine.SlownikWlasciwosci[name];

			return string.Format(
				node.Attributes["format"] != null ? node.Attributes["format"].Value : "{0}",
				value
			);
		}

		/// <summary>
		/// All three attributes are required. The value is stored under the name, replacing any
		/// earlier value, and the tag renders an empty string.
		/// </summary>
		private string HandlePropertyTag(XmlNode node) {
			if (node.Attributes["name"] == null) {
				throw new ParsingException(string.Format(
					"Name attribute expected in {0}",
					node.OuterXml
				));
			}

			if (node.Attributes["type"] == null) {
				throw new ParsingException(string.Format(
					"Type attribute expected in {0}",
					node.OuterXml
				));
			}

			if (node.Attributes["value"] == null) {
				throw new ParsingException(string.Format(
					"Value attribute expected in {0}",
					node.OuterXml
				));
			}

			string name = node.Attributes["name"].Value;
			string type = node.Attributes["type"].Value;
			string value = node.Attributes["value"].Value;

			object v;
			try {
				// Any failure in this switch, including the invalid-type exception, is rewrapped
				// with the "is not in format" message.
				switch (type) {
					case "int":
						v = int.Parse(value);
						break;

						case "string":
							v = value;
							break;

					default:
						throw new ParsingException(string.Format(
							"Invalid type {0} in {1}",
							type, node.OuterXml
						));
				}
			}
			catch (Exception e) {
				throw new ParsingException(string.Format("{0} is not in {1} format.", value, type), e);
			}

			parsingEngine.SlownikWlasciwosci[name] = v;

			return "";
		}
	}
}
