/*
 * Renders database data for the engine's database tags. A connectionString tag or the constructor
 * sets the connection string. sqlScalarQuery runs a query and formats its single value. sqlQuery
 * runs a query and renders its children once per row, publishing row_number and column_data
 * entries in the engine's property dictionary. It keeps the open reader under the query name so
 * nested sqlElement tags can read the current row. Query text first passes through the engine's
 * ${...} substitution, and sqlParameters children add typed command parameters.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using Forest.ParserRaportow;

namespace Forest.ParserRaportow.Parsery {
	public class ParserTagowBazy : IParserTagowXml {
		/// <summary>
		/// Tag names this parser claims; the engine rejects registering any of them twice.
		/// </summary>
		private static readonly string[] handledTags = {
			"connectionString", "sqlScalarQuery", "sqlQuery", "sqlElement"
		};

		private ISilnikParsujacy parsingEngine;
		/// <summary>
		/// Open readers keyed by sqlQuery name, present only while that query's rows are being
		/// rendered; sqlElement reads the current row from here.
		/// </summary>
		private IDictionary<string, IDataReader> dataReadersDictionary = new Dictionary<string, IDataReader>();
		
		/// <summary>
		/// Required by both query tags, which throw while it is null; a connectionString tag
		/// replaces it.
		/// </summary>
		private string connectionString;
		public string ConnectionString {
			get { return connectionString; }
			set { connectionString = value; }
		}

		private IDostawcaPolaczeniaSql sqlConnectionProvider;
		public IDostawcaPolaczeniaSql DostawcaPolaczeniaSql {
			get { return sqlConnectionProvider; }
			set { sqlConnectionProvider = value; }
		}

		public ParserTagowBazy(ISilnikParsujacy parsingEngine) : this(parsingEngine, null) { }

		/// <summary>
		/// The connection string may be null here and supplied later by a connectionString tag.
		/// </summary>
		public ParserTagowBazy(ISilnikParsujacy silnikParsujacy, string connectionString) {
			if (silnikParsujacy == null) {
				throw new ArgumentNullException("silnikParsujacy");
			}
			this.connectionString = connectionString;
			this.parsingEngine = silnikParsujacy;
		}

		/// <summary>
		/// Dispatches on the node's Name, which includes any prefix. connectionString renders
		/// nothing; names outside the four cases return null.
		/// </summary>
		public string F_ParsujWezelXml(XmlNode wezelXml) {
			if (wezelXml == null) {
				throw new ArgumentNullException("wezelXml");
			}

			switch (wezelXml.Name) {
				case "connectionString":
					HandleConnectionString(wezelXml);
					return "";

				case "sqlScalarQuery":
					return HandleSqlScalarQuery(wezelXml);

				case "sqlQuery":
					return HandleSqlQuery(wezelXml);

				case "sqlElement":
					return HandleSqlElement(wezelXml);
			}

			return null;
		}

		/// <summary>
		/// Works only inside the children of a sqlQuery whose name equals queryName, while that
		/// query's reader sits on a row. For example, with Id equal to 7 in the current row,
		/// &lt;sqlElement queryName="q" column="Id" format="{0:D3}"/&gt; renders "007".
		/// </summary>
		private string HandleSqlElement(XmlNode node) {
			if (node.Attributes["column"] == null) {
				throw new ParsingException(
					string.Format("sqlElement {0} does not contain column attribute", node.OuterXml)
				);
			}

			if (node.Attributes["queryName"] == null) {
				throw new ParsingException(
					string.Format("sqlElement {0} does not contain queryName attribute", node.OuterXml)
				);
			}

			string column = node.Attributes["column"].Value;
			string queryName = node.Attributes["queryName"].Value;

			if (!dataReadersDictionary.ContainsKey(queryName)) {
				throw new ParsingException(
					string.Format("No such query as {0} in {1}", queryName, node.OuterXml)
				);
			}

			object value = dataReadersDictionary[queryName][column];
			// Without a format attribute the value is rendered with plain "{0}".
			string format = (node.Attributes["format"] != null ? node.Attributes["format"].Value : "{0}");

			try {
				return string.Format(format, value);
			}
			catch (FormatException e) {
				throw new ParsingException(string.Format("Invalid format {0} for {1}", format, node.OuterXml), e);
			}
		}

		/// <summary>
		/// The query text is substituted and executed, and its children are rendered once per row.
		/// The per-row properties and the reader registration are removed again afterwards.
		/// </summary>
		private string HandleSqlQuery(XmlNode node) {
			if (node.Attributes["query"] == null) {
				throw new ParsingException(string.Format("{0} has no query attribute", node.OuterXml));
			}

			if (node.Attributes["name"] == null) {
				throw new ParsingException(string.Format("{0} has no name attribute", node.OuterXml));
			}

			if (connectionString == null) {
				throw new NullReferenceException("connectionString not set");
			}

			string name = node.Attributes["name"].Value;

			// Names must be unique among queries that are currently open, so a nested sqlQuery
			// needs a different name from its enclosing one.
			if (dataReadersDictionary.ContainsKey(name)) {
				throw new ParsingException(string.Format("There is another query named {0}", name));
			}

			IDbConnection dbConnection = sqlConnectionProvider.F_ZwrocPolaczenieSql(connectionString);
			IDbCommand dbCommand = dbConnection.CreateCommand();

			// Substitution runs before execution, so an inner query can use the values of an outer
			// row, for example ${column_data(outer,Id)}.
			string processedCommandText = parsingEngine.F_PrzetwarzajWlasciwosci(node.Attributes["query"].Value);
			dbCommand.CommandText = processedCommandText;

			// Only sqlParameters children in the engine namespace add parameters; this has to
			// happen before ExecuteReader.
			foreach (XmlNode childNode in node.ChildNodes) {
				if (childNode.NamespaceURI == SilnikParsujacy.SilnikParsujacyXmlNamespace &&
					childNode.LocalName == "sqlParameters") {
					ParseParametersTag(childNode, dbCommand);
				}
			}

			IDataReader dataReader = null;
			dbConnection.Open();
			try {
			dataReader = dbCommand.ExecuteReader();
			StringBuilder resultStringBuilder = new StringBuilder();

			// Registered before the row loop so that sqlElement children can find the reader.
			dataReadersDictionary[name] = dataReader;

			// For a query named q this gives "row_number(q)", which is set to 1, 2, 3 and so on
			// for each row.
			string rowNumber = string.Format("row_number({0})", name);
			int rowCounter = 1;
			while (dataReader.Read()) {
				parsingEngine.SlownikWlasciwosci[rowNumber] = rowCounter;

				for (int i = 0; i < dataReader.FieldCount; i++) {
					string columnName = dataReader.GetName(i);
					// For example "column_data(q,Id)"; each column of the current row is published
					// under this key and overwritten on the next row.
					string columnProperty = string.Format("column_data({0},{1})", name, columnName);
					parsingEngine.SlownikWlasciwosci[columnProperty] = dataReader.GetValue(i);
				}

				// Every child except sqlParameters is rendered once per row. A query with no rows
				// therefore renders an empty string.
				foreach (XmlNode childNode in node.ChildNodes) {
					if (childNode.LocalName == "sqlParameters") {
						continue;
					}

					resultStringBuilder.Append(parsingEngine.F_ParsujWezelXml(childNode));
				}
				
				++rowCounter;
			}

			// Removes the column entries and the row counter so that they are not visible after
			// the query ends.
			for (int i = 0; i < dataReader.FieldCount; i++) {
				string columnName = dataReader.GetName(i);
				string columnProperty = string.Format("column_data({0},{1})", name, columnName);
				parsingEngine.SlownikWlasciwosci.Remove(columnProperty);
			}

			parsingEngine.SlownikWlasciwosci.Remove(rowNumber);

			dataReadersDictionary.Remove(name);

			dataReader.Close();

			dbConnection.Close();

			return resultStringBuilder.ToString();
			}
			finally {
				// Repeats the cleanup so that it also happens when execution or a child throws.
				dataReadersDictionary.Remove(name);
				if (dataReader != null) {
					dataReader.Close();
				}
				dbConnection.Close();
			}
		}

		/// <summary>
		/// Runs the query and formats the value from ExecuteScalar. When there is no row the value
		/// is null, and "{0}" then renders it as an empty string.
		/// </summary>
		private string HandleSqlScalarQuery(XmlNode node) {
			if (node.Attributes["query"] == null) {
				throw new ParsingException(string.Format("{0} has no query attribute", node.OuterXml));
			}

			if (connectionString == null) {
				throw new NullReferenceException("connectionString not set");
			}

			IDbConnection dbConnection = sqlConnectionProvider.F_ZwrocPolaczenieSql(connectionString);
			IDbCommand dbCommand = dbConnection.CreateCommand();

			string processedCommandText = parsingEngine.F_PrzetwarzajWlasciwosci(node.Attributes["query"].Value);
			dbCommand.CommandText = processedCommandText;

			bool sqlParametersExists = false;

			// Text children are ignored. Each element child goes to ParseParametersTag, which
			// throws unless it is sqlParameters, and a second element is refused.
			foreach (XmlNode childNode in node.ChildNodes) {
				if (childNode.NodeType != XmlNodeType.Element) {
					continue;
				}

				if (sqlParametersExists) {
					throw new ParsingException(string.Format(
						"sqlScalarQuery element can have at most 1 sqlParameters child: {0}",
						node.OuterXml
					));
				}

				ParseParametersTag(childNode, dbCommand);

				sqlParametersExists = true;
			}

			// The connection is closed in finally even when the query throws.
			dbConnection.Open();
			object value;
			try {
				value = dbCommand.ExecuteScalar();
			}
			finally {
				dbConnection.Close();
			}

			string format = (node.Attributes["format"] != null ? node.Attributes["format"].Value : "{0}");
			string result;
			try {
				result = string.Format(format, value);
			}
			catch (FormatException e) {
				throw new ParsingException(string.Format("Invalid format {0} for {1}", format, node.OuterXml), e);
			}

			return result;
		}

		/// <summary>
		/// Adds one command parameter for each sqlParameter element child; other node types are
		/// skipped.
		/// </summary>
		private void ParseParametersTag(XmlNode node, IDbCommand dbCommand) {
			if (node.LocalName != "sqlParameters" ||
				node.NamespaceURI != SilnikParsujacy.SilnikParsujacyXmlNamespace) {
				throw new ParsingException("sqlParameters tag expected");
			}

			foreach (XmlNode v in node.ChildNodes) {
				if (v.NodeType == XmlNodeType.Element) {
					if (v.LocalName != "sqlParameter" ||
					v.NamespaceURI != SilnikParsujacy.SilnikParsujacyXmlNamespace) {
						throw new ParsingException(string.Format("sqlParameter expected but {0} found", v.OuterXml));
					}

					if (v.Attributes["name"] == null ||
						v.Attributes["type"] == null ||
						v.Attributes["value"] == null) {
						throw new ParsingException(string.Format("sqlParameter not valid", v.OuterXml));
					}


					string name = v.Attributes["name"].Value;
					string type = v.Attributes["type"].Value;
					string value = v.Attributes["value"].Value;

					IDbDataParameter parameter = dbCommand.CreateParameter();
					parameter.ParameterName = name;

					// "int" is parsed with int.Parse, so a value such as "5" becomes Int32 5 and a
					// non-numeric value throws FormatException. "string" is passed through as it
					// is, and any other type becomes DbType.Object holding the raw string.
					switch (type) {
						case "int":
							parameter.DbType = DbType.Int32;
							parameter.Value = int.Parse(value);
							break;

						case "string":
							parameter.DbType = DbType.String;
							parameter.Value = value;
							break;

						default:
							parameter.DbType = DbType.Object;
							parameter.Value = value;
							break;
					}

					dbCommand.Parameters.Add(parameter);
				}
			}
		}

		/// <summary>
		/// A value attribute takes precedence over child elements. Otherwise the node's markup is
		/// deserialized into ConnectionStringData, and the result is normalized through
		/// SqlConnectionStringBuilder.
		/// </summary>
		private void HandleConnectionString(XmlNode node) {
			if (node.Attributes["value"] == null && !node.HasChildNodes) {
				throw new ParsingException("connectionString should have either value attribute or child nodes");
			}

			try {
				SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder();

				if (node.Attributes["value"] != null) {
					connectionStringBuilder.ConnectionString = node.Attributes["value"].Value;
				}
				else if (node.HasChildNodes) {
					XmlSerializer serializer = new XmlSerializer(typeof(ConnectionStringData));
					TextReader tr = new StringReader(node.OuterXml);
					ConnectionStringData connectionStringData = (ConnectionStringData)serializer.Deserialize(tr);
					tr.Close();

					connectionStringData.FillConnectionStringBuilder(connectionStringBuilder);
				}


				this.connectionString = connectionStringBuilder.ConnectionString;
			}
			catch (ArgumentException e) {
				throw new ParsingException(
					string.Format("Error while parsing connectionString: {0}", node.Name),
					e
				);
			}
		}

		public ICollection<string> ObslugiwaneTagi {
			get { return handledTags; }
		}
		
		/// <summary>
		/// Child elements Server, UserID, Password, Database and IntegratedSecurity map onto these
		/// properties. Missing elements keep the defaults of empty strings and false.
		/// </summary>
		[XmlRootAttribute("connectionString")]
		public class ConnectionStringData {
			private string server = "";
			public string Server {
				get { return server; }
				set { server = value; }
			}

			private string userID = "";
			public string UserID {
				get { return userID; }
				set { userID = value; }
			}

			private string password = "";
			public string Password {
				get { return password; }
				set { password = value; }
			}

			private string database = "";
			public string Database {
				get { return database; }
				set { database = value; }
			}

			private bool integratedSecurity;
			public bool IntegratedSecurity {
				get {  return integratedSecurity; }
				set { integratedSecurity = value; }
			}

			/// <summary>
			/// Server maps to DataSource and Database maps to InitialCatalog; every field is
			/// written, so empty defaults overwrite whatever the builder held before.
			/// </summary>
			public void FillConnectionStringBuilder(SqlConnectionStringBuilder connectionStringBuilder) {
				connectionStringBuilder.DataSource = server;
				connectionStringBuilder.UserID = userID;
				connectionStringBuilder.Password = password;
				connectionStringBuilder.InitialCatalog = database;
				connectionStringBuilder.IntegratedSecurity = integratedSecurity;
			}
		}
	}
}
