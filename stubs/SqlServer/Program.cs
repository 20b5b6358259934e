// Stands in for SQL Server: a TDS server on 127.0.0.1 that System.Data.SqlClient logs into with SQL
// authentication and that runs what it receives on a local PostgreSQL.
// Start: SqlServer [port]   (or SQLSERVER_PORT; default 14330). PostgreSQL: PGHOST/PGPORT (127.0.0.1:5432).
// The login, password and database of the SqlClient connection are PostgreSQL's own.
// SQL Server's master (the login's database or USE master) is the login's own PostgreSQL database.
using System.Net;
using System.Net.Sockets;

namespace SqlServer;

static class Program
{
    static void Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "14330");
        string pgHost = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1";
        int pgPort = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5432");
        var nasluch = new TcpListener(IPAddress.Loopback, port);
        nasluch.Start();
        Console.WriteLine($"SqlServer: 127.0.0.1,{port} -> PostgreSQL {pgHost}:{pgPort}");
        while (true)
        {
            var klient = nasluch.AcceptTcpClient();
            klient.NoDelay = true;
            new Thread(() =>
            {
                using (klient)
                using (var sesja = new Sesja(klient.GetStream(), pgHost, pgPort))
                {
                    try { sesja.Obsluz(); }
                    catch (Exception ex) when (ex is IOException || ex is SocketException) { }
                    catch (Exception ex) { Console.Error.WriteLine("SqlServer: " + ex); }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
