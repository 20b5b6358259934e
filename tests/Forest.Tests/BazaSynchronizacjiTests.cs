using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The synchroniser's named queries (db/synchronizacja.sql), run as 018 ForestDB runs them.</summary>
    public class BazaSynchronizacjiTests : IClassFixture<SerwerSql>, IDisposable
    {
        /// <summary>
        /// The FOREST_SQL environment variable, when set, replaces the local default server.
        /// </summary>
        static readonly string s_polaczenie = Environment.GetEnvironmentVariable("FOREST_SQL")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest";
        readonly SqlConnection m_polaczenie = new SqlConnection(s_polaczenie);
        readonly Dictionary<string, (string tresc, CommandType typ)> m_zapytania = new Dictionary<string, (string, CommandType)>();

        public BazaSynchronizacjiTests()
        {
            m_polaczenie.Open();
            // xUnit builds a new instance for each test, so each test opens its own connection and
            // reloads the queries. Names are stored lowercased, so lookups must use lowercase
            // keys; a repeated name keeps the last row.
            using (var r = new SqlCommand("select * from v_ZapytaniaSqlSynchroForest", m_polaczenie).ExecuteReader())
                while (r.Read())
                    m_zapytania[r["nazwa"].ToString().ToLower()] = (r["tresc"].ToString(), int.Parse(r["typ"].ToString()) == 2 ? CommandType.StoredProcedure : CommandType.Text);
        }

        public void Dispose() => m_polaczenie.Dispose();

        /// <summary>
        /// Each call gives a fresh command, so parameters added in one test never carry over to
        /// another.
        /// </summary>
        SqlCommand Zapytanie(string nazwa) => new SqlCommand(m_zapytania[nazwa].tresc, m_polaczenie) { CommandType = m_zapytania[nazwa].typ };

        [Fact]
        public void WersjaBazyISemaforSynchronizacji()
        {
            Assert.Equal("2.04.11", Zapytanie("wersjabazy").ExecuteScalar().ToString());
            Zapytanie("ustawsemafor").ExecuteNonQuery();
            // The cast needs the query to return a bit; any other type throws here.
            Assert.True((bool)Zapytanie("czyustawionysemafor").ExecuteScalar());
            Zapytanie("czyscsemafor").ExecuteNonQuery();
            Assert.False((bool)Zapytanie("czyustawionysemafor").ExecuteScalar());
        }

        [Fact]
        public void KontrahentBezWojewodztwaIRabatuWstawiony()
        {
            // As 018 F_wstawPodmioty sends a customer (behind its licence check): its voivodeship id and discount, null, go out
            // from SqlClient as "default", that is, left out.
            var k = Zapytanie("podmiotywstaw");
            k.Parameters.AddWithValue("@akronim", "Bez województwa");
            k.Parameters.AddWithValue("@nazwa", "Bez województwa i rabatu");
            k.Parameters.AddWithValue("@wojewodztwo", (int?)null);
            k.Parameters.Add("@rabat", SqlDbType.Decimal).Value = (decimal?)null;
            k.Parameters.AddWithValue("@idZewn", 9481);
            k.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
            // The finally deletes by external id 9481, so a failed run leaves no row to clash with
            // the next.
            try
            {
                k.ExecuteNonQuery();
                var czytaj = new SqlCommand("SELECT pdm_nazwa FROM pdm__podmioty WHERE pdm_id = @id", m_polaczenie);
                czytaj.Parameters.AddWithValue("@id", k.Parameters["@id"].Value);
                Assert.Equal("Bez województwa i rabatu", czytaj.ExecuteScalar());
            }
            finally { new SqlCommand("DELETE FROM pdm__podmioty WHERE pdm_idzewn = 9481", m_polaczenie).ExecuteNonQuery(); }
        }

        [Fact]
        public void RaportIWpisTowaruZapisaneIPoprawione()
        {
            var raport = Zapytanie("dodajraport");
            raport.Parameters.Add("@Data", SqlDbType.DateTime).Value = new DateTime(2026, 12, 1, 8, 0, 0);
            raport.Parameters.Add("@ZadanieId", SqlDbType.Int).Value = 0;
            raport.Parameters.Add("@ZadanieNazwa", SqlDbType.NVarChar, 50).Value = "Towary";
            raport.Parameters.Add("@Status", SqlDbType.Int).Value = 2;
            raport.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
            raport.ExecuteNonQuery();
            int idRaportu = (int)raport.Parameters["@id"].Value;

            var wpis = Zapytanie("raportwpistwdodaj");
            wpis.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = idRaportu;
            wpis.Parameters.Add("@Status", SqlDbType.Int).Value = 2;
            // DBNull.Value sends an explicit NULL, unlike the null values above, which are left
            // out.
            wpis.Parameters.Add("@Info", SqlDbType.NVarChar).Value = DBNull.Value;
            wpis.Parameters.Add("@RodzajSync", SqlDbType.Int).Value = 0;
            wpis.Parameters.Add("@SymbolTw", SqlDbType.NVarChar, 255).Value = "T1";
            wpis.Parameters.Add("@NazwaTw", SqlDbType.NVarChar, 255).Value = "Towar";
            wpis.Parameters.Add("@IdTw", SqlDbType.Int).Value = 7;
            wpis.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
            wpis.ExecuteNonQuery();
            int idWpisu = (int)wpis.Parameters["@id"].Value;

            // The same command object is reused, so every other parameter keeps its value and only
            // these four change; @id becomes an input carrying the entry to correct.
            wpis.CommandText = m_zapytania["raportwpistwpopraw"].tresc;
            wpis.Parameters["@id"].Direction = ParameterDirection.Input;
            wpis.Parameters["@id"].Value = idWpisu;
            wpis.Parameters["@Status"].Value = 4;
            wpis.Parameters["@Info"].Value = "brak stawki VAT";
            wpis.ExecuteNonQuery();
            // The service stopped during the run: the run is marked broken off.
            Zapytanie("raportustawprzerwane").ExecuteNonQuery();

            // Read back as the management and the shops' manager read it (015 DbAPI): the run among the reports, its entry.
            var b = new SqlConnectionStringBuilder(s_polaczenie);
            var dbapi = new SOSDataProvider.DbAPI(new Forest.Common.DB.DBUstawienia { sql_server = b.DataSource, database = b.InitialCatalog,
                auth_mode = Forest.Common.DB.RodzajAutentykacji.mixed, SamLogin = b.UserID, SamoHaslo = b.Password });
            // The report was added with status 2, so reading 5 shows that marking the run broken
            // off changed it.
            Assert.Equal(5, (int)Assert.Single(dbapi.Synchronizacja_Raport_ZwrocListe(null, 0, null, null, null), r => r.Id == idRaportu).Status);
            var odczyt = Assert.Single(dbapi.Synchronizacja_Raport_Tw_Zwroc(idRaportu));
            Assert.Equal(4, (int)odczyt.Status);
            Assert.Equal("brak stawki VAT", odczyt.Blad);
            Assert.Equal(7, odczyt.TowarId);
        }
    }
}
