// Stand-in for SQL Server Management Objects (SMO: Microsoft.SqlServer.Management.Common/Smo), which
// cannot run against the SQL Server stand-in. Only the members the management logic (014) calls: backup
// and restore of a database to and from a file, with the T-SQL statements SMO itself would send.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly string m_serwer;

        public ServerConnection(string serverInstance)
        {
            m_serwer = serverInstance;
        }

        public bool LoginSecure { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder budowniczy = new SqlConnectionStringBuilder { DataSource = m_serwer, InitialCatalog = "master" };
                if (LoginSecure)
                    budowniczy.IntegratedSecurity = true;
                else
                {
                    budowniczy.UserID = Login ?? String.Empty;
                    budowniczy.Password = Password ?? String.Empty;
                }
                return budowniczy.ConnectionString;
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public enum DeviceType { File }
    public enum BackupActionType { Database }
    public enum RestoreActionType { Database }
    public enum BackupTruncateLogType { Truncate }

    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
            Databases = new DatabaseCollection(this);
        }

        public ServerConnection ConnectionContext { get; private set; }
        public DatabaseCollection Databases { get; private set; }

        internal DataTable F_wykonaj(string sql, params KeyValuePair<string, object>[] parametry)
        {
            using (SqlConnection polaczenie = new SqlConnection(ConnectionContext.ConnectionString))
            {
                polaczenie.Open();
                SqlCommand komenda = new SqlCommand(sql, polaczenie) { CommandTimeout = 0 };
                foreach (KeyValuePair<string, object> p in parametry) komenda.Parameters.AddWithValue(p.Key, p.Value);
                DataTable tabela = new DataTable();
                using (SqlDataReader reader = komenda.ExecuteReader()) tabela.Load(reader);
                return tabela;
            }
        }
    }

    public class DatabaseCollection
    {
        private readonly Server m_serwer;

        internal DatabaseCollection(Server serwer)
        {
            m_serwer = serwer;
        }

        public bool Contains(string name)
        {
            DataTable wynik = m_serwer.F_wykonaj("SELECT COUNT(*) FROM sys.databases WHERE name = @nazwa", new KeyValuePair<string, object>("@nazwa", name));
            return Convert.ToInt32(wynik.Rows[0][0]) > 0;
        }
    }

    public class BackupDeviceItem
    {
        public BackupDeviceItem(string name, DeviceType deviceType)
        {
            Name = name;
            DeviceType = deviceType;
        }

        public string Name { get; private set; }
        public DeviceType DeviceType { get; private set; }
    }

    public class RelocateFile
    {
        public RelocateFile(string logicalFileName, string physicalFileName)
        {
            LogicalFileName = logicalFileName;
            PhysicalFileName = physicalFileName;
        }

        public string LogicalFileName { get; private set; }
        public string PhysicalFileName { get; private set; }
    }

    public abstract class BackupRestoreBase
    {
        protected BackupRestoreBase()
        {
            Devices = new List<BackupDeviceItem>();
        }

        public string Database { get; set; }
        public List<BackupDeviceItem> Devices { get; private set; }

        protected static string F_nazwa(string nazwa)
        {
            return "[" + nazwa.Replace("]", "]]") + "]";
        }

        protected static string F_tekst(string tekst)
        {
            return "N'" + tekst.Replace("'", "''") + "'";
        }

        protected string F_urzadzenia()
        {
            List<string> pliki = new List<string>();
            foreach (BackupDeviceItem urzadzenie in Devices) pliki.Add("DISK = " + F_tekst(urzadzenie.Name));
            return String.Join(", ", pliki);
        }
    }

    public class Backup : BackupRestoreBase
    {
        public BackupActionType Action { get; set; }
        public bool Incremental { get; set; }
        public bool Initialize { get; set; }
        public BackupTruncateLogType LogTruncation { get; set; }

        public void SqlBackup(Server srv)
        {
            StringBuilder sql = new StringBuilder("BACKUP DATABASE " + F_nazwa(Database) + " TO " + F_urzadzenia());
            List<string> opcje = new List<string>();
            if (Incremental) opcje.Add("DIFFERENTIAL");
            if (Initialize) opcje.Add("INIT");
            if (opcje.Count > 0) sql.Append(" WITH " + String.Join(", ", opcje));
            srv.F_wykonaj(sql.ToString());
        }
    }

    public class Restore : BackupRestoreBase
    {
        public Restore()
        {
            RelocateFiles = new List<RelocateFile>();
        }

        public RestoreActionType Action { get; set; }
        public List<RelocateFile> RelocateFiles { get; private set; }
        public bool ReplaceDatabase { get; set; }
        public bool NoRecovery { get; set; }

        /// <summary>
        /// Files held in the backup: logical name, physical name, ... (RESTORE FILELISTONLY).
        /// </summary>
        public DataTable ReadFileList(Server srv)
        {
            return srv.F_wykonaj("RESTORE FILELISTONLY FROM " + F_urzadzenia());
        }

        public void SqlRestore(Server srv)
        {
            List<string> opcje = new List<string>();
            foreach (RelocateFile plik in RelocateFiles) opcje.Add("MOVE " + F_tekst(plik.LogicalFileName) + " TO " + F_tekst(plik.PhysicalFileName));
            if (ReplaceDatabase) opcje.Add("REPLACE");
            opcje.Add(NoRecovery ? "NORECOVERY" : "RECOVERY");
            srv.F_wykonaj("RESTORE DATABASE " + F_nazwa(Database) + " FROM " + F_urzadzenia() + " WITH " + String.Join(", ", opcje));
        }
    }
}
