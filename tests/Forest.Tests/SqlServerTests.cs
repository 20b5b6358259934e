using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace Forest.Tests
{
    /// <summary>Starts the SQL Server stand-in (and PostgreSQL with db/) when .ci/run has not, and stops what it started.</summary>
    public sealed class SerwerSql : IDisposable
    {
        Process m_serwer;

        static bool Slucha()
        {
            // The server is up when something accepts connections on port 14330.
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
            // Nothing is started when FOREST_SQL names a server or the port already answers.
            // m_serwer then stays null.
            if (Environment.GetEnvironmentVariable("FOREST_SQL") != null || Slucha()) return;
            var katalog = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(katalog.FullName, "Forest.sln"))) katalog = katalog.Parent;
            // The port is read from the last line the script prints.
            string port = Uruchom(katalog.FullName, "bash", "stubs/SqlServer/przygotuj-baze.sh").Trim().Split('\n').Last();
            Uruchom(katalog.FullName, "dotnet", "build stubs/SqlServer/SqlServer.csproj -c Release -v q");
            var start = new ProcessStartInfo("dotnet", "stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14330") { WorkingDirectory = katalog.FullName, UseShellExecute = false };
            // The server process gets that port through PGPORT.
            start.EnvironmentVariables["PGPORT"] = port;
            m_serwer = Process.Start(start);
            // Waits up to 60 × 500 ms = 30 s for the port. It does not throw if the port never
            // opens.
            for (int i = 0; i < 60 && !Slucha(); i++) Thread.Sleep(500);
        }

        public void Dispose()
        {
            // Only the process this fixture started is killed.
            if (m_serwer != null && !m_serwer.HasExited) m_serwer.Kill();
        }
    }
}
