// Rewrites the T-SQL idioms that the programs' own inline SQL uses into PostgreSQL's dialect.
// Only these: [brackets] (not [1], an array subscript), ISNULL, GETDATE(), COUNT (an int in T-SQL), CONVERT(type, x),
// nvarchar, master..sysdatabases, master.sys.master_files, USE (in Sesja),
// ::fn_listextendedproperty(...) (read from the table sys.extended_properties),
// IF <condition> SELECT a ELSE SELECT b, IF <condition> INSERT ... VALUES (...), and BEGIN TRY x END TRY BEGIN CATCH END CATCH (x runs, its error is
// ignored). The rest (YEAR, sys.objects, OBJECT_ID, ...) are
// objects of the database (db/).
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer;

static class Tsql
{
    static readonly RegexOptions Opcje = RegexOptions.IgnoreCase | RegexOptions.Singleline;

    public static string NaPostgres(string sql)
    {
        var proba = Regex.Match(sql, @"^\s*BEGIN\s+TRY\s+(.+?);?\s+END\s+TRY\s+BEGIN\s+CATCH\s+END\s+CATCH\s*;?\s*$", Opcje);
        if (proba.Success)
            return "DO $$ BEGIN EXECUTE '" + NaPostgres(proba.Groups[1].Value).Replace("'", "''") + "'; EXCEPTION WHEN OTHERS THEN NULL; END $$";
        // Strings and comments are left untouched: the rewrites apply to the code between them.
        var literaly = new List<string>();
        var kod = new StringBuilder();
        int i = 0;
        while (i < sql.Length)
        {
            char c = sql[i];
            if (c == '\'' || (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-'))
            {
                int koniec;
                if (c == '\'')
                {
                    koniec = i + 1;
                    while (koniec < sql.Length && !(sql[koniec] == '\'' && (koniec + 1 >= sql.Length || sql[koniec + 1] != '\'')))
                        koniec += sql[koniec] == '\'' ? 2 : 1;
                    koniec = Math.Min(koniec + 1, sql.Length);
                }
                else
                {
                    koniec = sql.IndexOf('\n', i);
                    if (koniec < 0) koniec = sql.Length;
                }
                kod.Append('\u0001').Append(literaly.Count).Append('\u0002');
                literaly.Add(sql.Substring(i, koniec - i));
                i = koniec;
            }
            else { kod.Append(c); i++; }
        }
        string s = Przepisz(kod.ToString());
        return Regex.Replace(s, "\u0001(\\d+)\u0002", m => literaly[int.Parse(m.Groups[1].Value)]);
    }

    static string Przepisz(string s)
    {
        s = Regex.Replace(s, @"\bmaster\.\.", "", Opcje);
        s = Regex.Replace(s, @"\bmaster\.sys\.", "sys.", Opcje);
        s = Regex.Replace(s, @"\[([^\]]+)\]", m => Regex.IsMatch(m.Groups[1].Value, @"^\d+$") ? m.Value
            : Regex.IsMatch(m.Groups[1].Value, @"^[A-Za-z_][A-Za-z0-9_]*$") ? m.Groups[1].Value : "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");
        s = Regex.Replace(s, @"::\s*fn_listextendedproperty\s*\([^)]*\)", "sys.extended_properties", Opcje);
        s = Regex.Replace(s, @"\bISNULL\s*\(", "COALESCE(", Opcje);
        s = Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "LOCALTIMESTAMP", Opcje);
        s = Liczenie(s);
        s = Konwersja(s);
        // UPDATE alias SET alias.col = ... FROM table alias JOIN other o ON cond WHERE ...: PostgreSQL
        // names the updated table after UPDATE, its columns bare, and the joined table in FROM.
        var zmiana = Regex.Match(s, @"^\s*UPDATE\s+(\w+)\s+SET\s+(.+?)\s+FROM\s+(\w+)\s+\1\s+(?:INNER\s+)?JOIN\s+(\w+)\s+(\w+)\s+ON\s+(.+?)\s+WHERE\s+(.+)$", Opcje);
        if (zmiana.Success)
        {
            var g = zmiana.Groups;
            string ustaw = Regex.Replace(g[2].Value, @"(^|,)\s*" + g[1].Value + @"\.(\w+)\s*=", "$1 $2 =", Opcje);
            s = $"UPDATE {g[3].Value} {g[1].Value} SET {ustaw} FROM {g[4].Value} {g[5].Value} WHERE ({g[6].Value}) AND {g[7].Value}";
        }
        var jesli = Regex.Match(s, @"^\s*IF\s+", Opcje);
        if (jesli.Success)
        {
            // The condition runs to the first SELECT outside its parentheses.
            int glebokosc = 0, j = jesli.Length;
            for (; j < s.Length; j++)
            {
                if (s[j] == '(') glebokosc++;
                else if (s[j] == ')') glebokosc--;
                else if (glebokosc == 0 && char.IsWhiteSpace(s[j]) && Regex.IsMatch(s.Substring(j), @"^\s+(SELECT|INSERT)\s", Opcje)) break;
            }
            // IF <condition> INSERT INTO t (...) VALUES (...): the row is inserted where the condition holds.
            var wstaw = Regex.Match(s.Substring(j), @"^\s+INSERT\s+INTO\s+(.+?)\s+VALUES\s*\((.*)\)\s*;?\s*$", Opcje);
            if (wstaw.Success)
                return $"INSERT INTO {wstaw.Groups[1].Value} SELECT {wstaw.Groups[2].Value} WHERE {s.Substring(jesli.Length, j - jesli.Length)}";
            var galezie = Regex.Match(s.Substring(j), @"^\s+SELECT\s+(.+?)\s+ELSE\s+SELECT\s+(.+?)\s*;?\s*$", Opcje);
            if (galezie.Success)
            {
                var (tak, alias) = BezAliasu(galezie.Groups[1].Value);
                var (nie, _) = BezAliasu(galezie.Groups[2].Value);
                s = $"SELECT CASE WHEN {s.Substring(jesli.Length, j - jesli.Length)} THEN {tak} ELSE {nie} END{alias}";
            }
        }
        return s;
    }

    static (string wyrazenie, string alias) BezAliasu(string s)
    {
        var m = Regex.Match(s, @"^(.*?)\s+AS\s+(\w+)$", Opcje);
        return m.Success ? (m.Groups[1].Value, " AS " + m.Groups[2].Value) : (s, "");
    }

    /// <summary>COUNT(...) gives an int in T-SQL and a bigint in PostgreSQL: it is cast.</summary>
    static string Liczenie(string s)
    {
        var sb = new StringBuilder();
        int i = 0;
        foreach (Match m in Regex.Matches(s, @"\bCOUNT\s*\(", Opcje))
        {
            if (m.Index < i) continue;
            int glebokosc = 1, j = m.Index + m.Length;
            while (j < s.Length && glebokosc > 0) { if (s[j] == '(') glebokosc++; else if (s[j] == ')') glebokosc--; j++; }
            sb.Append(s, i, m.Index - i).Append("CAST(").Append(s, m.Index, j - m.Index).Append(" AS int)");
            i = j;
        }
        return sb.Append(s, i, s.Length - i).ToString();
    }

    /// <summary>CONVERT(type, expression) is CAST(expression AS type); nvarchar is varchar.</summary>
    static string Konwersja(string s)
    {
        s = Regex.Replace(s, @"\bnvarchar\b", "varchar", Opcje);
        for (var m = Regex.Match(s, @"\bCONVERT\s*\(\s*(\w+(?:\s*\(\s*\d+\s*\))?)\s*,", Opcje); m.Success;
             m = Regex.Match(s, @"\bCONVERT\s*\(\s*(\w+(?:\s*\(\s*\d+\s*\))?)\s*,", Opcje))
        {
            int glebokosc = 1, j = m.Index + m.Length;
            while (j < s.Length && glebokosc > 0) { if (s[j] == '(') glebokosc++; else if (s[j] == ')') glebokosc--; j++; }
            s = s.Substring(0, m.Index) + "CAST(" + s.Substring(m.Index + m.Length, j - 1 - m.Index - m.Length) + " AS " + m.Groups[1].Value + ")" + s.Substring(j);
        }
        return s;
    }

    /// <summary>Column names come back from PostgreSQL in lower case; the spelling the SQL used is restored.</summary>
    public static Dictionary<string, string> Pisownia(string sql)
    {
        var d = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(sql, @"[A-Za-z_][A-Za-z0-9_]*"))
            d.TryAdd(m.Value.ToLowerInvariant(), m.Value);
        return d;
    }
}
