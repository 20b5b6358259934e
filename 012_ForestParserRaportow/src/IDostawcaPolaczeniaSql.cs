/*
 * Supplies a database connection that is built from a connection string.
 */
using System.Data;

namespace Forest.ParserRaportow {
	public interface IDostawcaPolaczeniaSql {
		IDbConnection F_ZwrocPolaczenieSql(string connectionString);
	}
}
