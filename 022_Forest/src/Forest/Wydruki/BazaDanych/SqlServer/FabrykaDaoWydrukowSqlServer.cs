/*
 * Holds the connection string and one instance of each DAO. The DAOs are created once in the
 * constructor and each receives this factory, so they open connections with its ConnectionString.
 * The properties always hand out those same shared instances.
 */
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
  public class FabrykaDaoWydrukowSqlServer : IFabrykaDaoWydrukow
  {
    private readonly string connectionString;

    private readonly IStanowiskoDAO stanowiskoDAO;
    private readonly ISzablonWydrukuDAO szablonWydrukuDAO;
    private readonly IWydrukDAO wydrukDAO;
    private readonly IZrodloDanychDAO zrodloDanychDAO;

    public string ConnectionString { get { return connectionString; } }

    /// <summary>
    /// The string is assigned before the DAOs are built, although they only read it when a query
    /// runs.
    /// </summary>
    public FabrykaDaoWydrukowSqlServer(string connectionString) {
      this.connectionString = connectionString;

      stanowiskoDAO = new StanowiskoDAO(this);
      szablonWydrukuDAO = new SzablonWydrukuDAO(this);
      wydrukDAO = new WydrukDAO(this);
      zrodloDanychDAO = new ZrodloDanychDAO(this);
    }


    #region IFabrykaDaoWydrukow Members
    public IStanowiskoDAO StanowiskoDAO
    {
      get { return stanowiskoDAO; }

    }

    public ISzablonWydrukuDAO SzablonWydrukuDAO
    {
      get { return szablonWydrukuDAO; }
    }

    public IWydrukDAO WydrukDAO
    {
      get { return wydrukDAO; }
      
    }

    public IZrodloDanychDAO ZrodloDanychDAO
    {
      get { return zrodloDanychDAO; }
    }
    #endregion
  }
}
