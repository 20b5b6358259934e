// Stands in for SQL Server's wire protocol (TDS 7.4): packets, tokens and the data types that
// System.Data.SqlClient sends and reads.
using System.Buffers.Binary;
using System.Numerics;
using System.Text;

namespace SqlServer;

static class TypPakietu
{
    public const byte SqlBatch = 1, Rpc = 3, Wynik = 4, Attention = 6, Login7 = 0x10, Tm = 0x0E, PreLogin = 0x12;
}

/// <summary>One TDS message: reads packets up to end of message, writes a message in packets.</summary>
sealed class TdsStrumien
{
    readonly Stream m_s;
    public int RozmiarPakietu = 4096;
    public TdsStrumien(Stream s) { m_s = s; }

    public (byte typ, byte status, byte[] dane)? Czytaj()
    {
        var dane = new MemoryStream();
        byte typ = 0, status = 0;
        var nag = new byte[8];
        do
        {
            if (!CzytajDokladnie(nag)) return null;
            typ = nag[0];
            status |= nag[1];
            int dl = BinaryPrimitives.ReadUInt16BigEndian(nag.AsSpan(2));
            var cz = new byte[dl - 8];
            if (!CzytajDokladnie(cz)) return null;
            dane.Write(cz);
            if ((nag[1] & 1) != 0) break;
        } while (true);
        return (typ, status, dane.ToArray());
    }

