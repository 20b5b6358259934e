// Stand-in for SQL Server Management Objects (SMO: Microsoft.SqlServer.Management.Common/Smo), which
// cannot run against the SQL Server stand-in. Only the members the management logic (014) calls. The
// backup and restore are done for real on the PostgreSQL database behind the SQL Server stand-in (whose
// login, password and database are PostgreSQL's own): pg_dump -Fc writes the backup file, pg_restore
// reads it back. PostgreSQL is found as the SQL Server stand-in finds it: PGHOST/PGPORT (127.0.0.1:5432).
// PostgreSQL places a database's files itself, so relocations are kept but not applied.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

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

        /// <summary>Runs a PostgreSQL client program with the connection's login; its error text is thrown.</summary>
        internal string F_uruchom(string program, params string[] argumenty)
        {
            List<string> wszystkie = new List<string> { "-h", Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
                "-p", Environment.GetEnvironmentVariable("PGPORT") ?? "5432", "-U", ConnectionContext.Login ?? String.Empty, "-w" };
            wszystkie.AddRange(argumenty);
            ProcessStartInfo start = new ProcessStartInfo(program, String.Join(" ", wszystkie.ConvertAll(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["PGPASSWORD"] = ConnectionContext.Password ?? String.Empty;
            using (Process proces = Process.Start(start))
            {
                Task<string> bledy = proces.StandardError.ReadToEndAsync();
                string wyjscie = proces.StandardOutput.ReadToEnd();
                proces.WaitForExit();
                if (proces.ExitCode != 0)
                    throw new FailedOperationException(program + ": " + bledy.Result.Trim());
                return wyjscie;
            }
        }
    }

    public class FailedOperationException : Exception
    {
        public FailedOperationException(string message) : base(message) { }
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
            return m_serwer.F_uruchom("psql", "-d", "postgres", "-Atc", "SELECT datname FROM pg_database")
                .Split('\n').Contains(name);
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

        /// <summary>The backup file (the first device), with the program's backslashes as this system's separator.</summary>
        protected string F_plik()
        {
            return Devices[0].Name.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    public class Backup : BackupRestoreBase
    {
        public BackupActionType Action { get; set; }
        public bool Incremental { get; set; }
        public bool Initialize { get; set; }
        public BackupTruncateLogType LogTruncation { get; set; }

        /// <summary>The whole database in pg_dump's custom format; the file is replaced (one backup set per file).</summary>
        public void SqlBackup(Server srv)
        {
            srv.F_uruchom("pg_dump", "-Fc", "-d", Database, "-f", F_plik());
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
        /// Files held in the backup (LogicalName, PhysicalName), as RESTORE FILELISTONLY gives them: the
        /// database's data file, then its log, under the name of the database the backup was taken of.
        /// </summary>
        public DataTable ReadFileList(Server srv)
        {
            string baza = null;
            foreach (string linia in srv.F_uruchom("pg_restore", "-l", F_plik()).Split('\n'))
                if (linia.StartsWith(";     dbname: ")) baza = linia.Substring(";     dbname: ".Length).Trim();
            if (baza == null) throw new FailedOperationException("The media set is not a database backup.");
            DataTable pliki = new DataTable();
            pliki.Columns.Add("LogicalName");
            pliki.Columns.Add("PhysicalName");
            pliki.Rows.Add(baza, Path.Combine(Path.GetTempPath(), baza + ".mdf"));
            pliki.Rows.Add(baza + "_log", Path.Combine(Path.GetTempPath(), baza + "_log.ldf"));
            return pliki;
        }

        /// <summary>
        /// Restores into Database: an existing one only with ReplaceDatabase (its objects are replaced),
        /// a missing one is created first (the login needs the right to create databases).
        /// </summary>
        public void SqlRestore(Server srv)
        {
            if (srv.Databases.Contains(Database))
            {
                if (!ReplaceDatabase) throw new FailedOperationException("The database \"" + Database + "\" already exists.");
                srv.F_uruchom("pg_restore", "--clean", "--if-exists", "--no-owner", "-d", Database, F_plik());
            }
            else
            {
                srv.F_uruchom("createdb", Database);
                srv.F_uruchom("pg_restore", "--no-owner", "-d", Database, F_plik());
            }
        }
    }
}
