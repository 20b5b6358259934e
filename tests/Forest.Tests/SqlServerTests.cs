using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The program's SqlClient against the SQL Server stand-in and db/ (both started by .ci/run).</summary>
    public class SqlServerTests
    {
        static SqlConnection Polacz()
        {
            var c = new SqlConnection(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            c.Open();
            return c;
        }

        static SqlCommand Procedura(SqlConnection c, string nazwa, SqlTransaction t = null)
            => new SqlCommand(nazwa, c, t) { CommandType = CommandType.StoredProcedure };

        [Fact]
        public void StartKasyCzytaWersjeBazyIZapytaniaNazwane()
        {
            using (var c = Polacz())
            {
                // The till's own commands (016 DBReader, 003 SQLServerBrowser).
                Assert.Equal("2.04.11", (string)new SqlCommand("SELECT value FROM sys.extended_properties WHERE name = 'wersja insert_SubiektSprint'", c).ExecuteScalar());
                using (var r = new SqlCommand("IF EXISTS (SELECT * FROM sys.extended_properties WHERE name = 'wersja insert_SubiektSprint') select 1 AS [jest] else select 0 AS [jest]", c).ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(1, (int)r["jest"]);
                }
                var zapytania = new Dictionary<string, int>();
                using (var r = new SqlCommand("SELECT * FROM v_ZapytaniaSql", c).ExecuteReader())
                    while (r.Read())
                        zapytania[r["nazwa"].ToString().ToLower()] = int.Parse(r["typ"].ToString());
                Assert.Equal(2, zapytania["stansesji"]);
                Assert.Equal(1, zapytania["zwrocuprawnienia"]);
            }
        }

        [Fact]
        public void ProceduryZwracajaParametryWyjscioweAWycofanaTransakcjaNicNieZostawia()
        {
            using (var c = Polacz())
            {
                var noweId = Procedura(c, "zwrocnoweid");
                noweId.Parameters.Add("@nazwaTabeli", SqlDbType.NVarChar, 255).Value = "test_" + Guid.NewGuid();
                noweId.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                noweId.ExecuteNonQuery();
                int pierwsze = (int)noweId.Parameters["@id"].Value;
                noweId.ExecuteNonQuery();
                Assert.Equal(pierwsze + 1, (int)noweId.Parameters["@id"].Value);

                string login = "kasjer" + pierwsze + Guid.NewGuid().ToString("N").Substring(0, 8);
                Func<SqlTransaction, SqlCommand> stan = t =>
                {
                    var s = Procedura(c, "stansesji", t);
                    s.Parameters.Add("@login", SqlDbType.NVarChar, 20).Value = login;
                    s.Parameters.Add("@stanowisko", SqlDbType.Int).Value = 1;
                    foreach (var p in new[] { "@stan", "@sesja" }) s.Parameters.Add(p, SqlDbType.Int).Direction = ParameterDirection.Output;
                    s.Parameters.Add("@dataotwarcia", SqlDbType.DateTime).Direction = ParameterDirection.Output;
                    s.Parameters.Add("@komunikat", SqlDbType.NVarChar, 100).Direction = ParameterDirection.Output;
                    s.ExecuteNonQuery();
                    return s;
                };
                using (var t = c.BeginTransaction())
                {
                    var dodaj = new SqlCommand("INSERT INTO uzytkownicy (login) VALUES (@login)", c, t);
                    dodaj.Parameters.AddWithValue("@login", login);
                    Assert.Equal(1, dodaj.ExecuteNonQuery());
                    var otworz = Procedura(c, "otworzsesje", t);
                    otworz.Parameters.Add("@login", SqlDbType.NVarChar, 255).Value = login;
                    otworz.Parameters.Add("@stanowisko", SqlDbType.NVarChar, 255).Value = DBNull.Value;
                    otworz.Parameters.Add("@czas", SqlDbType.DateTime).Value = DateTime.Now;
                    otworz.Parameters.Add("@sesja", SqlDbType.Int).Direction = ParameterDirection.Output;
                    otworz.ExecuteNonQuery();
                    var s = stan(t);
                    Assert.Equal(1, (int)s.Parameters["@stan"].Value);
                    Assert.Equal((int)otworz.Parameters["@sesja"].Value, (int)s.Parameters["@sesja"].Value);
                    Assert.Equal(DateTime.Today, ((DateTime)s.Parameters["@dataotwarcia"].Value).Date);
                    t.Rollback();
                }
                var poWycofaniu = stan(null);
                Assert.Equal(0, (int)poWycofaniu.Parameters["@stan"].Value);
                Assert.Equal(DBNull.Value, poWycofaniu.Parameters["@sesja"].Value);
            }
        }

        [Fact]
        public void KilkaZbiorowWynikowIBledyJakoSqlException()
        {
            using (var c = Polacz())
            {
                using (var r = new SqlCommand("SELECT nazwa FROM [v_ZapytaniaSql] WHERE typ = 2; SELECT count(*) AS ile FROM v_ZapytaniaSql", c).ExecuteReader())
                {
                    int procedury = 0;
                    while (r.Read()) procedury++;
                    Assert.True(r.NextResult());
                    Assert.True(r.Read());
                    Assert.True((int)r["ile"] > procedury && procedury > 0);
                }
                using (var t = c.BeginTransaction())
                {
                    var e = Assert.Throws<SqlException>(() => new SqlCommand("SELECT * FROM nie_ma_takiej", c, t).ExecuteNonQuery());
                    Assert.Equal(208, e.Number);
                    Assert.Equal(16, e.Class);
                    // As in SQL Server, the failed statement leaves the transaction usable.
                    Assert.Equal("2.04.11", new SqlCommand("SELECT value FROM sys.extended_properties", c, t).ExecuteScalar());
                    t.Commit();
                }
                Assert.Equal(2812, Assert.Throws<SqlException>(() => Procedura(c, "nie_ma_takiej").ExecuteNonQuery()).Number);
            }
        }
    }
}
