/*
 * Gives the telemetry library product, licence, version and session data for a Sprint database.
 * The licence is read from the database named by the abstract ConnectionString that subclasses
 * provide. GetActiveProducts combines that licence with the count of open sessions from
 * ZwrocListeAktywnychSesji. ProvideTelemetryUser makes sure a read-only database user exists and,
 * when it is missing, creates it in one transaction with per-column denials. Of the On...Sending
 * hooks, only the start-session and licence-session ones change the record, tagging it with
 * SubProductName.
 */
using ZenleZa.Mox.TelemetryClient;
using ZenleZa.Mox.TelemetryClient.Models;
using Forest.Common.DB;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Common.Telemetria
{
    public abstract class SprintTelemetryManager : ISprintTelemetryManager, ITelemetryManager
    {
        private ZapytaniaHandler m_zapytaniaHandler;

        public abstract string ConnectionString { get; }
        public abstract string DatabaseName { get; }
        public abstract string UserId { get; }
        public abstract string SubProductName { get; }

        public int CompanyId => 0;
        /// <summary>
        /// Both custom service addresses read the same registry value. An absent value yields the
        /// empty-string default, while an absent key makes Registry.GetValue return null.
        /// </summary>
        public string CustomLicenceService => (string)Registry.GetValue(
                  @"HKEY_CURRENT_USER\Software\InsERT\TelemetryTestServiceEnable",
                  "TestServiceAddress", string.Empty);
        public string CustomTelemetryService => (string)Registry.GetValue(
                  @"HKEY_CURRENT_USER\Software\InsERT\TelemetryTestServiceEnable",
                  "TestServiceAddress", string.Empty);
        /// <summary>
        /// Reads the licence from the database again on every access.
        /// </summary>
        public string DatabaseGuid => DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(ConnectionString).IdentyfikatorBazyForesta.ToString();
        public string ProductName => ProductFamily.Sprint.ToString();

        /// <summary>
        /// Always returns a list with exactly one entry, describing the Sprint product.
        /// </summary>
        public IEnumerable<ActiveProductInfo> GetActiveProducts()
        {
            var ret = new List<ActiveProductInfo>();
            // The session count covers only open sessions, because the procedure call filters on
            // that state.
            var list = ZwrocListeAktywnychSesji();
            var licencja = DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(ConnectionString);
            ActiveProductInfo info = new ActiveProductInfo(
                    productName: ProductName,
                    productStatus: licencja.SprawdzStatusLicencji().ToString(),
                    productSubType: null,
                    activeSessions: list.Count(),
                    connectedModules: licencja.ZwrocLiczbeStanowisk(),
                    activeUsers: null,
                    productDetails: null
                );

            ret.Add(info);

            return ret;
        }

        public RequestAuthorization GetSqlTelemetryAuthorization(bool forceRefresh)
        {
            return null;
        }

        public bool IsDebug => false;
        public bool IsDemo
        {
            get
            {
                var licencja = DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(ConnectionString);
                // Both an active demo and an expired demo count as demo.
                return licencja.SprawdzStatusLicencji() == StatusLicencji.Demo ||
                       licencja.SprawdzStatusLicencji() == StatusLicencji.Demo_Wygasla;
            }
        }

        public string LicenceId => null;
        public string LicenceNumber {
            get
            {
                // Only the POSTGT and Interfejs versions report a licence number, taken from the
                // GT licence data. Every other version gets null.
                if (DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.POSTGT ||
                    DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.Interfejs)
                {
                    return (DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(ConnectionString) as DaneLicencyjneGT).NumerLicencji;
                }
                else
                {
                    return null;
                }
            }
        }
        public LicensingType LicensingType => LicensingType.SprintLicence;
        public string[] Multiprogram => new string[] { ProductFamily.Sprint.ToString() };
        /// <summary>
        /// Uses the working area, which excludes the taskbar. On a 1920x1080 screen with a 40-pixel
        /// taskbar this gives "1920x1040".
        /// </summary>
        public string PrimaryScreenResolution => $"{Screen.PrimaryScreen.WorkingArea.Width}x{Screen.PrimaryScreen.WorkingArea.Height}";
        public ProductId ProductId => ProductId.SprintClient;
        public Version ProductVersion => Assembly.GetEntryAssembly().GetName().Version;
        public string ProductVersionName => NumerWersji.Aktualna.WersjaMarketingowa;
        public string ProductVersionString => Assembly.GetEntryAssembly().GetName().Version.ToString();

        /// <summary>
        /// Fixed name of the database user that is created and handed to telemetry.
        /// </summary>
        private string _telemetryUserName = "db_sql_user";
        /// <summary>
        /// Opens its own connection, which the using block disposes. It creates the user only when
        /// the existence check fails, then returns the name either way.
        /// </summary>
        public string ProvideTelemetryUser()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString)) {
                conn.Open();

                if (!SqlUserExists(conn))
                {
                    CreateSqlUser(conn);
                }
            }            

            return _telemetryUserName;
        }

        private bool SqlUserExists(DbConnection connection)
        {
            DbCommand cmdisUserExist = connection.CreateCommand();
            // The query yields 1 when a principal with that name exists. With no matching row
            // ExecuteScalar returns null.
            cmdisUserExist.CommandText = $"SELECT 1 FROM sys.database_principals WHERE name = '{_telemetryUserName}'";
            int? userexists = (int?)cmdisUserExist.ExecuteScalar();
            // A null result from a missing row compares as not equal to 1, so the method returns
            // false.
            return userexists?.Equals(1) == true;
        }

        private void CreateSqlUser(DbConnection connection)
        {
            StringBuilder sb = new StringBuilder();

            // XACT_ABORT makes any failing statement roll back the whole transaction, so the user
            // is never left created without its role memberships or denials.
            sb.AppendLine("SET XACT_ABORT ON");
            sb.AppendLine("BEGIN TRANSACTION;");
            // The user is not tied to a server login; it exists only inside this database.
            sb.AppendLine($"CREATE USER {_telemetryUserName} WITHOUT LOGIN;");
            sb.AppendLine($"EXEC sp_addrolemember 'db_datareader', '{_telemetryUserName}';");
            // The reader role grants SELECT on all tables, and the deny-writer role blocks every
            // insert, update and delete.
            sb.AppendLine($"EXEC sp_addrolemember 'db_denydatawriter', '{_telemetryUserName}';");

            // Emits one DENY per table in TelemetryForbiddenColumns. For example, table key "X"
            // with columns a and b gives "DENY SELECT ON dbo.X (a, b) TO db_sql_user;".
            foreach (KeyValuePair<string, List<string>> item in new TelemetryForbiddenColumns())
            {
                sb.AppendLine($"DENY SELECT ON  dbo.{item.Key} ({string.Join(", ", item.Value)}) TO {_telemetryUserName};");
            }

            sb.AppendLine("COMMIT;");

            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sb.ToString();
                // The whole script, from SET XACT_ABORT to COMMIT, runs as a single batch.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Hooks with empty bodies pass their records on unchanged.
        /// </summary>
        public void OnDynamicComputerInfoSending(TelemetryRecord dynamicComputerInfoRecord)
        {
            
        }

        public void OnEndSessionSending(TelemetryRecord endSessionRecord)
        {
           
        }

        public void OnHardwareInfoSending(TelemetryRecord computerInfoRecord)
        {
            
        }

        public void OnLicenceSessionSending(TelemetryRecord licenceSessionRecord)
        {
            licenceSessionRecord.AddProperty("SprintSubProduct", SubProductName);
        }

        public void OnOSInfoSending(TelemetryRecord OSinfoRecord)
        {
           
        }

        public void OnSqlServerInfoSending(TelemetryRecord sqlServerInfoRecord)
        {
            
        }

        public void OnStartSessionSending(TelemetryRecord startSessionRecord)
        {
            startSessionRecord.AddProperty("SprintSubProduct", SubProductName);
        }

        /// <summary>
        /// Calls sp_listasesji filtered only by the open state, with the user and date filters left
        /// null. Each result row is mapped by column position into a Sesja with its station and
        /// operator.
        /// </summary>
        public List<Sesja> ZwrocListeAktywnychSesji()
        {
            SqlConnection m_polaczenie = null;
            string _zapytanie = string.Empty;

            try
            {
                m_zapytaniaHandler = new ZapytaniaHandler();
                m_polaczenie = new SqlConnection(ConnectionString);
                m_polaczenie.Open();

                string _nazwaProcedury = "[sp_listasesji]";
                ZapytanieSQL _zapytanieSQL = new ZapytanieSQL();

                _zapytanie = _nazwaProcedury;

                SqlCommand m_zapytanie = new SqlCommand(_zapytanie, m_polaczenie);
                m_zapytanie.CommandType = CommandType.StoredProcedure;
                m_zapytanie.Parameters.Add("@uzytkownik", SqlDbType.Int).Value = null;
                m_zapytanie.Parameters.Add("@stan", SqlDbType.Int).Value = (int)Sesja.StanSesji.otwarta;
                m_zapytanie.Parameters.Add("@dataOd", SqlDbType.DateTime).Value = null;
                m_zapytanie.Parameters.Add("@dataDo", SqlDbType.DateTime).Value = null;

                SqlDataReader m_odczyt = m_zapytanie.ExecuteReader();

                List<Sesja> _lista = new List<Sesja>();

                while (m_odczyt.Read())
                {
                    // Column 0 is the session id, column 7 the opening date, and column 8 the
                    // closing date, which may be null.
                    Sesja _sesja = new Sesja
                    {
                        Id = m_odczyt.GetInt32(0),  // nieopcjonalne
                        DataOtwarcia = m_odczyt.GetDateTime(7), //nieoptcjonalne
                        DataZamkniecia = m_odczyt.IsDBNull(8) ? (DateTime?)null : m_odczyt.GetDateTime(8)
                    };

                    // A station object is created only when column 4 holds an id. Otherwise
                    // Stanowisko keeps its default.
                    if(!m_odczyt.IsDBNull(4))
                    {
                        _sesja.Stanowisko = new StanowiskoUstawienia { Id = m_odczyt.GetInt32(4) };

                        _sesja.Stanowisko.Nazwa = m_odczyt.IsDBNull(5) ? string.Empty : m_odczyt.GetString(5);
                        _sesja.Stanowisko.NazwaSieciowa = m_odczyt.IsDBNull(6) ? string.Empty : m_odczyt.GetString(6);
                    }

                    _sesja.Operator = new Uzytkownik();

                    // Column 1 is read without a null check, so every row must carry an operator
                    // id.
                    _sesja.Operator.Id = m_odczyt.GetInt32(1);

                    _sesja.Operator.Imie = m_odczyt.IsDBNull(2) ? string.Empty : m_odczyt.GetString(2);
                    _sesja.Operator.Nazwisko = m_odczyt.IsDBNull(3) ? string.Empty : m_odczyt.GetString(3);

                    // Column 9 is cast straight to the SOS status enum, so it must be a non-null
                    // integer.
                    _sesja.StatusSOS = (Sesja.StatusSesjiSOS)m_odczyt.GetInt32(9);
                    _sesja.Komunikat = m_odczyt.IsDBNull(10) ? string.Empty : m_odczyt.GetString(10);
                    // When a column is null, the balance difference and the shortage payment keep
                    // their default values.
                    if (!m_odczyt.IsDBNull(11))
                    {
                        _sesja.dec_BilansSumaRoznica = m_odczyt.GetDecimal(11);
                    }
                    if (!m_odczyt.IsDBNull(12))
                    {
                        _sesja.DoplataDoManka = m_odczyt.GetDecimal(12);
                    }

                    _lista.Add(_sesja);
                }

                m_odczyt.Close();
                m_odczyt.Dispose();

                return _lista;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The connection is closed and disposed whether the read succeeded or threw.
                if (m_polaczenie != null)
                {
                    m_polaczenie.Close();
                    m_polaczenie.Dispose();
                }
            }
        }
    }
}