    bool CzytajDokladnie(byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
            int r = m_s.Read(b, n, b.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    public void Pisz(byte typ, byte[] dane)
    {
        int max = RozmiarPakietu - 8, poz = 0;
        byte nr = 1;
        do
        {
            int dl = Math.Min(max, dane.Length - poz);
            var p = new byte[dl + 8];
            p[0] = typ;
            p[1] = (byte)(poz + dl >= dane.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(dl + 8));
            // Bytes 4 and 5 of every packet stay zero, while SQL Server puts the session's SPID
            // there.
            p[6] = nr++;
            Array.Copy(dane, poz, p, 8, dl);
            m_s.Write(p);
            poz += dl;
        } while (poz < dane.Length);
        m_s.Flush();
    }
}

/// <summary>Reads the little-endian fields of a request.</summary>
sealed class TdsCzytnik
{
    public readonly byte[] B;
    public int Poz;
    public TdsCzytnik(byte[] b, int poz = 0) { B = b; Poz = poz; }
    public bool Koniec => Poz >= B.Length;
    public byte U8() => B[Poz++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(B.AsSpan(Poz)); Poz += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(B.AsSpan(Poz)); Poz += 4; return v; }
    public long I64() { var v = BinaryPrimitives.ReadInt64LittleEndian(B.AsSpan(Poz)); Poz += 8; return v; }
    public byte[] Bajty(int n) { var v = B.AsSpan(Poz, n).ToArray(); Poz += n; return v; }
    public string Ucs2(int znaki) { var v = Encoding.Unicode.GetString(B, Poz, znaki * 2); Poz += znaki * 2; return v; }
    public string BVarchar() => Ucs2(U8());
    public string UsVarchar() => Ucs2(U16());

    /// <summary>Skips ALL_HEADERS and returns the transaction descriptor it carries.</summary>
    public long Naglowki()
    {
        int start = Poz, razem = I32();
        long transakcja = 0;
        while (Poz < start + razem)
        {
            int dl = I32(), typ = U16();
            if (typ == 2) transakcja = BinaryPrimitives.ReadInt64LittleEndian(B.AsSpan(Poz));
            Poz += dl - 6;
        }
        Poz = start + razem;
        return transakcja;
    }

    /// <summary>PLP data: total length, then chunks up to a zero chunk.</summary>
    public byte[] Plp()
    {
        long razem = I64();
        if (razem == -1) return null;
        var m = new MemoryStream();
        for (int dl; (dl = I32()) != 0;) m.Write(Bajty(dl));
        return m.ToArray();
    }
}

/// <summary>A TDS data type: the TYPE_INFO of a column or parameter.</summary>
sealed class TdsTyp
{
    public byte Typ;
    public int MaxDl;
    public byte Precyzja, Skala;
    public byte[] Collation;

    public static readonly byte[] DomyslnaCollation = { 0x15, 0x04, 0xD0, 0x00, 0x00 }; // Polish, case-insensitive
    public static readonly Encoding Kodowanie1250;
    static TdsTyp()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Kodowanie1250 = Encoding.GetEncoding(1250);
    }

    public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C,
        Guid = 0x24, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B, BigVarBin = 0xA5, BigVarChr = 0xA7,
        BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF, Xml = 0xF1, Text = 0x23, NText = 0x63, Image = 0x22,
        Int1 = 0x30, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, DateTim4 = 0x3A, Flt4 = 0x3B, Money = 0x3C, DateTim8 = 0x3D, Flt8 = 0x3E, Money4 = 0x7A, Int8 = 0x7F;

    bool Plp => MaxDl == 0xFFFF && (Typ == NVarChar || Typ == BigVarChr || Typ == BigVarBin) || Typ == Xml;

    static int StalaDlugosc(byte t) => t switch
    {
        Int1 or Bit => 1, Int2 => 2, Int4 or DateTim4 or Flt4 or Money4 => 4, Int8 or DateTim8 or Flt8 or Money => 8, _ => -1
    };

    public static TdsTyp Czytaj(TdsCzytnik c)
    {
        var t = new TdsTyp { Typ = c.U8() };
        switch (t.Typ)
        {
            case IntN: case BitN: case FltN: case MoneyN: case DateTimN: case Guid: t.MaxDl = c.U8(); break;
            case DecimalN: case NumericN: t.MaxDl = c.U8(); t.Precyzja = c.U8(); t.Skala = c.U8(); break;
            case DateN: break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: t.Skala = c.U8(); break;
            case BigVarBin: case BigBinary: t.MaxDl = c.U16(); break;
            case BigVarChr: case BigChar: case NVarChar: case NChar: t.MaxDl = c.U16(); t.Collation = c.Bajty(5); break;
            case Text: case NText: t.MaxDl = c.I32(); t.Collation = c.Bajty(5); break;
            case Image: t.MaxDl = c.I32(); break;
            case Xml: if (c.U8() != 0) { c.BVarchar(); c.BVarchar(); c.UsVarchar(); } break;
            default:
                if (StalaDlugosc(t.Typ) < 0) throw new NotSupportedException("typ TDS 0x" + t.Typ.ToString("X2"));
                break;
        }
        return t;
    }

    public void Pisz(BinaryWriter w)
    {
        w.Write(Typ);
        switch (Typ)
        {
            case IntN: case BitN: case FltN: case MoneyN: case DateTimN: case Guid: w.Write((byte)MaxDl); break;
            case DecimalN: case NumericN: w.Write((byte)17); w.Write(Precyzja); w.Write(Skala); break;
            case DateN: break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: w.Write(Skala); break;
            case BigVarBin: case BigBinary: w.Write((ushort)MaxDl); break;
            case BigVarChr: case BigChar: case NVarChar: case NChar: w.Write((ushort)MaxDl); w.Write(Collation ?? DomyslnaCollation); break;
            case Xml: w.Write((byte)0); break;
            default: throw new NotSupportedException("typ TDS 0x" + Typ.ToString("X2"));
        }
    }

    static readonly DateTime Baza1900 = new DateTime(1900, 1, 1);

    /// <summary>Reads one value of this type (RPC parameter data) as a .NET value, or null.</summary>
    public object CzytajWartosc(TdsCzytnik c)
    {
        int stala = StalaDlugosc(Typ);
        if (stala > 0) return Wartosc(c.Bajty(stala), Typ == Int1 ? 1 : stala);
        switch (Typ)
        {
            case DateN: case TimeN: case DateTime2N: case DateTimeOffsetN:
            case IntN: case BitN: case FltN: case MoneyN: case DateTimN: case Guid: case DecimalN: case NumericN:
                {
                    int dl = c.U8();
                    return dl == 0 ? null : Wartosc(c.Bajty(dl), dl);
                }
            case Text: case NText: case Image:
                {
                    int dl = c.I32();
                    return dl == -1 ? null : Wartosc(c.Bajty(dl), dl);
                }
            default:
                if (Plp) { var b = c.Plp(); return b == null ? null : Wartosc(b, b.Length); }
                int n = c.U16();
                return n == 0xFFFF ? null : Wartosc(c.Bajty(n), n);
        }
    }

    object Wartosc(byte[] b, int dl)
    {
        switch (Typ)
        {
            case Int1: return b[0];
            case Bit: case BitN: return b[0] != 0;
            case Int2: case Int4: case Int8: case IntN:
                return dl switch { 1 => (object)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case Flt4: case Flt8: case FltN: return dl == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case Money4: case Money: case MoneyN:
                long m = dl == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4);
                return m / 10000m;
            case DateTim4: case DateTim8: case DateTimN:
                if (dl == 4) return Baza1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                return Baza1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            case Guid: return new System.Guid(b);
            case DecimalN: case NumericN:
                var mant = new BigInteger(b.AsSpan(1), isUnsigned: true);
                var d = (decimal)mant / (decimal)BigInteger.Pow(10, Skala);
                return b[0] == 1 ? d : -d;
            case DateN: return DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16);
            case TimeN: case DateTime2N: case DateTimeOffsetN:
                {
                    int dlCzasu = Skala <= 2 ? 3 : Skala <= 4 ? 4 : 5;
                    long czas = 0;
                    for (int i = dlCzasu - 1; i >= 0; i--) czas = czas << 8 | b[i];
                    var ts = new TimeSpan(czas * (long)Math.Pow(10, 7 - Skala));
                    if (Typ == TimeN) return ts;
                    var dt = DateTime.MinValue.AddDays(b[dlCzasu] | b[dlCzasu + 1] << 8 | b[dlCzasu + 2] << 16).Add(ts);
                    // The offset is added to the UTC time and then dropped, so the value comes
                    // back as a plain DateTime, while SQL Server keeps the offset.
                    return Typ == DateTimeOffsetN ? dt.AddMinutes(BitConverter.ToInt16(b, dlCzasu + 3)) : dt;
                }
            // varchar data is always read and written in code page 1250, whatever collation the
            // value carries, while SQL Server uses the code page of that collation.
            case BigVarChr: case BigChar: case Text: return Kodowanie1250.GetString(b, 0, dl);
            case NVarChar: case NChar: case NText: case Xml: return Encoding.Unicode.GetString(b, 0, dl);
            default: return b;
        }
    }

