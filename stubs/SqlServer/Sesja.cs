// Stands in for one SQL Server connection: login, SQL batches, RPC calls (sp_executesql and stored
// procedures by name) and the transaction manager requests, each run on its own PostgreSQL connection.
using System.Buffers.Binary;
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServer;

sealed partial class Sesja : IDisposable
{
    readonly TdsStrumien m_tds;
    readonly string m_pgHost;
    readonly int m_pgPort;
    NpgsqlConnection m_pg;
    NpgsqlTransaction m_transakcja;
    long m_idTransakcji;
    static long s_licznikTransakcji;

    public Sesja(Stream s, string pgHost, int pgPort) { m_tds = new TdsStrumien(s); m_pgHost = pgHost; m_pgPort = pgPort; }

    public void Dispose() { m_pg?.Dispose(); }

    public void Obsluz()
    {
        while (m_tds.Czytaj() is var (typ, status, dane))
        {
            // A RESETCONNECTION flag here only rolls back an open transaction, while SQL Server's
            // reset also clears other session state such as temporary tables and SET options.
            if ((status & 0x08) != 0 && m_transakcja != null) { m_transakcja.Rollback(); m_transakcja = null; }
            switch (typ)
            {
                case TypPakietu.PreLogin: PreLogin(); break;
                case TypPakietu.Login7: if (!Login(dane)) return; break;
                case TypPakietu.SqlBatch: Wyslij(Batch(dane)); break;
                case TypPakietu.Rpc: Wyslij(Rpc(dane)); break;
                case TypPakietu.Tm: Wyslij(Transakcja(dane)); break;
                // Each request runs to the end before the next packet is read, so an attention
                // cancels nothing here. It only gets the DONE with the attention bit that SQL
                // Server sends after cancelling.
                case TypPakietu.Attention:
                    var o = new TdsOdpowiedz();
                    o.Done(0xFD, TdsOdpowiedz.DoneAttn, 0, 0);
                    Wyslij(o);
                    break;
                default: return;
            }
        }
    }

    void Wyslij(TdsOdpowiedz o) => m_tds.Pisz(TypPakietu.Wynik, o.Bajty);

    void PreLogin()
    {
        // VERSION, ENCRYPTION (2: not supported, so nothing is encrypted), INSTOPT, THREADID, MARS.
        var opcje = new (byte token, byte[] dane)[]
        {
            (0, new byte[] { 13, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 })
        };
        var m = new MemoryStream();
        int poz = opcje.Length * 5 + 1;
        foreach (var (token, d) in opcje)
        {
            m.WriteByte(token);
            m.WriteByte((byte)(poz >> 8)); m.WriteByte((byte)poz);
            m.WriteByte((byte)(d.Length >> 8)); m.WriteByte((byte)d.Length);
            poz += d.Length;
        }
        m.WriteByte(0xFF);
        foreach (var (_, d) in opcje) m.Write(d);
        m_tds.Pisz(TypPakietu.Wynik, m.ToArray());
    }

