using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Forest.Tests
{
    /// <summary>Starts the SQL Server stand-in (and PostgreSQL with db/) when .ci/run has not, and stops what it started.</summary>
    public sealed class SerwerSql : IDisposable
    {
        Process m_serwer;

        static bool Slucha()
        {
            try { using (var t = new TcpClient()) { t.Connect("127.0.0.1", 14330); return true; } }
            catch (SocketException) { return false; }
        }

        static string Uruchom(string katalog, string program, string argumenty)
        {
            var p = Process.Start(new ProcessStartInfo(program, argumenty) { WorkingDirectory = katalog, UseShellExecute = false, RedirectStandardOutput = true });
            string wyjscie = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException(program + " " + argumenty + ": " + p.ExitCode);
            return wyjscie;
        }

        public SerwerSql()
        {
            if (Environment.GetEnvironmentVariable("FOREST_SQL") != null || Slucha()) return;
            var katalog = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(katalog.FullName, "Forest.sln"))) katalog = katalog.Parent;
            string port = Uruchom(katalog.FullName, "bash", "stubs/SqlServer/przygotuj-baze.sh").Trim().Split('\n').Last();
            Uruchom(katalog.FullName, "dotnet", "build stubs/SqlServer/SqlServer.csproj -c Release -v q");
            var start = new ProcessStartInfo("dotnet", "stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14330") { WorkingDirectory = katalog.FullName, UseShellExecute = false };
            start.EnvironmentVariables["PGPORT"] = port;
            m_serwer = Process.Start(start);
            for (int i = 0; i < 60 && !Slucha(); i++) Thread.Sleep(500);
        }

        public void Dispose()
        {
            if (m_serwer != null && !m_serwer.HasExited) m_serwer.Kill();
        }
    }

    /// <summary>The program's SqlClient against the SQL Server stand-in and db/.</summary>
    public class SqlServerTests : IClassFixture<SerwerSql>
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
                Assert.Equal(1, (int)new SqlCommand("SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[v_ZapytaniaSQL]') AND type = 'V';", c).ExecuteScalar());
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
                    var dodaj = new SqlCommand("INSERT INTO pdm_Uzytkownicy (uzt_Login) VALUES (@login)", c, t);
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

        static SqlCommand Wywolaj(SqlConnection c, SqlTransaction t, string nazwa, params object[] nazwyIWartosci)
        {
            var k = Procedura(c, nazwa, t);
            for (int i = 0; i < nazwyIWartosci.Length; i += 2)
                k.Parameters.AddWithValue((string)nazwyIWartosci[i], nazwyIWartosci[i + 1]);
            return k;
        }

        [Fact]
        public void SprzedazZapisanaProceduramiKasyWracaZNumeremPlatnosciaIIlosciaDoZwrotu()
        {
            using (var c = Polacz())
            using (var t = c.BeginTransaction())
            {
                var dane = new SqlCommand("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES ('t23', '23%', 23); " +
                    "INSERT INTO twr__Towary (twr_Symbol, twr_Nazwa, twr_VatId) SELECT 'T-' || @s, 'Chleb', id FROM stawki_vat WHERE symbol = 't23'; " +
                    "INSERT INTO pdm_Uzytkownicy (uzt_Login, uzt_Nazwisko) VALUES (@s, 'Kowalska'); " +
                    "INSERT INTO formy_platnosci (priorytet, nazwa, skrot, typ) VALUES (1, 'Gotówka', 'G', 0); " +
                    "SELECT (SELECT twr_Id FROM twr__Towary WHERE twr_Symbol = 'T-' || @s), (SELECT uzt_Id FROM pdm_Uzytkownicy WHERE uzt_Login = @s), max(id) FROM formy_platnosci", c, t);
                dane.Parameters.AddWithValue("@s", Guid.NewGuid().ToString("N"));
                int towar, pracownik, forma;
                using (var r = dane.ExecuteReader()) { r.Read(); towar = r.GetInt32(0); pracownik = r.GetInt32(1); forma = r.GetInt32(2); }
                Func<string, int> noweId = tabela =>
                {
                    var k = Wywolaj(c, t, "zwrocnoweid", "@nazwaTabeli", tabela);
                    k.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                    k.ExecuteNonQuery();
                    return (int)k.Parameters["@id"].Value;
                };
                int dok = noweId("dok__Dokumenty"), poz = noweId("dok_Pozycje");
                Wywolaj(c, t, "stworznowydokumentsprzedazy", "@dokumentId", dok, "@pracownikId", pracownik, "@sesjaId", DBNull.Value, "@sklepId", 1, "@programId", DBNull.Value).ExecuteNonQuery();
                var ceny = new object[] { "@cenaNpr", 3.25m, "@cenaBpr", 4m, "@cenaN", 3.25m, "@cenaB", 4m, "@ilosc", 2.5m, "@wartoscRabat", 0m, "@wartoscN", 8.13m,
                    "@wartoscB", 10m, "@wartoscNpr", 8.13m, "@wartoscBpr", 10m, "@wartoscVAT", 1.87m, "@wartosc", 10m, "@rabat", 0m };
                Wywolaj(c, t, "dodajpozycje", new object[] { "pozycjaId", poz, "@towarId", towar, "@dokumentId", dok, "@symbolVAT", "t23", "@stawkaVAT", 23m,
                    "@lp", 1, "@typTwr", 1, "@korygujeLp", DBNull.Value, "@korygujeId", DBNull.Value }.Concat(ceny).ToArray()).ExecuteNonQuery();
                Wywolaj(c, t, "przyjmijplatnosc", "@dokument", dok, "@rozliczeniaXML",
                    "<?xml version=\"1.0\" encoding=\"utf-16\"?><Platnosci><elem forma=\"" + forma + "\" kurs=\"1\" kwota=\"10.00\" /></Platnosci>").ExecuteNonQuery();
                var typ = Wywolaj(c, t, "zmientypiodbiorcedokumentu", "@dokumentId", dok, "@typ", 1, "@kategoriaId", null, "@czyUproszczona", 0, "@kontrahentId", DBNull.Value);
                typ.Parameters.Add("@nrPelny", SqlDbType.NVarChar, 64).Direction = ParameterDirection.Output;
                typ.ExecuteNonQuery();
                Assert.Matches(@"^PA \d+/" + DateTime.Today.Year + "$", (string)typ.Parameters["@nrPelny"].Value);
                Wywolaj(c, t, "zmienstandokumentu", "@dokumentId", dok, "@stan", 1).ExecuteNonQuery();

                // A return of 1 of the 2.5 leaves 1.5 to return.
                int zwrot = noweId("dok__Dokumenty");
                Wywolaj(c, t, "stworznowydokumentsprzedazy", "@dokumentId", zwrot, "@pracownikId", pracownik, "@sesjaId", DBNull.Value, "@sklepId", 1, "@programId", DBNull.Value).ExecuteNonQuery();
                ceny[9] = -1m;
                Wywolaj(c, t, "dodajpozycje", new object[] { "pozycjaId", noweId("dok_Pozycje"), "@towarId", towar, "@dokumentId", zwrot, "@symbolVAT", "t23", "@stawkaVAT", 23m,
                    "@lp", 1, "@typTwr", 1, "@korygujeLp", 1, "@korygujeId", poz }.Concat(ceny).ToArray()).ExecuteNonQuery();
                var pozycje = Wywolaj(c, t, "pozycjedokumentu", "@dokumentId", dok, "@doZwrotu", true);
                using (var r = pozycje.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(1.5m, (decimal)r["Ilosc"]);
                    Assert.Equal(10m, (decimal)r["WartoscBrutto"]);
                    Assert.Equal("Chleb", r["TowarNazwa"]);
                    Assert.False(r.Read());
                }
                var lista = Wywolaj(c, t, "dokumentyfiltrowane", "@typ", 1, "@dataOd", DateTime.Today, "@dataDo", DateTime.Today.AddDays(1), "@sync", DBNull.Value);
                using (var r = lista.ExecuteReader())
                {
                    bool jest = false;
                    while (r.Read())
                        if ((int)r["Id"] == dok)
                        {
                            jest = true;
                            Assert.Equal(10m, (decimal)r["KwotaGotowka"]);
                            Assert.Equal(DBNull.Value, r["KwotaKarta"]);
                            Assert.Equal("Kowalska", r["PracownikNazwisko"]);
                        }
                    Assert.True(jest);
                }
                t.Rollback();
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