    /// <summary>Writes one value in this type (row data or a returned parameter).</summary>
    public void PiszWartosc(BinaryWriter w, object v)
    {
        if (v is DBNull) v = null;
        switch (Typ)
        {
            case IntN:
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)MaxDl);
                long l = Convert.ToInt64(v);
                if (MaxDl == 1) w.Write((byte)l); else if (MaxDl == 2) w.Write((short)l); else if (MaxDl == 4) w.Write((int)l); else w.Write(l);
                return;
            case BitN:
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)1); w.Write((byte)(v is bool bb ? (bb ? 1 : 0) : Convert.ToInt64(v) != 0 ? 1 : 0));
                return;
            case FltN:
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)MaxDl);
                if (MaxDl == 4) w.Write(Convert.ToSingle(v)); else w.Write(Convert.ToDouble(v));
                return;
            case MoneyN:
                if (v == null) { w.Write((byte)0); return; }
                long mn = (long)Math.Round(Convert.ToDecimal(v) * 10000m);
                if (MaxDl == 4) { w.Write((byte)4); w.Write((int)mn); }
                else { w.Write((byte)8); w.Write((int)(mn >> 32)); w.Write((uint)mn); }
                return;
            case DecimalN: case NumericN:
                {
                    if (v == null) { w.Write((byte)0); return; }
                    decimal d = Math.Round(Convert.ToDecimal(v), Skala, MidpointRounding.AwayFromZero);
                    int[] bity = decimal.GetBits(d);
                    int skalaD = (bity[3] >> 16) & 0xFF;
                    var mant = new BigInteger((uint)bity[0]) | new BigInteger((uint)bity[1]) << 32 | new BigInteger((uint)bity[2]) << 64;
                    mant *= BigInteger.Pow(10, Skala - skalaD);
                    var b = new byte[16];
                    mant.TryWriteBytes(b, out _, isUnsigned: true);
                    w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(b);
                    return;
                }
            case DateTimN:
                {
                    if (v == null) { w.Write((byte)0); return; }
                    var dt = Data(v);
                    int dni = (dt.Date - Baza1900).Days;
                    long tyk = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (tyk >= 25920000) { dni++; tyk = 0; }
                    w.Write((byte)8); w.Write(dni); w.Write((uint)tyk);
                    return;
                }
            case DateN:
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)3); Pisz3(w, (Data(v).Date - DateTime.MinValue).Days);
                return;
            case TimeN: case DateTime2N:
                {
                    if (v == null) { w.Write((byte)0); return; }
                    TimeSpan ts = v is TimeSpan t ? t : v is TimeOnly to ? to.ToTimeSpan() : Data(v).TimeOfDay;
                    int dlCzasu = Skala <= 2 ? 3 : Skala <= 4 ? 4 : 5;
                    long czas = ts.Ticks / (long)Math.Pow(10, 7 - Skala);
                    w.Write((byte)(dlCzasu + (Typ == TimeN ? 0 : 3)));
                    for (int i = 0; i < dlCzasu; i++) w.Write((byte)(czas >> (8 * i)));
                    if (Typ == DateTime2N) Pisz3(w, (Data(v).Date - DateTime.MinValue).Days);
                    return;
                }
            case Guid:
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)16); w.Write((v is System.Guid g ? g : System.Guid.Parse(v.ToString())).ToByteArray());
                return;
            case NVarChar: case NChar: case BigVarChr: case BigChar: case Xml: case BigVarBin: case BigBinary:
                {
                    byte[] b = v == null ? null
                        : Typ == BigVarBin || Typ == BigBinary ? (v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()))
                        : (Typ == BigVarChr || Typ == BigChar ? Kodowanie1250 : Encoding.Unicode).GetBytes(Tekst(v));
                    if (Plp)
                    {
                        if (b == null) { w.Write(-1L); return; }
                        w.Write((long)b.Length);
                        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                        w.Write(0);
                        return;
                    }
                    if (b == null) { w.Write((ushort)0xFFFF); return; }
                    if (b.Length > MaxDl) Array.Resize(ref b, MaxDl);
                    w.Write((ushort)b.Length); w.Write(b);
                    return;
                }
            default: throw new NotSupportedException("typ TDS 0x" + Typ.ToString("X2"));
        }
    }

    static void Pisz3(BinaryWriter w, int v) { w.Write((byte)v); w.Write((byte)(v >> 8)); w.Write((byte)(v >> 16)); }

    static DateTime Data(object v) => v switch
    {
        DateTime dt => dt,
        DateOnly d => d.ToDateTime(TimeOnly.MinValue),
        DateTimeOffset o => o.LocalDateTime,
        _ => DateTime.Parse(v.ToString(), System.Globalization.CultureInfo.InvariantCulture)
    };

    static string Tekst(object v) => v switch
    {
        bool b => b ? "1" : "0",
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };
}

