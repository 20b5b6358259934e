/*
 * Reads workstation settings from pdm_Stanowiska by id, by network name, or by network name
 * limited to rows whose pos_stanowiskoPOS is 0. Each lookup sends a parameterized query through
 * the base ZwrocObiekt and maps the first matching row with BudujStanowisko. When nothing matches,
 * the result is null.
 */
using System;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
  public class StanowiskoDAO : AbstrakcyjneDAO, IStanowiskoDAO
  {
    public StanowiskoDAO(FabrykaDaoWydrukowSqlServer fabryka)
      : base(fabryka)
    {
    }

    private static readonly string sqlZwrocStanowiskoPoId = "SELECT * FROM pdm_Stanowiska WHERE pos_Id = @idStanowiska";
    public StanowiskoUstawienia ZwrocStanowiskoPoId(int idStanowiska)
    {
      SqlCommand cmd = new SqlCommand(sqlZwrocStanowiskoPoId);
      cmd.Parameters.AddWithValue("@idStanowiska", idStanowiska);

      return ZwrocObiekt<StanowiskoUstawienia>(cmd, BudujStanowisko);
    }

    /// <summary>
    /// Each column is cast directly. A NULL in any of the four columns arrives as DBNull, and the
    /// cast then throws InvalidCastException.
    /// </summary>
    private static StanowiskoUstawienia BudujStanowisko(SqlDataReader reader) {
      return new StanowiskoUstawienia()
      {
        Id = (int)reader["pos_Id"],
        Nazwa = (string)reader["pos_Nazwa"],
        NazwaSieciowa = (string)reader["pos_NazwaSieciowa"],
        Opis = (string)reader["pos_Opis"]
      };
    }

    private static readonly string sqlZwrocStanowiskoPoNazwieSieciowej = "SELECT * FROM pdm_Stanowiska WHERE pos_NazwaSieciowa = @nazwaSieciowa";
    public StanowiskoUstawienia ZwrocStanowiskoPoNazwieSieciowej(string nazwaSieciowa)
    {
      // A null name is rejected before any connection is opened.
      if (nazwaSieciowa == null)
      {
        throw new ArgumentNullException("nazwaSieciowa");
      }
      
        SqlCommand cmd = new SqlCommand(sqlZwrocStanowiskoPoNazwieSieciowej);
        cmd.Parameters.AddWithValue("@nazwaSieciowa", nazwaSieciowa);

      return ZwrocObiekt<StanowiskoUstawienia>(cmd, BudujStanowisko);
      
    }

    /// <summary>
    /// Same lookup as by network name, but a row with that name whose pos_stanowiskoPOS is not 0 is
    /// not returned.
    /// </summary>
    private static readonly string sqlZwrocStanowiskoZarzadzaniaPoNazwieSieciowej = "SELECT * FROM pdm_Stanowiska WHERE pos_NazwaSieciowa = @nazwaSieciowa AND pos_stanowiskoPOS=0";
    public StanowiskoUstawienia ZwrocStanowiskoZarzadzaniaPoNazwieSieciowej(string nazwaSieciowa)
    {
      if (nazwaSieciowa == null)
      {
        throw new ArgumentNullException("nazwaSieciowa");
      }

      SqlCommand cmd = new SqlCommand(sqlZwrocStanowiskoZarzadzaniaPoNazwieSieciowej);
      cmd.Parameters.AddWithValue("@nazwaSieciowa", nazwaSieciowa);

      return ZwrocObiekt<StanowiskoUstawienia>(cmd, BudujStanowisko);

    }
  }
}
