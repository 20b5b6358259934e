using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Forest.Tests
{
    /// <summary>db/zarzadzanie.sql through the SQL Server stand-in, called as 015 DbAPI and the 022 printout DAOs call it.</summary>
    public class BazaZarzadzaniaTests : IClassFixture<SerwerSql>
    {
        /// <summary>
        /// Each test opens its own connection. FOREST_SQL, when set, replaces the local default so
        /// the same tests can run against another server.
        /// </summary>
        static SqlConnection Polacz()
        {
            var c = new SqlConnection(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            c.Open();
            return c;
        }

        static SqlCommand Procedura(SqlConnection c, SqlTransaction t, string nazwa, params object[] nazwyIWartosci)
        {
            var k = new SqlCommand(nazwa, c, t) { CommandType = CommandType.StoredProcedure };
            for (int i = 0; i < nazwyIWartosci.Length; i += 2)
                k.Parameters.AddWithValue((string)nazwyIWartosci[i], nazwyIWartosci[i + 1]);
            return k;
        }

        /// <summary>
        /// Adds an int output parameter with this name, runs the command and returns the
        /// parameter's value. The cast throws if the procedure leaves it NULL (DBNull).
        /// </summary>
        static int Wyjscie(SqlCommand k, string nazwa)
        {
            var p = k.Parameters.Add(nazwa, SqlDbType.Int);
            p.Direction = ParameterDirection.Output;
            k.ExecuteNonQuery();
            return (int)p.Value;
        }

        [Fact]
        public void SzablonIWydrukDomyslnyStanowiskaZarzadzaniaZapisaneIOdczytane()
        {
            // Everything a test inserts is undone by the rollback at the end. Every command must
            // be given t, because SqlClient refuses a command on a connection with a pending local
            // transaction unless that transaction is set.
            using (var c = Polacz())
            using (var t = c.BeginTransaction())
            {
                // GUID-based names keep the counter's table name and the network name unique to
                // this run, so rows left by other runs cannot match.
                string tabela = "test_" + Guid.NewGuid().ToString("N"), siec = "host-" + Guid.NewGuid().ToString("N");
                int id = Wyjscie(Procedura(c, t, "sp_ZwrocNoweID", "@nazwaTabeli", tabela), "@id");
                // The counter is kept per table name: a second call for the same fresh name
                // returns one more than the first.
                Assert.Equal(id + 1, Wyjscie(Procedura(c, t, "sp_ZwrocNoweID", "@nazwaTabeli", tabela), "@id"));

                // 015 PobierzZapytaniaSql: this computer's management workstation, found by 022 StanowiskoDAO.
                int stanowisko = Wyjscie(Procedura(c, t, "wstawstanowisko", "@nazwa", "Zarządzanie", "@nazwaSieciowa", siec, "@pos", true, "@stanowiskoPOS", false), "@id");
                // pos_stanowiskoPOS=0 matches the false passed as @stanowiskoPOS above.
                var zarzadzania = new SqlCommand("SELECT * FROM pdm_Stanowiska WHERE pos_NazwaSieciowa = @nazwaSieciowa AND pos_stanowiskoPOS=0", c, t);
                zarzadzania.Parameters.AddWithValue("@nazwaSieciowa", siec);
                using (var r = zarzadzania.ExecuteReader()) { Assert.True(r.Read()); Assert.Equal(stanowisko, (int)r["pos_Id"]); }

                int szablon = Wyjscie(Procedura(c, t, "sp_DodajSzablonWydruku", "@nazwaSzablonu", "Paragon", "@typSzablonu", 1,
                    "@daneSzablonu", new byte[] { 1, 2, 3 }, "@systemowy", false), "@idSzablonu");
                Procedura(c, t, "sp_ZmienSzablonWydruku", "@idSzablonu", szablon, "@nazwaSzablonu", "Paragon 2", "@typSzablonu", 1,
                    "@daneSzablonu", new byte[] { 4, 5 }, "@systemowy", false).ExecuteNonQuery();
                // The template's data are read through its cache row, so the bytes {4, 5} must
                // have replaced {1, 2, 3}.
                var dane = new SqlCommand("SELECT ch_Dane FROM ch__Cache JOIN wdr_Szablony ON ch_Id = sz_CacheId WHERE sz_Id = @idSzablonu", c, t);
                dane.Parameters.AddWithValue("@idSzablonu", szablon);
                Assert.Equal(new byte[] { 4, 5 }, (byte[])dane.ExecuteScalar());
                int zrodlo = Wyjscie(Procedura(c, t, "sp_DodajZrodloDanychWydruku", "@nazwa", "Dokument", "@dane", new byte[] { 9 }, "@systemowe", true), "@idZrodlaDanych");

                // The printout's ID comes from the counter first, then is handed to
                // sp_DodajLubZamienWydruk, which adds or replaces the row under that ID.
                int wydruk = Wyjscie(Procedura(c, t, "sp_ZwrocNoweID", "@nazwaTabeli", "wdr__Wydruki"), "@id");
                Procedura(c, t, "sp_DodajLubZamienWydruk", "@idWydruku", wydruk, "@drukarka", "PDF", "@idStanowiska", stanowisko, "@idTypuWydruku", 2,
                    "@idZrodlaDanych", zrodlo, "@idSzablonu", szablon, "@nazwaWydruku", "Paragon", "@liczbaKopii", 2, "@czyDomyslny", true).ExecuteNonQuery();
                using (var r = Procedura(c, t, "sp_ZwrocWydrukiStanowiska", "@idStanowiska", stanowisko).ExecuteReader())
                {
                    // After the copies of the pattern workstation's printouts.
                    while (r.Read() && (int)r["wdr_Id"] != wydruk) { }
                    // If the loop ran out of rows, nothing is current and reading wdr_Id throws
                    // instead of the assertion failing.
                    Assert.Equal(wydruk, (int)r["wdr_Id"]);
                    Assert.Equal(1, (int)r["wdr_Domyslny"]);
                    Assert.Equal(2, (int)r["wdr_LiczbaKopii"]);
                    // The new printout must be the last row returned.
                    Assert.False(r.Read());
                }
                // A template in use stays (SQL Server's foreign key error 547).
                Assert.Equal(547, Assert.Throws<SqlException>(() => Procedura(c, t, "sp_UsunSzablonWydruku", "@idSzablonu", szablon).ExecuteNonQuery()).Number);
                // The rollback also undoes the counter increments and every row added above.
                t.Rollback();
            }
        }

        [Fact]
        public void LogowanieIUprawnieniaZRoliZmienionePrzezUzytkownika()
        {
            using (var c = Polacz())
            using (var t = c.BeginTransaction())
            {
                // One batch adds two permissions named n + "1" and n + "2" and a user with login
                // n. It returns the user's id and the lower permission id. LIKE @n || '_' matches
                // exactly one trailing character, so it matches only these two rows.
                var dane = new SqlCommand("INSERT INTO uprawnienia (nazwa, tytul) VALUES (@n || '1', 'a'), (@n || '2', 'b'); " +
                    "INSERT INTO pdm_Uzytkownicy (uzt_Login, uzt_Haslo) VALUES (@n, @haslo); " +
                    "SELECT (SELECT uzt_Id FROM pdm_Uzytkownicy WHERE uzt_Login = @n), (SELECT min(id) FROM uprawnienia WHERE nazwa LIKE @n || '_')", c, t);
                // Sixteen hex digits of a GUID are enough to keep the login and the names unique
                // to this run.
                string n = Guid.NewGuid().ToString("N").Substring(0, 16);
                dane.Parameters.AddWithValue("@n", n);
                dane.Parameters.AddWithValue("@haslo", "5F4DCC3B5AA765D61D8327DEB882CF99");
                int uzytkownik, uprawnienie;
                using (var r = dane.ExecuteReader()) { r.Read(); uzytkownik = r.GetInt32(0); uprawnienie = r.GetInt32(1); }

                // Returns the @wynik output: 1 for the password value stored with the user above,
                // 0 for any other, as asserted below.
                Func<string, int> loguj = haslo =>
                {
                    var k = Procedura(c, t, "czypoprawnedanelogowania", "@id", uzytkownik, "@haslo", haslo);
                    return Wyjscie(k, "@wynik");
                };
                Assert.Equal(1, loguj("5F4DCC3B5AA765D61D8327DEB882CF99"));
                Assert.Equal(0, loguj("00000000000000000000000000000000"));

                // A role with both permissions; the user then loses the first one.
                var rola = Procedura(c, t, "dodajrole", "@nazwa", "rola" + n, "@opis", "");
                // @id goes in as -1 and comes back holding the new role's id, so the parameter is
                // InputOutput.
                rola.Parameters.Add("@id", SqlDbType.Int).Value = -1;
                rola.Parameters["@id"].Direction = ParameterDirection.InputOutput;
                rola.ExecuteNonQuery();
                int idRoli = (int)rola.Parameters["@id"].Value;
                // Relies on the two permissions having consecutive ids: uprawnienie and
                // uprawnienie + 1.
                foreach (int u in new[] { uprawnienie, uprawnienie + 1 })
                    Procedura(c, t, "zmienuprawnienieroli", "@idRoli", idRoli, "@opis", "", "@wylacz", false, "@zlecajacy", DBNull.Value, "idUprawnienia", u).ExecuteNonQuery();
                // The role is assigned before the per-user change, so that change overrides a
                // permission the role grants.
                Procedura(c, t, "zmiendaneuzytkownika", "@uzytkownikId", uzytkownik, "@status", true, "@login", n, "@rolaId", idRoli).ExecuteNonQuery();
                Procedura(c, t, "zmienuprawnienieuzytkownika", "@uzytkownikId", uzytkownik, "@uprawnienieId", uprawnienie, "@wlacz", false, "@zlecajacy", uzytkownik).ExecuteNonQuery();
                var wlaczone = new System.Collections.Generic.List<int>();
                using (var r = Procedura(c, t, "uprawzroliuzytkownika", "@uzytkownikId", uzytkownik).ExecuteReader())
                    while (r.Read())
                        wlaczone.Add((int)r["Wlaczone"]);
                // The expected list is ordered. The first permission, switched off for the user,
                // reports 0. The second, still granted by the role, reports 1.
                Assert.Equal(new[] { 0, 1 }, wlaczone);
                t.Rollback();
            }
        }

        [Fact]
        public void ZapytaniaKasyIZarzadzaniaWJednymKsztalcie()
        {
            using (var c = Polacz())
            using (var t = c.BeginTransaction())
            {
                // One batch adds a user, a workstation, and two COM1 scales on it (rodzaj 1 and
                // 2). It also adds a COM2 scale of rodzaj 2 with no workstation, an open session
                // and a document, then returns their ids. The document id is the highest existing
                // one plus 1000, e.g. 1000 on an empty table, so it cannot collide.
                var dane = new SqlCommand("INSERT INTO pdm_Uzytkownicy (uzt_Login, uzt_Imie) VALUES (@n, 'Anna'); " +
                    "INSERT INTO pdm_Stanowiska (pos_Nazwa, pos_NazwaSieciowa) VALUES (@n, @n); " +
                    "INSERT INTO wagi (stanowisko_id, port, rodzaj) SELECT max(pos_Id), 'COM1', r FROM pdm_Stanowiska, (VALUES (1), (2)) v (r) GROUP BY r; " +
                    "INSERT INTO wagi (port, rodzaj) VALUES ('COM2', 2); " +
                    "INSERT INTO sesje (uzytkownik_id, otwarcie) SELECT max(uzt_Id), LOCALTIMESTAMP FROM pdm_Uzytkownicy; " +
                    "INSERT INTO dok__Dokumenty (dok_Id, dok_Typ, dok_Stan, dok_PracownikId) SELECT coalesce(max(dok_Id), 0) + 1000, 1, 1, (SELECT max(uzt_Id) FROM pdm_Uzytkownicy) FROM dok__Dokumenty; " +
                    "SELECT max(pos_Id), (SELECT max(id) FROM sesje), (SELECT max(uzt_Id) FROM pdm_Uzytkownicy), (SELECT max(dok_Id) FROM dok__Dokumenty), " +
                    "(SELECT max(idwagi) FROM wagi WHERE rodzaj = 2 AND stanowisko_id IS NOT NULL), (SELECT max(idwagi) FROM wagi WHERE rodzaj = 2 AND stanowisko_id IS NULL), " +
                    "(SELECT max(idwagi) FROM wagi WHERE rodzaj = 1) FROM pdm_Stanowiska", c, t);
                // One value serves as the login, the workstation name and its network name.
                dane.Parameters.AddWithValue("@n", Guid.NewGuid().ToString("N"));
                // czytnik is the rodzaj 2 scale on this workstation, wolny the rodzaj 2 scale with
                // no workstation, and waga the rodzaj 1 scale.
                int stanowisko, sesja, uzytkownik, dokument, czytnik, wolny, waga;
                using (var r = dane.ExecuteReader())
                {
                    r.Read();
                    stanowisko = r.GetInt32(0); sesja = r.GetInt32(1); uzytkownik = r.GetInt32(2); dokument = r.GetInt32(3);
                    czytnik = r.GetInt32(4); wolny = r.GetInt32(5); waga = r.GetInt32(6);
                }

                // The RS readers: the till's workstation's (016 with @posid), every one (015 sends no @posid).
                var tekst = new SqlCommand("SELECT tresc FROM v_ZapytaniaSql WHERE nazwa = 'czytnikirslista'", c, t).ExecuteScalar().ToString();
                Func<SqlCommand, System.Collections.Generic.List<int>> czytniki = k =>
                {
                    var l = new System.Collections.Generic.List<int>();
                    using (var r = k.ExecuteReader()) while (r.Read()) l.Add((int)r["IdWagi"]);
                    return l;
                };
                var kasy = new SqlCommand(tekst, c, t);
                kasy.Parameters.AddWithValue("@posid", stanowisko);
                // With @posid, only this workstation's rodzaj 2 reader comes back.
                Assert.Equal(new[] { czytnik }, czytniki(kasy));
                // Without @posid, readers with and without a workstation both come back, but the
                // rodzaj 1 scale never does.
                var wszystkie = czytniki(new SqlCommand(tekst, c, t));
                Assert.Contains(czytnik, wszystkie);
                Assert.Contains(wolny, wszystkie);
                Assert.DoesNotContain(waga, wszystkie);

                // 015 reads the session's operators and the documents by position.
                using (var r = Procedura(c, t, "zwrocoperatorowsesji", "@sesja", sesja).ExecuteReader())
                {
                    // Columns are read by position: 0 is the first name, 2 the user id, 4 the
                    // literal "sprzedawca".
                    Assert.True(r.Read());
                    Assert.Equal("Anna", r.GetString(0));
                    Assert.Equal(uzytkownik, r.GetInt32(2));
                    Assert.Equal("sprzedawca", r.GetString(4));
                }
                // Type 1 documents from today to tomorrow, in a page of exactly one row (rows 1 to
                // 1).
                var lista = Procedura(c, t, "dokumentyfiltrowane", "@typ", 1, "@dataOd", DateTime.Today, "@dataDo", DateTime.Today.AddDays(1), "@sync", DBNull.Value,
                    "@kategoria", DBNull.Value, "@statUniewaznienia", 0, "@czyUproszczone", false, "@wierszPoczatkowy", 1, "@wierszKoncowy", 1);
                using (var r = lista.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // The result has 54 columns, and callers read positions 0, 14 and 40, so the
                    // column order is part of what is checked.
                    Assert.Equal(54, r.FieldCount);
                    Assert.Equal(dokument, r.GetInt32(0));
                    Assert.Equal(1, r.GetInt32(14));
                    Assert.False(r.GetBoolean(40));
                    Assert.False(r.Read());
                }
                t.Rollback();
            }
        }
    }
}
