/*
 * Base for SQL Server data access. Each helper opens its own connection from the factory's
 * connection string and disposes it when done. Callers build commands without a connection, and
 * the helpers attach one. ZwrocObiekt maps only the first row through a builder delegate,
 * ZwrocObiekty maps every row, and ZwrocNowyID gets a new id from a stored procedure.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
  public abstract class AbstrakcyjneDAO
  {
    protected readonly FabrykaDaoWydrukowSqlServer fabryka;

    public AbstrakcyjneDAO(FabrykaDaoWydrukowSqlServer fabryka) {
      this.fabryka = fabryka;
    }

    protected SqlConnection TworzPolaczenie() {
      return new SqlConnection(fabryka.ConnectionString);
    }

    protected T ZwrocObiekt<T>(SqlCommand command, DelegatBudujacy<T> delegatBudujacy) {
      T result;

      using (SqlConnection con=TworzPolaczenie()) {
        command.Connection = con;

        con.Open();
        using (SqlDataReader reader = command.ExecuteReader())
        {
          // No rows gives default(T), which is null for reference types. Any rows after the first
          // are never read.
          if (!reader.Read())
          {
            result = default(T);
          }
          else
          {

            result = delegatBudujacy(reader);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// An empty result gives an empty list, not null.
    /// </summary>
    protected List<T> ZwrocObiekty<T>(SqlCommand command, DelegatBudujacy<T> delegatBudujacy) {
      List<T> reslut = new List<T>();

      using (SqlConnection con = TworzPolaczenie())
      {
        command.Connection = con;

        con.Open();

        using (SqlDataReader reader = command.ExecuteReader())
        {

          while (reader.Read())
          {
            reslut.Add(delegatBudujacy(reader));
          }
        }
      }
      return reslut;
    }

    protected int ZwrocNowyID(string nazwaTabeli) {
      using (SqlConnection con = TworzPolaczenie())
      {
        SqlCommand cmd = new SqlCommand("sp_ZwrocNoweID", con);
        cmd.CommandType = CommandType.StoredProcedure;
        SqlParameter outputIdParam = new SqlParameter();
        outputIdParam.ParameterName = "@id";
        outputIdParam.Direction = ParameterDirection.Output;
        outputIdParam.SqlDbType = SqlDbType.Int;
        cmd.Parameters.Add(outputIdParam);

        cmd.Parameters.AddWithValue("@nazwaTabeli", nazwaTabeli);

        con.Open();

        cmd.ExecuteNonQuery();
        // The output parameter is read only after the procedure has run. The cast to int throws if
        // the procedure leaves @id as DBNull.
        return (int)cmd.Parameters["@id"].Value;
      }
    }
  }
}