/// <summary>Builds the tokens of one reply.</summary>
sealed class TdsOdpowiedz
{
    readonly MemoryStream m_m = new();
    public readonly BinaryWriter W;
    public TdsOdpowiedz() { W = new BinaryWriter(m_m, Encoding.Unicode); }
    public byte[] Bajty => m_m.ToArray();
    public bool Pusta => m_m.Length == 0;

    public void BVarchar(string s) { s ??= ""; W.Write((byte)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }
    public void UsVarchar(string s) { s ??= ""; W.Write((ushort)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token whose body starts with its own USHORT length.</summary>
    public void Token(byte token, Action<TdsOdpowiedz> tresc)
    {
        var t = new TdsOdpowiedz();
        tresc(t);
        var b = t.Bajty;
        W.Write(token); W.Write((ushort)b.Length); W.Write(b);
    }

    public void EnvChange(byte typ, byte[] nowa, byte[] stara) => Token(0xE3, t =>
    {
        t.W.Write(typ);
        t.W.Write((byte)nowa.Length); t.W.Write(nowa);
        t.W.Write((byte)stara.Length); t.W.Write(stara);
    });

    public void EnvChange(byte typ, string nowa, string stara) => Token(0xE3, t => { t.W.Write(typ); t.BVarchar(nowa); t.BVarchar(stara); });

    public void Blad(int numer, byte klasa, string tekst, bool info = false) => Token(info ? (byte)0xAB : (byte)0xAA, t =>
    {
        // State and line number are always 1, while SQL Server sends the real state and the line
        // of the failing statement.
        t.W.Write(numer); t.W.Write((byte)1); t.W.Write(klasa);
        t.UsVarchar(tekst); t.BVarchar("SqlServer"); t.BVarchar(""); t.W.Write(1);
    });

    public const ushort DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;

    public void Done(byte token, ushort status, ushort polecenie, long wiersze)
    {
        W.Write(token); W.Write(status); W.Write(polecenie); W.Write(wiersze);
    }

    public void Kolumny(IList<(string nazwa, TdsTyp typ)> kolumny)
    {
        W.Write((byte)0x81); W.Write((ushort)kolumny.Count);
        foreach (var (nazwa, typ) in kolumny)
        {
            // Every column is flagged nullable whatever its definition, while SQL Server reports
            // each column's real nullability.
            W.Write(0); W.Write((ushort)0x0009); typ.Pisz(W); BVarchar(nazwa);
        }
    }

    public void Wiersz(IList<(string nazwa, TdsTyp typ)> kolumny, object[] wartosci)
    {
        W.Write((byte)0xD1);
        for (int i = 0; i < kolumny.Count; i++) kolumny[i].typ.PiszWartosc(W, wartosci[i]);
    }
}