    bool Login(byte[] b)
    {
        string Pole(int przesuniecie) =>
            Encoding.Unicode.GetString(b, BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(przesuniecie)), BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(przesuniecie + 2)) * 2);
        int rozmiar = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(8));
        string login = Pole(40), aplikacja = Pole(48), baza = Pole(68);
        int ibHaslo = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(44)), cchHaslo = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(46));
        var haslo = new byte[cchHaslo * 2];
        for (int i = 0; i < haslo.Length; i++)
        {
            int x = b[ibHaslo + i] ^ 0xA5;
            haslo[i] = (byte)((x << 4 | x >> 4) & 0xFF);
        }
        if (baza == "") baza = login;
        var o = new TdsOdpowiedz();
        m_polaczenie = new NpgsqlConnectionStringBuilder
        {
            Host = m_pgHost, Port = m_pgPort, Username = login, Password = Encoding.Unicode.GetString(haslo), ApplicationName = aplikacja, Pooling = false
        };
        try
        {
            m_pg = Polacz(baza);
        }
        catch (Exception ex)
        {
            if (ex is PostgresException { SqlState: "3D000" })
                o.Blad(4060, 11, $"Cannot open database \"{baza}\" requested by the login. The login failed.");
            else
                o.Blad(18456, 14, $"Login failed for user '{login}'. ({ex.Message})");
            o.Done(0xFD, TdsOdpowiedz.DoneError, 0, 0);
            Wyslij(o);
            return false;
        }
        if (rozmiar >= 512 && rozmiar <= 32767) m_tds.RozmiarPakietu = rozmiar;
        o.EnvChange(1, baza, "master");
        o.Blad(5701, 0, $"Changed database context to '{baza}'.", info: true);
        o.EnvChange(7, TdsTyp.DomyslnaCollation, new byte[0]);
        o.EnvChange(4, m_tds.RozmiarPakietu.ToString(), m_tds.RozmiarPakietu.ToString());
        o.Token(0xAD, t =>
        {
            t.W.Write((byte)1);
            t.W.Write(new byte[] { 0x74, 0, 0, 4 });
            t.BVarchar("SqlServer");
            t.W.Write(new byte[] { 13, 0, 0x07, 0xD0 });
        });
        o.Done(0xFD, 0, 0, 0);
        Wyslij(o);
        return true;
    }

    NpgsqlConnectionStringBuilder m_polaczenie;
    string m_baza;

    /// <summary>Opens the PostgreSQL database of that name. SQL Server's master is the login's own
    /// database (PostgreSQL's default for it) unless PostgreSQL has one named master.</summary>
    NpgsqlConnection Polacz(string baza)
    {
        m_polaczenie.Database = baza;
        var pg = new NpgsqlConnection(m_polaczenie.ConnectionString);
        try { pg.Open(); }
        catch (PostgresException ex) when (ex.SqlState == "3D000" && baza.Equals("master", StringComparison.OrdinalIgnoreCase))
        {
            pg.Dispose();
            m_polaczenie.Database = m_polaczenie.Username;
            pg = new NpgsqlConnection(m_polaczenie.ConnectionString);
            pg.Open();
        }
        m_baza = baza;
        return pg;
    }

    TdsOdpowiedz Batch(byte[] dane)
    {
        var c = new TdsCzytnik(dane);
        c.Naglowki();
        string sql = c.Ucs2((dane.Length - c.Poz) / 2);
        var o = new TdsOdpowiedz();
        var uzyj = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*use\s+\[?([^\]\s;]+)\]?\s*;?\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (uzyj.Success && m_transakcja == null)
        {
            string stara = m_baza;
            Wykonaj(o, 0xFD, () =>
            {
                var pg = Polacz(uzyj.Groups[1].Value);
                m_pg.Dispose();
                m_pg = pg;
                o.EnvChange(1, m_baza, stara);
                o.Blad(5701, 0, $"Changed database context to '{m_baza}'.", info: true);
                o.Done(0xFD, 0, 0, 0);
                return 0;
            });
            return o;
        }
        if (KopiaZapasowa(sql, o)) return o;
        long wiersze = Wykonaj(o, 0xFD, () => Zapytanie(o, 0xFD, Tsql.NaPostgres(sql), new List<Parametr>(), Tsql.Pisownia(sql)));
        if (wiersze != -2) o.Done(0xFD, wiersze >= 0 ? TdsOdpowiedz.DoneCount : (ushort)0, 0xC3, Math.Max(wiersze, 0));
        return o;
    }

    sealed class Parametr
    {
        public string Nazwa;
        public byte Status;
        public TdsTyp Typ;
        public object Wartosc;
        public int Pozycja;
        public string Klucz => Nazwa.TrimStart('@').ToLowerInvariant();
        public bool Wyjsciowy => (Status & 1) != 0;
        public bool Domyslny => (Status & 2) != 0;
    }

    TdsOdpowiedz Rpc(byte[] dane)
    {
        var c = new TdsCzytnik(dane);
        c.Naglowki();
        int dl = c.U16();
        string proc = dl == 0xFFFF ? c.U16() switch
        {
            10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare", var n => "?" + n
        } : c.Ucs2(dl);
        c.U16();
        var par = new List<Parametr>();
        while (!c.Koniec && c.B[c.Poz] != 0xFF && c.B[c.Poz] != 0x80)
        {
            var p = new Parametr { Pozycja = par.Count, Nazwa = c.BVarchar(), Status = c.U8() };
            p.Typ = TdsTyp.Czytaj(c);
            p.Wartosc = p.Typ.CzytajWartosc(c);
            par.Add(p);
        }
        proc = proc.Replace("[", "").Replace("]", "");
        if (proc.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) proc = proc.Substring(4);
        var o = new TdsOdpowiedz();
        long wiersze = Wykonaj(o, 0xFF, () =>
        {
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string sql = (string)par[0].Wartosc;
                return Zapytanie(o, 0xFF, Tsql.NaPostgres(sql), par.Skip(2).ToList(), Tsql.Pisownia(sql));
            }
            if (proc.ToLowerInvariant() is "sp_prepare" or "sp_prepexec" or "sp_execute" or "sp_unprepare")
                return Przygotowane(o, proc.ToLowerInvariant(), par);
            return Procedura(o, proc, par);
        });
        if (wiersze != -2) o.Done(0xFE, wiersze >= 0 ? TdsOdpowiedz.DoneCount : (ushort)0, 0xE0, Math.Max(wiersze, 0));
        return o;
    }

    readonly Dictionary<int, string> m_przygotowane = new();
    int m_ostatniUchwyt;

    /// <summary>Prepared statements: sp_prepare/sp_prepexec (@handle OUTPUT, @params, @stmt, ...) keep the
    /// statement under a new handle and give it back; sp_execute (@handle, ...) runs it again with new
    /// parameters; sp_unprepare (@handle) drops it.</summary>
    long Przygotowane(TdsOdpowiedz o, string proc, List<Parametr> par)
    {
        long wiersze = -1;
        string sql;
        if (proc == "sp_prepare" || proc == "sp_prepexec")
        {
            sql = (string)par[2].Wartosc;
            par[0].Wartosc = ++m_ostatniUchwyt;
            m_przygotowane[m_ostatniUchwyt] = sql;
            if (proc == "sp_prepexec") wiersze = Zapytanie(o, 0xFF, Tsql.NaPostgres(sql), par.Skip(3).ToList(), Tsql.Pisownia(sql));
        }
        else
        {
            int uchwyt = Convert.ToInt32(par[0].Wartosc);
            if (!m_przygotowane.TryGetValue(uchwyt, out sql))
                throw new ProceduraException(8179, $"Could not find prepared statement with handle {uchwyt}.");
            if (proc == "sp_unprepare") m_przygotowane.Remove(uchwyt);
            else wiersze = Zapytanie(o, 0xFF, Tsql.NaPostgres(sql), par.Skip(1).ToList(), Tsql.Pisownia(sql));
        }
        ZwroconeParametry(o, par);
        return wiersze;
    }

    void ZwroconeParametry(TdsOdpowiedz o, List<Parametr> par)
    {
        foreach (var p in par.Where(p => p.Wyjsciowy))
        {
            o.W.Write((byte)0xAC); o.W.Write((ushort)p.Pozycja); o.BVarchar(p.Nazwa); o.W.Write((byte)1);
            o.W.Write(0); o.W.Write((ushort)0x0009); p.Typ.Pisz(o.W); p.Typ.PiszWartosc(o.W, p.Wartosc);
        }
    }

    /// <summary>Runs a request; inside a transaction a savepoint keeps a failed statement from
    /// aborting the transaction, as in SQL Server. On an error writes it and returns -2.</summary>
    long Wykonaj(TdsOdpowiedz o, byte tokenKonca, Func<long> praca)
    {
        if (m_transakcja != null) m_transakcja.Save("tds_polecenie");
        try
        {
            long w = praca();
            if (m_transakcja != null) m_transakcja.Release("tds_polecenie");
            return w;
        }
        catch (Exception ex)
        {
            if (m_transakcja != null && m_pg.State == System.Data.ConnectionState.Open) m_transakcja.Rollback("tds_polecenie");
            byte klasa = ex is NpgsqlException && ex is not PostgresException ? (byte)20 : (byte)16;
            int numer = ex switch { PostgresException pe => NumerBledu(pe.SqlState), ProceduraException pr => pr.Numer, _ => 50000 };
            o.Blad(numer, klasa, ex is PostgresException pe2 ? pe2.MessageText : ex.Message);
            o.Done(tokenKonca == 0xFF ? (byte)0xFE : tokenKonca, TdsOdpowiedz.DoneError, 0, 0);
            return -2;
        }
    }

    static int NumerBledu(string stan) => stan switch
    {
        "23505" => 2627, "23503" => 547, "23502" => 515, "40P01" => 1205, "42P01" => 208, "42703" => 207,
        "42601" => 102, "42883" => 2812, "22012" => 8134, "22001" => 8152, "22P02" => 245, _ => 50000
    };

    NpgsqlCommand Polecenie(string sql, IEnumerable<Parametr> par)
    {
        var cmd = new NpgsqlCommand(sql, m_pg, m_transakcja);
        foreach (var p in par)
            cmd.Parameters.Add(new NpgsqlParameter(p.Klucz, NpgsqlDbType.Unknown) { Value = NaTekst(p.Wartosc) });
        return cmd;
    }

    /// <summary>Values go as untyped text, so PostgreSQL converts them to what the statement needs,
    /// as SQL Server converts implicitly.</summary>
    static object NaTekst(object v) => v switch
    {
        null => DBNull.Value,
        bool b => b ? "1" : "0",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
        byte[] b => "\\x" + Convert.ToHexString(b),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString()
    };

    /// <summary>Runs SQL and writes each result set; returns the rows changed, or -1.</summary>
    long Zapytanie(TdsOdpowiedz o, byte tokenDone, string sql, List<Parametr> par, Dictionary<string, string> pisownia)
    {
        using var cmd = Polecenie(sql, par);
        using var r = cmd.ExecuteReader();
        do
        {
            if (r.FieldCount > 0) ZbiorWynikow(o, tokenDone, r, pisownia);
        } while (r.NextResult());
        return r.RecordsAffected;
    }

    static void ZbiorWynikow(TdsOdpowiedz o, byte tokenDone, NpgsqlDataReader r, Dictionary<string, string> pisownia)
    {
        var wiersze = new List<object[]>();
        while (r.Read())
        {
            var w = new object[r.FieldCount];
            for (int i = 0; i < w.Length; i++) w[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            wiersze.Add(w);
        }
        var kolumny = new List<(string, TdsTyp)>();
        for (int i = 0; i < r.FieldCount; i++)
        {
            string nazwa = r.GetName(i);
            if (nazwa == "?column?") nazwa = "";
            else if (pisownia != null && nazwa == nazwa.ToLowerInvariant() && pisownia.TryGetValue(nazwa, out var p)) nazwa = p;
            kolumny.Add((nazwa, TypKolumny(r.GetFieldType(i), r.GetDataTypeName(i), wiersze.Select(w => w[i]).Where(v => v != null))));
        }
        o.Kolumny(kolumny);
        foreach (var w in wiersze) o.Wiersz(kolumny, w);
        o.Done(tokenDone, TdsOdpowiedz.DoneMore | TdsOdpowiedz.DoneCount, 0xC1, wiersze.Count);
    }

    static TdsTyp TypKolumny(Type typ, string nazwaPg, IEnumerable<object> wartosci)
    {
        if (nazwaPg == "date") return new TdsTyp { Typ = TdsTyp.DateN };
        if (typ == typeof(int)) return new TdsTyp { Typ = TdsTyp.IntN, MaxDl = 4 };
        if (typ == typeof(short)) return new TdsTyp { Typ = TdsTyp.IntN, MaxDl = 2 };
        if (typ == typeof(long)) return new TdsTyp { Typ = TdsTyp.IntN, MaxDl = 8 };
        if (typ == typeof(bool)) return new TdsTyp { Typ = TdsTyp.BitN, MaxDl = 1 };
        if (typ == typeof(double)) return new TdsTyp { Typ = TdsTyp.FltN, MaxDl = 8 };
        if (typ == typeof(float)) return new TdsTyp { Typ = TdsTyp.FltN, MaxDl = 4 };
        if (typ == typeof(DateTime)) return new TdsTyp { Typ = TdsTyp.DateTimN, MaxDl = 8 };
        if (typ == typeof(TimeSpan)) return new TdsTyp { Typ = TdsTyp.TimeN, Skala = 7 };
        if (typ == typeof(Guid)) return new TdsTyp { Typ = TdsTyp.Guid, MaxDl = 16 };
        if (typ == typeof(decimal))
        {
            int skala = 0;
            var m = System.Text.RegularExpressions.Regex.Match(nazwaPg, @",(\d+)\)");
            if (m.Success) skala = int.Parse(m.Groups[1].Value);
            foreach (decimal d in wartosci) skala = Math.Max(skala, (decimal.GetBits(d)[3] >> 16) & 0xFF);
            // Precision is always 38, whatever the column declares, while SQL Server reports the
            // column's own precision.
            return new TdsTyp { Typ = TdsTyp.NumericN, Precyzja = 38, Skala = (byte)skala };
        }
        if (typ == typeof(byte[]))
            return new TdsTyp { Typ = TdsTyp.BigVarBin, MaxDl = wartosci.Any(v => ((byte[])v).Length > 8000) ? 0xFFFF : 8000 };
        // Text always goes as nvarchar(4000) or nvarchar(max), picked from the values in this
        // result, while SQL Server reports the declared type and length.
        return new TdsTyp { Typ = TdsTyp.NVarChar, MaxDl = wartosci.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000 };
    }

    /// <summary>A stored procedure is the PostgreSQL function of that name, its parameters by name:
    /// a set-returning one gives a result set, refcursors give one result set each, OUT parameters
    /// give the output parameters, and an int result is the return status.</summary>
    long Procedura(TdsOdpowiedz o, string nazwa, List<Parametr> par)
    {
        // Of the functions of that name, the one whose parameter names hold all the given ones.
        string[] argumenty = null, tryby = null;
        bool zbior = false;
        string zwraca = null;
        using (var cmd = new NpgsqlCommand(
            "SELECT p.proargnames, p.proargmodes::text[], p.proretset, t.typname FROM pg_proc p JOIN pg_type t ON t.oid = p.prorettype " +
            "WHERE p.proname = lower(@n) AND p.pronamespace = ANY(current_schemas(false)::regnamespace[]) ORDER BY p.pronargs", m_pg, m_transakcja))
        {
            cmd.Parameters.AddWithValue("n", nazwa);
            using var r = cmd.ExecuteReader();
            bool jest = false;
            while (r.Read())
            {
                jest = true;
                var a = r.IsDBNull(0) ? new string[0] : r.GetFieldValue<string[]>(0);
                if (argumenty != null && !par.All(p => p.Domyslny || a.Any(x => x.ToLowerInvariant() == p.Klucz))) continue;
                argumenty = a;
                tryby = r.IsDBNull(1) ? argumenty.Select(_ => "i").ToArray() : r.GetFieldValue<string[]>(1);
                zbior = r.GetBoolean(2);
                zwraca = r.GetString(3);
                if (par.All(p => p.Domyslny || a.Any(x => x.ToLowerInvariant() == p.Klucz))) break;
            }
            if (!jest) throw new ProceduraException(2812, $"Could not find stored procedure '{nazwa}'.");
        }
        var wejscie = new List<Parametr>();
        var lista = new List<string>();
        foreach (var p in par)
        {
            int i = Array.FindIndex(argumenty, a => a.ToLowerInvariant() == p.Klucz);
            if (i < 0 && p.Domyslny) continue;
            if (i < 0) throw new ProceduraException(8145, $"{p.Nazwa} is not a parameter for procedure {nazwa}.");
            if (p.Domyslny || tryby[i] == "o" || tryby[i] == "t") continue;
            wejscie.Add(p);
            lista.Add($"\"{argumenty[i]}\" => @{p.Klucz}");
        }
        string wywolanie = $"{nazwa.ToLowerInvariant()}({string.Join(", ", lista)})";
        bool wyjscia = !zbior && tryby.Any(t => t == "o" || t == "b");
        int status = 0;
        long zmienione = -1;
        var wlasna = zwraca == "refcursor" && m_transakcja == null ? m_pg.BeginTransaction() : null;
        try
        {
            using var cmd = Polecenie((zbior || wyjscia || zwraca == "record" ? "SELECT * FROM " : "SELECT ") + wywolanie, wejscie);
            cmd.Transaction = m_transakcja ?? wlasna;
            if (zwraca == "refcursor")
            {
                var kursory = new List<string>();
                using (var r = cmd.ExecuteReader()) while (r.Read()) kursory.Add(r.GetString(0));
                foreach (var k in kursory)
                {
                    using var f = new NpgsqlCommand($"FETCH ALL FROM \"{k.Replace("\"", "\"\"")}\"", m_pg, cmd.Transaction);
                    using var r = f.ExecuteReader();
                    ZbiorWynikow(o, 0xFF, r, null);
                }
            }
            else
            {
                using var r = cmd.ExecuteReader();
                if (wyjscia)
                {
                    if (r.Read())
                        foreach (var p in par.Where(p => p.Wyjsciowy))
                            for (int i = 0; i < r.FieldCount; i++)
                                if (r.GetName(i).ToLowerInvariant() == p.Klucz) p.Wartosc = r.IsDBNull(i) ? null : r.GetValue(i);
                }
                else if (!zbior && zwraca == "int4") { if (r.Read() && !r.IsDBNull(0)) status = r.GetInt32(0); }
                else if (zwraca != "void") ZbiorWynikow(o, 0xFF, r, null);
                zmienione = r.RecordsAffected;
            }
            wlasna?.Commit();
        }
        finally { wlasna?.Dispose(); }
        o.W.Write((byte)0x79); o.W.Write(status);
        ZwroconeParametry(o, par);
        return zmienione;
    }

    sealed class ProceduraException : Exception
    {
        public readonly int Numer;
        public ProceduraException(int numer, string tekst) : base(tekst) { Numer = numer; }
    }

    TdsOdpowiedz Transakcja(byte[] dane)
    {
        var c = new TdsCzytnik(dane);
        c.Naglowki();
        int zadanie = c.U16();
        var o = new TdsOdpowiedz();
        byte[] Id() => BitConverter.GetBytes(m_idTransakcji);
        try
        {
            switch (zadanie)
            {
                case 5: // begin
                    {
                        int poziom = c.U8();
                        m_transakcja = m_pg.BeginTransaction(poziom switch
                        {
                            1 => System.Data.IsolationLevel.ReadUncommitted, 3 => System.Data.IsolationLevel.RepeatableRead,
                            4 => System.Data.IsolationLevel.Serializable, 5 => System.Data.IsolationLevel.Snapshot, _ => System.Data.IsolationLevel.ReadCommitted
                        });
                        m_idTransakcji = Interlocked.Increment(ref s_licznikTransakcji);
                        o.EnvChange(8, Id(), new byte[0]);
                        break;
                    }
                case 7: // commit
                case 8: // rollback
                    {
                        string nazwa = c.Koniec ? "" : c.BVarchar();
                        // A named rollback is always taken as a rollback to a savepoint. SQL
                        // Server also accepts the transaction's own name there and then rolls back
                        // the whole transaction.
                        if (zadanie == 8 && nazwa != "" && m_transakcja != null) { m_transakcja.Rollback(nazwa); break; }
                        if (m_transakcja != null)
                        {
                            if (zadanie == 7) m_transakcja.Commit(); else m_transakcja.Rollback();
                            m_transakcja.Dispose();
                            m_transakcja = null;
                        }
                        o.EnvChange(zadanie == 7 ? (byte)9 : (byte)10, new byte[0], Id());
                        break;
                    }
                case 9: // save
                    m_transakcja.Save(c.BVarchar());
                    break;
                default:
                    throw new NotSupportedException("transaction manager request " + zadanie);
            }
            o.Done(0xFD, 0, 0, 0);
        }
        catch (Exception ex)
        {
            o.Blad(ex is PostgresException pe ? NumerBledu(pe.SqlState) : 3903, 16, ex.Message);
            o.Done(0xFD, TdsOdpowiedz.DoneError, 0, 0);
        }
        return o;
    }
}
