/*
 * Default provider that opens no connection itself and returns a new SqlConnection.
 */
using System.Data;
using System.Data.SqlClient;

namespace Forest.ParserRaportow.Parsery {
	public class DostawcaPolaczeniaSql : IDostawcaPolaczeniaSql {
		public IDbConnection F_ZwrocPolaczenieSql(string connectionString) {
			return new SqlConnection(connectionString);
		}
	}
}
