/*
 * Renders values read from the caller's object dictionary by dotted paths. element formats one
 * value, and context pushes a path prefix onto a shared queue so that nested element and
 * collection paths resolve relative to it. collection iterates an IEnumerable and renders its
 * children once per item, keeping the item under the collection's name and setting an
 * element_number property. collectionElement formats the current item or a path from it. Paths are
 * walked by reflection over public properties, falling back to IRozszerzalny fields, and element
 * output is XML-escaped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Security;
using System.Xml;

namespace Forest.ParserRaportow.Parsery {
	public class PaserTagowObiektow : IParserTagowXml {
		private static readonly ICollection<string> handledTags = new string[]{
			"element", "collection", "context", "collectionElement"
		};

		private IDictionary<string, object> objectsDictionary;
		private ISilnikParsujacy parsingEngine;
		
		/// <summary>
		/// Holds the path components pushed by enclosing context tags. Each handler that changes
		/// the queue restores a saved copy afterwards.
		/// </summary>
		private Queue<string> contextQueue = new Queue<string>();
		/// <summary>
		/// Holds the current item of each open collection, keyed by collection name; it is read by
		/// collectionElement.
		/// </summary>
		private IDictionary<string, object> currentCollectionElementDictionary = new Dictionary<string, object>();

		public PaserTagowObiektow(IDictionary<string, object> slownikObiektow, ISilnikParsujacy silnikParsujacy) {
			if (slownikObiektow == null) {
				throw new ArgumentNullException("slownikObiektow");
			}

			if (silnikParsujacy == null) {
				throw new ArgumentNullException("silnikParsujacy");
			}

			this.objectsDictionary = slownikObiektow;
			this.parsingEngine = silnikParsujacy;
		}

		public string F_ParsujWezelXml(XmlNode wezelXml) {
			if (wezelXml == null) {
				throw new ArgumentNullException("wezelXml");
			}

			switch (wezelXml.LocalName) {
				case "element":
					return HandleElement(wezelXml);

				case "context":
					return HandleContext(wezelXml);

				case "collection":
					return HandleCollection(wezelXml);

				case "collectionElement":
					return HandleCollectionElement(wezelXml);

				default:
					throw new ParsingException(string.Format("Unknown tag {0}", wezelXml.Name));
			}
		}

		/// <summary>
		/// For example, inside &lt;collection name="lines" ...&gt;, &lt;collectionElement
		/// collection="lines" src="Product.Name"/&gt; renders the current item's Product.Name.
		/// </summary>
		private string HandleCollectionElement(XmlNode node) {
			CheckForAttributes(node, new string[]{"collection"});

			string collectionName = node.Attributes["collection"].Value;
			if (!currentCollectionElementDictionary.ContainsKey(collectionName)) {
				throw new ParsingException(string.Format(
					"No such collection as {0} in {1}",
					collectionName, node.OuterXml
				));
			}
			object collectionItem = currentCollectionElementDictionary[collectionName];

			string output;
			object collectionItemValue;
			if (node.Attributes["src"] == null) {
				collectionItemValue = collectionItem;
			}
			else {
				string src = node.Attributes["src"].Value;
				string[] xxx = src.Split('.');

				// Replaces the context with only the src components, so an enclosing context does
				// not prefix a path that starts at the item. The saved queue comes back in
				// finally.
				Queue<string> oldContext = new Queue<string>(contextQueue);
				contextQueue = new Queue<string>();

				foreach (string x in xxx) {
					contextQueue.Enqueue(x);
				}

				try {
					collectionItemValue = GetProperty(collectionItem);
				}
				catch (ParsingException) {
					throw new ParsingException(string.Format("No such property as {0}", src));
				}
				finally {
					contextQueue = oldContext;
				}
			}

			// A null value renders as an empty string, even when a format is given.
			if (collectionItemValue == null) {
				output = string.Empty;
			}
			else if (node.Attributes["format"] == null) {
				output = collectionItemValue.ToString();
			}
			else {
				string format = node.Attributes["format"].Value;

				try {
					output = string.Format(format, collectionItemValue);
				}
				catch (FormatException e) {
					throw new ParsingException(string.Format(
						"Invalid format {0} for {1} object", format, collectionItemValue
					), e);
				}
			}

			return SecurityElement.Escape(output);
		}

		/// <summary>
		/// Both src and name must be non-empty, and src must resolve to an IEnumerable.
		/// </summary>
		private string HandleCollection(XmlNode node) {
			CheckForAttributes(node, new string[]{"src", "name"});

			string src = node.Attributes["src"].Value;
			IEnumerable collection = GetObject(src) as IEnumerable;
			if (collection == null) {
				throw new ParsingException(string.Format("{0} does not implement IEnumerable", src));
			}

			string name = node.Attributes["name"].Value;
			// Nested collections need distinct names, because they share one dictionary of current
			// items.
			if (currentCollectionElementDictionary.ContainsKey(name)) {
				throw new ParsingException(string.Format(
					"{0} is already present in current context", name
				));
			}

			StringBuilder resultStringBuilder = new StringBuilder();

			string elementNumberProperty = string.Format("element_number({0})", name);
			int elementNumber = 1;
			foreach (object o in collection) {
				// Numbering is 1-based, so a three-item collection sets element_number(name) to 1,
				// 2 and 3 in turn. An empty collection never sets it.
				parsingEngine.SlownikWlasciwosci[elementNumberProperty] = elementNumber;
				currentCollectionElementDictionary[name] = o;

				foreach (XmlNode childNode in node.ChildNodes) {
					string xxx = parsingEngine.F_ParsujWezelXml(childNode);
					resultStringBuilder.Append(xxx);
				}

				++elementNumber;
			}

			parsingEngine.SlownikWlasciwosci.Remove(elementNumberProperty);
			currentCollectionElementDictionary.Remove(name);
            return resultStringBuilder.ToString();
		}

		/// <summary>
		/// For example, &lt;context src="order"&gt; holding &lt;element src="Customer.Name"/&gt;
		/// resolves order.Customer.Name.
		/// </summary>
		private string HandleContext(XmlNode node) {
			CheckForAttributes(node, new string[]{"src"});

			string[] xxx = node.Attributes["src"].Value.Split('.');

			Queue<string> oldContext = new Queue<string>(contextQueue);
			foreach (string x in xxx) {
				contextQueue.Enqueue(x);
			}

			StringBuilder resultStringBuilder = new StringBuilder();
			foreach (XmlNode childNode in node.ChildNodes) {
				resultStringBuilder.Append(parsingEngine.F_ParsujWezelXml(childNode));
			}

			contextQueue = oldContext;
			return resultStringBuilder.ToString();
		}

		private string HandleElement(XmlNode node) {
			CheckForAttributes(node, new string[]{"src"});

			string src = node.Attributes["src"].Value;

			object result = GetObject(src);

			string output;
			if (node.Attributes["format"] != null) {
				string format = node.Attributes["format"].Value;
				try {
					// A null result still goes through the format, and "{0}" renders it as empty.
					output = string.Format(format, result);
				}
				catch (FormatException e) {
					throw new ParsingException(string.Format(
						"Invalid format {0} for {1} object", format, result
					), e);
				}
			}
			else {
				output = (result == null ? "" : result.ToString());
			}
			return SecurityElement.Escape(output);
		}

		/// <summary>
		/// The src components are appended after any context prefix, and the first queued component
		/// is taken as the object key. With the queue ["order"] and src "Customer.Name", the key is
		/// "order" and the walk is Customer then Name.
		/// </summary>
		private object GetObject(string src) {
			Queue<string> oldContext = new Queue<string>(contextQueue);

			string[] components = src.Split('.');

			foreach (string component in components) {
				contextQueue.Enqueue(component);
			}

			object result;
			string name = contextQueue.Dequeue();
			if (objectsDictionary.ContainsKey(name)) {
				object obj = objectsDictionary[name];

				try {
					result = GetProperty(obj);
				}
				catch (ParsingException) {
					throw new ParsingException(string.Format("No such property as {0}", src));
				}
				finally {
					// The queue is restored on every path, because GetProperty drains it.
					contextQueue = oldContext;
				}
			}
			else {
				contextQueue = oldContext;
				throw new ParsingException(string.Format("No such object as {0}", name));
			}

			contextQueue = oldContext;

			return result;
		}

		/// <summary>
		/// Consumes the context queue one component at a time, starting from the source object.
		/// </summary>
		private object GetProperty(object source) {
			object result = source;

			while (contextQueue.Count > 0) {
				string property = contextQueue.Dequeue();

				PropertyInfo propertyInfo = result.GetType().GetProperty(property);
				if (propertyInfo != null) {
					result = propertyInfo.GetValue(result, null);
				}
				else {
					IRozszerzalny rozszerzalny = result as IRozszerzalny;
					if (rozszerzalny != null && rozszerzalny.PolaWlasne.ContainsKey(property)) {
						result = rozszerzalny.PolaWlasne[property];
					}
					else {
						// Throws without a message; callers rewrap the exception with the full src
						// path.
						throw new ParsingException();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// An attribute that is present but empty counts as missing.
		/// </summary>
		private void CheckForAttributes(XmlNode node, params string[] attributes) {
			foreach (string attribute in attributes) {
				if (node.Attributes[attribute] == null ||
				string.IsNullOrEmpty(node.Attributes[attribute].Value)) {
					throw new ParsingException(string.Format(
						"No {0} attribute in {1}",
						attribute, node.OuterXml
					));
				}
			}
		}

		public ICollection<string> ObslugiwaneTagi {
			get { return handledTags; }
		}
	}
}
