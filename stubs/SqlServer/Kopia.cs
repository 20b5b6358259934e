// SQL Server's BACKUP DATABASE ... TO DISK, RESTORE FILELISTONLY FROM DISK and RESTORE DATABASE ... FROM DISK
// [WITH REPLACE | MOVE ...], done as the Smo stand-in (stubs/Smo) does them: pg_dump -Fc writes the backup
// file, pg_restore reads it back, with the session's login. A relative file is in the temporary folder (the
// server's backup folder). PostgreSQL places a database's files itself, so MOVE is accepted and not applied.
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SqlServer;

partial class Sesja
{
    const string Plik = @"DISK\s*=\s*N?'((?:[^']|'')*)'";

    /// <summary>Runs the batch if it is a backup or restore statement; false for any other batch.</summary>
    bool KopiaZapasowa(string sql, TdsOdpowiedz o)
    {
        var opcje = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        Match kopia = Regex.Match(sql, @"^\s*BACKUP\s+DATABASE\s+\[?([^\]\s]+)\]?\s+TO\s+" + Plik, opcje),
            lista = Regex.Match(sql, @"^\s*RESTORE\s+FILELISTONLY\s+FROM\s+" + Plik, opcje),
            odtworz = Regex.Match(sql, @"^\s*RESTORE\s+DATABASE\s+\[?([^\]\s]+)\]?\s+FROM\s+" + Plik + @"(.*)$", opcje);
        if (!kopia.Success && !lista.Success && !odtworz.Success) return false;
        string PlikKopii(Group g) => Path.Combine(Path.GetTempPath(), g.Value.Replace("''", "'").Replace('\\', '/'));
        long wiersze = Wykonaj(o, 0xFD, () =>
        {
            if (kopia.Success)
                Uruchom("pg_dump", "-Fc", "-d", kopia.Groups[1].Value, "-f", PlikKopii(kopia.Groups[2]));
            else if (lista.Success)
            {
                string baza = BazaKopii(PlikKopii(lista.Groups[1]));
                var kolumny = new List<(string, TdsTyp)> { ("LogicalName", new TdsTyp { Typ = TdsTyp.NVarChar, MaxDl = 8000 }), ("PhysicalName", new TdsTyp { Typ = TdsTyp.NVarChar, MaxDl = 8000 }) };
                o.Kolumny(kolumny);
                o.Wiersz(kolumny, new object[] { baza, Path.Combine(Path.GetTempPath(), baza + ".mdf") });
                o.Wiersz(kolumny, new object[] { baza + "_log", Path.Combine(Path.GetTempPath(), baza + "_log.ldf") });
                o.Done(0xFD, TdsOdpowiedz.DoneMore | TdsOdpowiedz.DoneCount, 0xC1, 2);
            }
            else
            {
                string plik = PlikKopii(odtworz.Groups[2]), nazwa = odtworz.Groups[1].Value;
                BazaKopii(plik);
                if (Regex.IsMatch(nazwa, @"^[A-Za-z_][A-Za-z0-9_]*$")) nazwa = nazwa.ToLowerInvariant();
                using var jest = new Npgsql.NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @n", m_pg);
                jest.Parameters.AddWithValue("n", nazwa);
                if ((long)jest.ExecuteScalar() == 0)
                {
                    using var nowa = new Npgsql.NpgsqlCommand($"CREATE DATABASE \"{nazwa.Replace("\"", "\"\"")}\" ENCODING 'UTF8' TEMPLATE template0 LC_COLLATE 'C' LC_CTYPE 'C'", m_pg);
                    nowa.ExecuteNonQuery();
                    Uruchom("pg_restore", "--no-owner", "-d", nazwa, plik);
                }
                else if (Regex.IsMatch(odtworz.Groups[3].Value, @"\bREPLACE\b", opcje))
                    Uruchom("pg_restore", "--clean", "--if-exists", "--no-owner", "-d", nazwa, plik);
                else
                    throw new ProceduraException(3154, $"The backup set holds a backup of a database other than the existing '{nazwa}' database.");
            }
            return -1;
        });
        if (wiersze != -2) o.Done(0xFD, 0, 0xC3, 0);
        return true;
    }

    /// <summary>The name of the database that the backup file was taken of.</summary>
    string BazaKopii(string plik)
    {
        foreach (string linia in Uruchom("pg_restore", "-l", plik).Split('\n'))
            if (linia.StartsWith(";     dbname: ")) return linia.Substring(";     dbname: ".Length).Trim();
        throw new ProceduraException(3241, "The media family on device '" + plik + "' is incorrectly formed.");
    }

    /// <summary>A PostgreSQL client program with the session's login; its error text is thrown.</summary>
    string Uruchom(string program, params string[] argumenty)
    {
        var start = new ProcessStartInfo(program) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in new[] { "-h", m_pgHost, "-p", m_pgPort.ToString(), "-U", m_polaczenie.Username, "-w" }.Concat(argumenty))
            start.ArgumentList.Add(a);
        start.Environment["PGPASSWORD"] = m_polaczenie.Password;
        using var proces = Process.Start(start);
        var bledy = proces.StandardError.ReadToEndAsync();
        string wyjscie = proces.StandardOutput.ReadToEnd();
        proces.WaitForExit();
        if (proces.ExitCode != 0) throw new ProceduraException(3013, program + ": " + bledy.Result.Trim());
        return wyjscie;
    }
}
