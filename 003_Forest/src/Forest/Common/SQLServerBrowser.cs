/*
 * Finds SQL Server instances and databases and checks what a database contains, so settings
 * screens can offer server and database lists. The static UstawieniaGT and UstawieniaDb settings
 * must be assigned before the database listing methods, which return an empty list while they are
 * null. A listing connects without a catalog to read names from master, then skips the four system
 * databases. It opens every other database and runs marker queries: database-level extended
 * properties such as inspdm, inspdmQuattro and wer, or a check for the
 * InsLauncher.InstalledProducts table. Errors for a single database are swallowed, and an empty
 * database list becomes one placeholder entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data.Sql;
using System.Data;
using System.Data.SqlClient;
using Forest.Common.DB;

namespace Forest.Common
{
    public class SQLServerBrowser
    {
        /// <summary>
        /// Array.IndexOf compares names exactly, so a system database reported in other letter case
        /// would not be skipped.
        /// </summary>
        private static string[] bazySystemowe = new string[] { "master", "tempdb", "model", "msdb" };

        /// <summary>
        /// The data source enumerator returns one row per instance it discovers on the network.
        /// Column 0 is the server, 1 the instance and 3 the version. A row is kept if its version
        /// is unknown or its major number is at least 9. For example, "10.50.1600.1" is kept and
        /// "8.00.194" is dropped.
        /// </summary>
        public static List<string> ListServers()
        {
            DataTable servers = SqlClientFactory.Instance.CreateDataSourceEnumerator().GetDataSources();
            List<string> LWynik = new List<string>();
            foreach (DataRow row in servers.Rows)
            {
                object ver =  row[3];
                if (ver == DBNull.Value || int.Parse(((string)ver).Split('.')[0]) >= 9)
                {
                    // A named instance is shown as "server\instance"; the default instance, with
                    // an empty or missing name, is shown as the server name alone.
                    if ((row[1] != DBNull.Value) && (((string)(row[1])).Length > 0))
                        LWynik.Add(String.Format("{0}\\{1}", row[0], row[1]));
                    else
                        LWynik.Add((string)row[0]);
                }
            }
            LWynik.Sort();
            return LWynik;
        }

        /// <summary>
        /// Same as ListServers but with no version filter. When nothing is found, the list holds
        /// only the "(nie znaleziono)" placeholder.
        /// </summary>
        public static List<string> ListAllServers()
        {
            DataTable servers = SqlClientFactory.Instance.CreateDataSourceEnumerator().GetDataSources();
            List<string> LWynik = new List<string>();
            foreach (DataRow row in servers.Rows)
            {
                object ver = row[3];
                if ((row[1] != DBNull.Value) && (((string)(row[1])).Length > 0))
                    LWynik.Add(String.Format("{0}\\{1}", row[0], row[1]));
                else
                    LWynik.Add((string)row[0]);
            }
            if (!LWynik.Any())
                LWynik.Add("(nie znaleziono)");
            LWynik.Sort();
            return LWynik;
        }
        /// <summary>
        /// Connection failures propagate to the caller. The property scan uses a fixed 600-second
        /// command timeout, while the table check below uses the configured one.
        /// </summary>
        public static bool SprawdzPoprawnoscWersjiBazySystemuZewnetrznego(SystemZewnetrznyUstawienia gtUstawienia)
        {
            using (SqlConnection conn = new SqlConnection(ConnString(gtUstawienia, gtUstawienia.Baza)))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(CheckFramSql, conn);
                cmd.CommandTimeout = 600;
                bool czyChowanyZew = false;
                bool wersja2000 = false;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The marker flag is set only if the marker matches the configured
                            // system kind. wer must be major 1 with minor at least 2000. For
                            // example, "1.2050" passes, while "1.1999" and "2.0" do not.
                            switch (reader["name"].ToString())
                            {
                                case "inspdm":
                                    czyChowanyZew = gtUstawienia.RodzajSystemuZewnetrznego == Common.SystemZewnetrzny.Fram;
                                    break;
                                case "inspdmQuattro":
                                    czyChowanyZew = gtUstawienia.RodzajSystemuZewnetrznego == Common.SystemZewnetrzny.Katrina;
                                    break;
                                case "wer":
                                    string[] items = reader["value"].ToString().Split('.');
                                    if (int.Parse(items[0]) == 1 && int.Parse(items[1]) >= 2000)
                                        wersja2000 = true;
                                    break;
                            }
                        }
                    }
                }

                // Sprawdź w GT czy to nexo
                if(czyChowanyZew == false)
                {
                    // Reached only when no matching marker was found. A count of at least 1
                    // together with the Moria kind sets both flags. Any other outcome clears both,
                    // which also discards a wer match found earlier.
                    SqlCommand cmdMoria = new SqlCommand(CheckMoriaSql, conn);
                    cmdMoria.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    object scalarResult = cmdMoria.ExecuteScalar();
                    if (scalarResult is Int32)
                    {
                        bool result = ((int)scalarResult) >= 1 && gtUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.Moria;

                        wersja2000 = czyChowanyZew = result;
                    }
                }
                conn.Close();
                return czyChowanyZew && wersja2000;
            }

        }
        /// <summary>
        /// Any exception, including a failed connection, counts as true, so the caller treats an
        /// unreachable database as new enough.
        /// </summary>
        public static bool CzyWersja_131(SystemZewnetrznyUstawienia gtUstawienia)
        {
            try
            {
                return CzyWersja(gtUstawienia,  1, 3100);
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// Unlike the 1.31 and 1.33 checks, this one does not catch, so connection or parse errors
        /// reach the caller.
        /// </summary>
        public static bool CzyWersja_132(SystemZewnetrznyUstawienia gtUstawienia)
        {
            return CzyWersja(gtUstawienia, 1, 3200);
        }
        public static bool CzyWersja_133(SystemZewnetrznyUstawienia gtUstawienia)
        {
            try
            {
                return CzyWersja(gtUstawienia, 1, 3300);
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Uses a 1-second connection timeout, so an unreachable server fails fast. The major
        /// number must match exactly and the minor must be at least the given value. For example,
        /// with major 1 and minor 3200, "1.3250" gives true and "2.0" gives false. A database with
        /// no wer property gives true.
        /// </summary>
        public static bool CzyWersja(SystemZewnetrznyUstawienia gtUstawienia, int major, int minor)
        {
            using (SqlConnection conn = new SqlConnection(ConnString(gtUstawienia, gtUstawienia.Baza, 1)))
            {
                conn.Open();
                String sqlWer = "SELECT value from ::fn_listextendedproperty(default, default, default, default, default, default, default ) where name = 'wer';";
                SqlCommand cmd = new SqlCommand(sqlWer, conn);
                cmd.CommandTimeout = 600;
                bool czyWersja = false;
                object scalarResult = cmd.ExecuteScalar();
                if (scalarResult != null)
                {
                    var items = ((string)scalarResult).Split('.');
                    if (int.Parse(items[0]) == major && int.Parse(items[1]) >= minor)
                        czyWersja = true;
                    return czyWersja;
                }
                else
                    return true;
            }

        }

        /// <summary>
        /// Shared by every caller. ListInsertDatabases reads it, so it must be assigned through
        /// UstawieniaGT before listing.
        /// </summary>
        static SystemZewnetrznyUstawienia gtUstawienia;
        public static SystemZewnetrznyUstawienia UstawieniaGT { get { return SQLServerBrowser.gtUstawienia; } set { SQLServerBrowser.gtUstawienia = value; } }

        /// <summary>
        /// Returns 1 when the table InstalledProducts exists in schema InsLauncher, and 0
        /// otherwise.
        /// </summary>
        private static string CheckMoriaSql = "SELECT COUNT(*) FROM sys.tables WHERE name IN ('InstalledProducts') AND schema_id  = (SELECT schema_id FROM sys.schemas WHERE name = 'InsLauncher');";
        /// <summary>
        /// Counts installed product rows with major version 2 or higher. It runs only after
        /// CheckMoriaSql confirmed the table exists.
        /// </summary>
        private static string MoriaDbV2 = "SELECT COUNT(*) FROM InsLauncher.InstalledProducts WHERE VersionMajor >= 2;";
        /// <summary>
        /// With every argument left at default, the function returns the database-level extended
        /// properties, one name/value row each.
        /// </summary>
        private static string CheckFramSql = "SELECT * from ::fn_listextendedproperty(default, default, default, default, default, default, default )";

        public static List<string> ListGTDatabases()
        {
            return ListInsertDatabases(SystemZewnetrzny.Fram);
        }
        public static List<string> ListNavireoDatabases()
        {
            return ListInsertDatabases(SystemZewnetrzny.Katrina);
        }

        public static List<string> ListNexoDatabases()
        {
            return ListInsertDatabases(SystemZewnetrzny.Moria);
        }
        public static List<string> ListNexoGtDatabases()
        {
            // Combining two values with bitwise OR makes ListInsertDatabases run both the property
            // scan and the table check on each database.
            return ListInsertDatabases(SystemZewnetrzny.Moria | SystemZewnetrzny.Fram);
        }

        private static List<string> ListInsertDatabases(SystemZewnetrzny systemZewn)
        {
            if (gtUstawienia == null)
                return new List<string>();
            DataTable dt = new DataTable();
            try
            {
                // With a null catalog, the connection opens in the login's default database. Any
                // failure here leaves the table empty, so the result is just the placeholder.
                using (SqlConnection conn = new SqlConnection(ConnString(gtUstawienia, null)))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT name FROM master..sysdatabases", conn);
                    cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    dt.Load(cmd.ExecuteReader());
                }
            }
            catch (Exception ) { }
            List<string> LWynik = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                string db = (string)row["name"];
                if (Array.IndexOf(bazySystemowe, db) >= 0)
                    continue;
                using (SqlConnection conn = new SqlConnection(ConnString(gtUstawienia, db)))
                {
                    try
                    {
                        bool czyChowanyZew = false;
                        bool wersja2000 = false;
                        conn.Open();
                        // When both Katrina and Fram bits are set, KatrinaSz is true, so only the
                        // inspdmQuattro marker counts.
                        if ((systemZewn & SystemZewnetrzny.Katrina) == SystemZewnetrzny.Katrina || (systemZewn & SystemZewnetrzny.Fram) == SystemZewnetrzny.Fram)
                        {
                            bool KatrinaSz = (systemZewn & SystemZewnetrzny.Katrina) == SystemZewnetrzny.Katrina;
                            SqlCommand cmd = new SqlCommand(CheckFramSql, conn);
                            cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                if (reader.HasRows)
                                {
                                    while (reader.Read())
                                    {
                                        switch (reader["name"].ToString())
                                        {
                                            case "inspdm":
                                                czyChowanyZew = !KatrinaSz;
                                                break;
                                            case "inspdmQuattro":
                                                czyChowanyZew = KatrinaSz;
                                                break;
                                            case "wer":
                                                string[] items = reader["value"].ToString().Split('.');
                                                if (int.Parse(items[0]) == 1 && int.Parse(items[1]) >= 2000)
                                                    wersja2000 = true;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        // Sprawdź w GT czy to nexo
                        if (czyChowanyZew == false && (systemZewn & SystemZewnetrzny.Moria) == SystemZewnetrzny.Moria && db.ToLower().Equals("insert_launcher") == false)
                        {
                            SqlCommand cmdMoria = new SqlCommand(CheckMoriaSql, conn);
                            cmdMoria.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                            object scalarResult = cmdMoria.ExecuteScalar();
                            if (scalarResult is Int32 && (((int)scalarResult) >= 1))
                            {
                                var cmdMoriaV2 = new SqlCommand(MoriaDbV2, conn);
                                cmdMoriaV2.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                                scalarResult = cmdMoriaV2.ExecuteScalar();
                                if (scalarResult is Int32)
                                    czyChowanyZew = wersja2000 = ((int)scalarResult) >= 1;
                            }
                        }

                        // For example, when Fram is requested and the database has inspdm and wer
                        // "1.2100", both flags are true and the name is added.
                        if (czyChowanyZew && wersja2000)
                            LWynik.Add(db);

                    }
                    catch { }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            if (!LWynik.Any())
                LWynik.Add("(nie znaleziono)");
            LWynik.Sort();
            return LWynik;
        }

        static DBUstawienia dbUstawienia;
        public static DBUstawienia UstawieniaDb { get { return SQLServerBrowser.dbUstawienia; } set { SQLServerBrowser.dbUstawienia = value; } }
        public static SystemZewnetrzny RodzajSystemuZewnetrznego(SystemZewnetrznyUstawienia ustawienia)
        {
            return RodzajSystemuZewnetrznego(ustawienia.ConnectionString);
        }
        /// <summary>
        /// Starts from Fram. The table check may switch the result to Moria, but the property scan
        /// runs afterwards and an inspdm or inspdmQuattro marker overrides it. If both markers
        /// exist, the one read last wins. With no marker and no table, the result stays Fram.
        /// </summary>
        public static SystemZewnetrzny RodzajSystemuZewnetrznego(string connectionString)
        {
            SystemZewnetrzny result = SystemZewnetrzny.Fram;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                if (conn.State == ConnectionState.Open)
                {
                    SqlCommand cmdMoria = new SqlCommand(CheckMoriaSql, conn);
                    cmdMoria.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    object scalarResult = cmdMoria.ExecuteScalar();
                    if (scalarResult is Int32)
                    {
                        if (((int)scalarResult) >= 1)
                            result = SystemZewnetrzny.Moria;
                    }
                    SqlCommand cmd = new SqlCommand(CheckFramSql, conn);
                    cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                switch (reader["name"].ToString())
                                {
                                    case "inspdm":
                                        result = SystemZewnetrzny.Fram;
                                        break;
                                    case "inspdmQuattro":
                                        result = SystemZewnetrzny.Katrina;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Works like ListInsertDatabases but uses UstawieniaDb. A database is listed only if it
        /// carries the named extended property tested by the query, in which case the query returns
        /// jest = 1.
        /// </summary>
        public static List<string> ListForestDatabases()
        {
            if (dbUstawienia == null)
                return new List<string>();
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnString(dbUstawienia, null)))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT name FROM master..sysdatabases", conn);
                    cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    dt.Load(cmd.ExecuteReader());
                }
            }
            catch (Exception ) { }
            List<string> LWynik = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                string db = (string)row["name"];
                if (Array.IndexOf(bazySystemowe, db) >= 0)
                    continue;
                using (SqlConnection conn = new SqlConnection(ConnString(dbUstawienia, db)))
                {
                    try
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand("IF EXISTS (SELECT * FROM sys.extended_properties WHERE name = 'wersja insert_SubiektSprint') select 1 AS [jest] else select 0 AS [jest]", conn);
                        cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.HasRows)
                        {
                            reader.Read();
                            if ((int)reader["jest"] == 1)
                                LWynik.Add(db);
                        }
                    }
                    catch { }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            if (!LWynik.Any())
                LWynik.Add("(nie znaleziono)");
            LWynik.Sort();
            return LWynik;
        }

        /// <summary>
        /// Uses the configured connection timeout. The three-argument overload lets CzyWersja pass
        /// its own timeout.
        /// </summary>
        private static string ConnString(SystemZewnetrznyUstawienia gtUst, string baza)
        {
            return ConnString(gtUst, baza, UstawieniaDodatkowe.Instancja.ConnectionTimeout);
        }

        /// <summary>
        /// For example, Windows authentication with server "HOST\INST" and timeout 15 gives
        /// "Server=HOST\INST;Connect Timeout=15;integrated security=SSPI;". With SQL
        /// authentication, the Pwd part is left out when the password is empty. A null database
        /// leaves out Initial Catalog.
        /// </summary>
        private static string ConnString(SystemZewnetrznyUstawienia gtUst, string baza, int timeout)
        {
            StringBuilder sb = new StringBuilder();
            if (gtUst.AutentykacjaWindows)
            {
                sb.Append("Server=");
                sb.Append(gtUst.Serwer);
                sb.Append(";Connect Timeout=");
                sb.Append(timeout);
                sb.Append(";integrated security=SSPI;");
            }
            else
            {
                sb.Append("User ID=");
                sb.Append(gtUst.Uzytkownik);
                sb.Append(";Server=");
                sb.Append(gtUst.Serwer);
                sb.Append(";Connect Timeout=");
                sb.Append(timeout);
                if (gtUst.Haslo.Length > 0)
                {
                    sb.Append(";Pwd=");
                    sb.Append(gtUst.Haslo);
                }
                sb.Append(';');
            }
            if (baza != null)
            {
                sb.Append("Initial Catalog=");
                sb.Append(baza);
                sb.Append(';');
            }
            return sb.ToString();
        }

        /// <summary>
        /// auth_mode 0 selects integrated security and any other value selects a SQL login.
        /// Otherwise the string is built the same way as the overload above.
        /// </summary>
        private static string ConnString(DBUstawienia dbUst, string baza)
        {
            StringBuilder sb = new StringBuilder();
            if (dbUst.auth_mode == 0)
            {
                sb.Append("Server=");
                sb.Append(dbUst.sql_server);
                sb.Append(";Connect Timeout=");
                sb.Append(UstawieniaDodatkowe.Instancja.ConnectionTimeout);
                sb.Append(";integrated security=SSPI;");
            }
            else
            {
                sb.Append("User ID=");
                sb.Append(dbUst.SamLogin);
                sb.Append(";Server=");
                sb.Append(dbUst.sql_server);
                sb.Append(";Connect Timeout=");
                sb.Append(UstawieniaDodatkowe.Instancja.ConnectionTimeout);
                if (dbUst.SamoHaslo.Length > 0)
                {
                    sb.Append(";Pwd=");
                    sb.Append(dbUst.SamoHaslo);
                }
                sb.Append(';');
            }
            if (baza != null)
            {
                sb.Append("Initial Catalog=");
                sb.Append(baza);
                sb.Append(';');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Both checks must pass: the view dbo.v_ZapytaniaSQL must exist, and the marker property
        /// query must return 1. The first failing check returns false without running the next one.
        /// </summary>
        public static bool SprawdzPoprawnoscBazyForest(DBUstawienia dBUstawienia)
        {
            using (SqlConnection conn = new SqlConnection(ConnString(dBUstawienia,dBUstawienia.database)))
            {
                conn.Open();
                
                SqlCommand c = new SqlCommand(
                    "SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[v_ZapytaniaSQL]') AND type = 'V';",conn);
                c.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                object scalarResult = c.ExecuteScalar();
                if (!(scalarResult is int) || (int)scalarResult == 0)
                    return false;

                SqlCommand cmd = new SqlCommand("IF EXISTS (SELECT * FROM sys.extended_properties WHERE name = 'wersja insert_SubiektSprint') select 1 AS [jest] else select 0 AS [jest]", conn);
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        return ((int)reader["jest"] == 1);
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// Major.minor pairs compared with the value parsed from the server. Decimal equality
        /// ignores trailing zeros, so 10.50 equals 10.5.
        /// </summary>
        private static readonly decimal _SqlServer2008R2 = new decimal(10.5);
        private static readonly decimal _SqlServer2008 = new decimal(10.0);
        private static readonly decimal _SqlServer2005 = new decimal(9.0);
        private static readonly decimal _SqlServer2000 = new decimal(8.0);

        /// <summary>
        /// Keeps the first two parts of ProductVersion. For example, "10.50.1600.1" becomes 10.50,
        /// and "9.00.5000.00" becomes 9.00, which equals 9.0. Parsing uses the invariant culture,
        /// so the dot is read as a decimal point whatever the machine's locale.
        /// </summary>
        public static decimal PobierzNumerWersjiSerweraSql(DBUstawienia dBUstawienia)
        {
            string version = null;
            using (SqlConnection conn = new SqlConnection(ConnString(dBUstawienia, dBUstawienia.database)))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("select  serverproperty('ProductVersion')", conn);
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                object result = cmd.ExecuteScalar();
                version = result.ToString();
                var v1 = version.Split('.').Take(2);
                return decimal.Parse(string.Join(".",v1), CultureInfo.InvariantCulture);
            }

        }
        public static bool CzySqlServer2000(DBUstawienia dBUstawienia)
        {
            return PobierzNumerWersjiSerweraSql(dBUstawienia) == _SqlServer2000;
        }
        public static bool CzySqlServer2005(DBUstawienia dBUstawienia)
        {
            return PobierzNumerWersjiSerweraSql(dBUstawienia) == _SqlServer2005;
        }
        public static bool CzySqlServer2008(DBUstawienia dBUstawienia)
        {
            return PobierzNumerWersjiSerweraSql(dBUstawienia) == _SqlServer2008;
        }
        /// <summary>
        /// True for 10.50 and above, such as 11.0 or 13.0. False for 10.0 and lower.
        /// </summary>
        public static bool CzyWersjaSqlObslugiwana(DBUstawienia dBUstawienia)
        {
            return PobierzNumerWersjiSerweraSql(dBUstawienia) >= _SqlServer2008R2;
        }
    }
}
