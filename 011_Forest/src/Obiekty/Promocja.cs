/*
 * Models a discount promotion and decides whether it applies to a given product on a given
 * document at a given moment. CzyObejmuje runs its checks in a fixed order: activity flag,
 * price-list mask, product lists, contractor lists, then the time schedule chosen by Interwal,
 * using a reference moment picked from system settings. Schedule fields are bit masks read through
 * czyBitZapalony, and composite monthly or yearly rules go through ObsluzDefZlozona. StworzOpis
 * turns the same schedule fields into Polish text kept in Opis, and Equals compares promotions by
 * reflection plus the contents of four id lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using MiviNor;
using Forest.Ustawienia;

namespace Forest.Obiekty
{
    [Serializable]
    public class Promocja : IIdentyfikowalny, IComparable, IEquatable<Promocja>
    {
        /// <summary>
        /// Property names skipped by the reflection loop in Equals. The List-typed properties are
        /// left out because their Equals compares references; four of those lists are compared by
        /// content after the loop instead.
        /// </summary>
        private static string[] m_wykluczonePropercje =
        {
            "ListaKh", "ListaGrKh", "ListaTw", "ListaGrTw", "ListaIdCennikow",
            "CzyAktywna", "CennikNazwa", "Nieaktywna", "DataDoText", "DataOdText",
            "CennikNazwa", "CennikNazwaDoGrida", "Opis"
        };


        private int m_id;
        private string m_nazwa;
        private decimal m_rabat;
        private DateTime? m_dataOd;
        private DateTime? m_dataDo;
        private bool m_nieaktywna;

        /// <summary>
        /// Display text for the activity state, filled by UstawAktywnosc from Nieaktywna; it is not
        /// kept in step automatically when Nieaktywna changes.
        /// </summary>
        public string CzyAktywna
        {
            get { return m_czyAktywna; }
            set { m_czyAktywna = value; }
        }

        private string m_czyAktywna;
        /// <summary>
        /// Starts empty, so CennikNazwaDoGrida shows one of its placeholders until a name is set.
        /// </summary>
        private string m_cennikNazwa = "";
        private int? m_cennikId;
        private bool m_czyDowolnaGrupaTw;
        private bool m_czyDowolnaGrupaKh;
        /// <summary>
        /// Target ids filled through the Dodaj methods; CzyObejmuje searches them only when the
        /// matching CzyDowolnaGrTw or CzyDowolnaGrKh flag is off.
        /// </summary>
        private List<int> m_listaIdKontrahentow = new List<int>();
        private List<int> m_listaIdGrupKontrahentow = new List<int>();
        private List<int> m_listaIdTowarow = new List<int>();
        private List<int> m_listaIdGrupTowarow = new List<int>();
        private List<int> m_listaIdCennikow = new List<int>();
        private bool m_ograniczonaCzasowo;
        /// <summary>
        /// Schedule kind read by CzyObejmuje and StworzOpis: 0 is a plain date range, 1 daily, 2
        /// weekly, 3 monthly, 4 yearly.
        /// </summary>
        private int m_interwal;
        private bool m_calyDzien;
        private bool m_robocze;
        private DateTime? m_poczatekZCyklu;
        private int m_coIle;
        /// <summary>
        /// Bit mask indexed by DayOfWeek, so bit 0 is Sunday and bit 6 Saturday; for example 2
        /// selects Mondays only.
        /// </summary>
        private int m_dniTygodnia;
        /// <summary>
        /// Bit mask where bit n stands for day n+1 of the month; -1 sets every bit, so it admits
        /// any day.
        /// </summary>
        private int m_dzienMiesiaca;
        private bool m_definicjaZlozona;
        /// <summary>
        /// Position among the matching days of a month in composite rules: 0 to 3 pick the first to
        /// the fourth, 4 picks the last.
        /// </summary>
        private int m_dzienPorzadek;
        /// <summary>
        /// Day kind for composite rules: 0 any day, 1 Monday to Friday, 2 Saturday or Sunday, 3 to
        /// 9 Monday through Sunday.
        /// </summary>
        private int m_dzienRodzaj;
        /// <summary>
        /// Bit mask where bit n stands for month n, from 1 to 12; -1 means any month.
        /// </summary>
        private int m_miesiac;
        /// <summary>
        /// Values 2 and 3 make KoniecPowtorzen the end of a cyclic promotion, both in CzyObejmuje
        /// and in DataDoText.
        /// </summary>
        private int m_rodzajPowtorzen;
        private int m_ilePowtorzen;
        private DateTime? m_koniecPowtorzen;
        private string m_opis;

        /// <summary>
        /// Per-instance copy of the excluded names, searched by Equals once for each property.
        /// </summary>
        private List<string> m_wykluczonePropercjeLista =
            new List<string>(m_wykluczonePropercje);


        public Promocja()
        {
        }

        /// <summary>
        /// Schedule fields keep their defaults, so OgraniczonaCzasowo is false and CzyObejmuje
        /// applies no time limit until they are set.
        /// </summary>
        public Promocja(int id, string nazwa, decimal rabat, DateTime dataOd,
            DateTime dataDo, bool nieaktywna)
        {
            m_id = id;
            m_nazwa = nazwa;
            m_rabat = rabat;
            m_dataOd = dataOd;
            m_dataDo = dataDo;
            m_nieaktywna = nieaktywna;
        }

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public decimal Rabat
        {
            get { return m_rabat; }
            set { m_rabat = value; }
        }

        public DateTime? DataOd
        {
            get { return m_dataOd; }
            set { m_dataOd = value; }
        }

        public DateTime? DataDo
        {
            get { return m_dataDo; }
            set { m_dataDo = value; }
        }

        /// <summary>
        /// Chooses which end to display: none when DataDo is empty or for a repetition kind 1
        /// cycle, KoniecPowtorzen for kinds 2 and 3 cycles, otherwise DataDo.
        /// </summary>
        public string DataDoText
        {
            get
            {
                if (DataDo == null)
                    return "brak daty końcowej";
                if (RodzajPowtorzen == 1 && OgraniczonaCzasowo && Interwal != 0)
                    return "brak daty końcowej";
                // Both tests must hold; a kind 2 or 3 promotion that is not cyclic falls through
                // to DataDo.
                if (RodzajPowtorzen == 2 || RodzajPowtorzen == 3)
                    if (OgraniczonaCzasowo && Interwal != 0)
                        return KoniecPowtorzen.ToString();
                return DataDo.ToString();
            }
        }


        public string DataOdText
        {
            get
            {
                if (DataOd != null)
                    return DataOd.ToString();
                else
                    return "brak daty początkowej";
            }
        }

        public bool Nieaktywna
        {
            get { return m_nieaktywna; }
            set { m_nieaktywna = value; }
        }

        public int? CennikId
        {
            get { return m_cennikId; }
            set { m_cennikId = value; }
        }

        public string CennikNazwa
        {
            get { return m_cennikNazwa; }
            set { m_cennikNazwa = value; }
        }


        /// <summary>
        /// An empty name shows one placeholder when no CennikId is set and another when an id
        /// exists without a name. Otherwise trailing spaces and commas are trimmed, so "A, B, "
        /// shows as "A, B".
        /// </summary>
        public string CennikNazwaDoGrida
        {
            get
            {
                if (string.IsNullOrEmpty(m_cennikNazwa))
                {
                    if (CennikId == null)
                        return ("(brak cennika)");
                    return ("(nieprawidłowy cennik)");
                }

                return (m_cennikNazwa.TrimEnd(new[] { ' ', ',' }));
            }
        }

        public bool CzyDowolnaGrTw
        {
            get { return m_czyDowolnaGrupaTw; }
            set { m_czyDowolnaGrupaTw = value; }
        }

        public bool CzyDowolnaGrKh
        {
            get { return m_czyDowolnaGrupaKh; }
            set { m_czyDowolnaGrupaKh = value; }
        }

        public bool OgraniczonaCzasowo
        {
            get { return m_ograniczonaCzasowo; }
            set { m_ograniczonaCzasowo = value; }
        }

        public int Interwal
        {
            get { return m_interwal; }
            set { m_interwal = value; }
        }

        public bool CalyDzien
        {
            get { return m_calyDzien; }
            set { m_calyDzien = value; }
        }

        public bool Robocze
        {
            get { return m_robocze; }
            set { m_robocze = value; }
        }

        public DateTime? PoczatekZCyklu
        {
            get { return m_poczatekZCyklu; }
            set { m_poczatekZCyklu = value; }
        }

        public int CoIle
        {
            get { return m_coIle; }
            set { m_coIle = value; }
        }

        public int DniTygodnia
        {
            get { return m_dniTygodnia; }
            set { m_dniTygodnia = value; }
        }

        public int DzienMiesiaca
        {
            get { return m_dzienMiesiaca; }
            set { m_dzienMiesiaca = value; }
        }

        public bool DefinicjaZlozona
        {
            get { return m_definicjaZlozona; }
            set { m_definicjaZlozona = value; }
        }

        public int DzienPorzadek
        {
            get { return m_dzienPorzadek; }
            set { m_dzienPorzadek = value; }
        }

        public int DzienRodzaj
        {
            get { return m_dzienRodzaj; }
            set { m_dzienRodzaj = value; }
        }

        public int Miesiac
        {
            get { return m_miesiac; }
            set { m_miesiac = value; }
        }

        public int RodzajPowtorzen
        {
            get { return m_rodzajPowtorzen; }
            set { m_rodzajPowtorzen = value; }
        }

        public int IlePowtorzen
        {
            get { return m_ilePowtorzen; }
            set { m_ilePowtorzen = value; }
        }

        public DateTime? KoniecPowtorzen
        {
            get { return m_koniecPowtorzen; }
            set { m_koniecPowtorzen = value; }
        }

        /// <summary>
        /// Only StworzOpis writes the backing field, so this stays null until that method has run.
        /// </summary>
        public string Opis
        {
            get { return m_opis; }
        }


        /// <summary>
        /// Duplicates are kept, and because Equals compares the sorted lists element by element,
        /// they affect equality.
        /// </summary>
        public void DodajDoKontrahentow(int idKontrahenta)
        {
            m_listaIdKontrahentow.Add(idKontrahenta);
        }

        public void DodajDoGrupKontrahentow(int idGrupyKontrahentow)
        {
            m_listaIdGrupKontrahentow.Add(idGrupyKontrahentow);
        }

        public void DodajDoTowarow(int idTowaru)
        {
            m_listaIdTowarow.Add(idTowaru);
        }

        public void DodajDoGrupTowarow(int idGrupyTowarow)
        {
            m_listaIdGrupTowarow.Add(idGrupyTowarow);
        }

        public List<int> ListaIdCennikow
        {
            get { return m_listaIdCennikow; }
            set { m_listaIdCennikow = value; }
        }

        /// <summary>
        /// These return the live lists, so a caller can change the promotion's targets through
        /// them.
        /// </summary>
        public List<int> ListaKh
        {
            get { return (m_listaIdKontrahentow); }
        }

        public List<int> ListaGrKh
        {
            get { return (m_listaIdGrupKontrahentow); }
        }

        public List<int> ListaTw
        {
            get { return (m_listaIdTowarow); }
        }

        public List<int> ListaGrTw
        {
            get { return (m_listaIdGrupTowarow); }
        }


        /// <summary>
        /// Walks every public property not in the exclusion list. Two nulls count as equal and a
        /// single null as different; otherwise the boxed values' own Equals decides, which compares
        /// decimal and DateTime values by value.
        /// </summary>
        public bool Equals(Promocja other)
        {
            foreach (PropertyInfo info in GetType().GetProperties())
            {
                if (!m_wykluczonePropercjeLista.Contains(info.Name))
                {
                    // The outer test skips properties that are null on both sides. The XOR then
                    // rejects exactly one null, so the Equals call below never runs on a null.
                    if ((info.GetValue(this, null) != null) || (info.GetValue(other, null) != null))
                        if ((info.GetValue(this, null) == null) ^
                            (info.GetValue(other, null) == null))
                            return (false);
                        else if (!info.GetValue(this, null).Equals(
                                     info.GetValue(other, null)))
                            return (false);
                }
            }

            // Target lists are compared by content in any order; CzyListyRowne sorts them in
            // place, which reorders the lists of both promotions.
            if (!CzyListyRowne(m_listaIdTowarow, other.m_listaIdTowarow)) return (false);
            if (!CzyListyRowne(m_listaIdGrupTowarow, other.m_listaIdGrupTowarow)) return (false);
            if (!CzyListyRowne(m_listaIdKontrahentow, other.m_listaIdKontrahentow)) return (false);
            if (!CzyListyRowne(m_listaIdGrupKontrahentow, other.m_listaIdGrupKontrahentow)) return (false);
            return (true);
        }

        /// <summary>
        /// Sorts both lists in place, then compares the counts and the elements pairwise. So [3,1]
        /// and [1,3] are equal, but [1,1] and [1] are not.
        /// </summary>
        private bool CzyListyRowne(List<int> A, List<int> B)
        {
            A.Sort();
            B.Sort();
            if (A.Count != B.Count)
            {
                return (false);
            }
            else
            {
                for (int i = 0; i < A.Count; i++)
                {
                    if (A[i] != B[i])
                        return (false);
                }
            }
            return (true);
        }

        /// <summary>
        /// Orders by Id only; obj must be a Promocja, or the cast throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            Promocja p2 = (Promocja) obj;
            return (m_id.CompareTo(p2.Id));
        }

        public int F_zwrocId()
        {
            return Id;
        }

        public void UstawAktywnosc()
        {
            CzyAktywna = (Nieaktywna ? "Nie" : "Tak");
        }


        /// <summary>
        /// Moves both dates back to the Monday of their week and compares those days, so weeks run
        /// from Monday to Sunday. Sunday gets offset 6 because DayOfWeek numbers it 0; for example,
        /// a Wednesday moves back 2 days and a Sunday 6.
        /// </summary>
        private bool JestWTygodniu(DateTime data1, DateTime data2)
        {
            int dzienTygodnia = (int) data1.DayOfWeek - 1;
            if (data1.DayOfWeek == DayOfWeek.Sunday) dzienTygodnia = 6;
            data1 = data1.AddDays(-dzienTygodnia);
            dzienTygodnia = (int) data2.DayOfWeek - 1;
            if (data2.DayOfWeek == DayOfWeek.Sunday) dzienTygodnia = 6;
            data2 = data2.AddDays(-dzienTygodnia);
            return (data1.Date == data2.Date);
        }

        /// <summary>
        /// Lists the days of the date's month that match DzienRodzaj, then checks that the date is
        /// the one picked by DzienPorzadek. For example, DzienRodzaj 3 with DzienPorzadek 1 asks
        /// for the second Monday: in a month starting on a Monday the list is 1, 8, 15, 22, 29 and
        /// only day 8 passes.
        /// </summary>
        private bool ObsluzDefZlozona(DateTime data)
        {
            DateTime i = new DateTime(data.Year, data.Month, 1);
            List<int> dniWMiesiacu = new List<int>();
            // tworzymy listę spełniających warunek w jednym miesiącu:
            while (i.Month == data.Month)
            {
                switch (DzienRodzaj)
                {
                    case 0: // w dowolny dzien
                        dniWMiesiacu.Add(i.Day);
                        break;
                    case 1: // w dzien roboczy
                        if (!(i.DayOfWeek == DayOfWeek.Saturday || i.DayOfWeek == DayOfWeek.Sunday))
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 2: // w dzien swiateczny
                        if ((i.DayOfWeek == DayOfWeek.Saturday || i.DayOfWeek == DayOfWeek.Sunday))
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 3: // w poniedzialek
                        if (i.DayOfWeek == DayOfWeek.Monday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 4: // we wtorek
                        if (i.DayOfWeek == DayOfWeek.Tuesday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 5: // w srode
                        if (i.DayOfWeek == DayOfWeek.Wednesday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 6: // w czwartek
                        if (i.DayOfWeek == DayOfWeek.Thursday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 7: // w piatek
                        if (i.DayOfWeek == DayOfWeek.Friday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 8: // w sobote
                        if (i.DayOfWeek == DayOfWeek.Saturday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                    case 9: // w niedziele
                        if (i.DayOfWeek == DayOfWeek.Sunday)
                            dniWMiesiacu.Add(i.Day);
                        break;
                }

                i = i.AddDays(1);
            }

            // wybieramy porzadek:
            if (DzienPorzadek == 4) // ostatniego
            {
                if (dniWMiesiacu[dniWMiesiacu.Count - 1] != data.Day) return (false);
            }
            else
            {
                // Any order other than 4 indexes the list directly, with 0 being the first
                // matching day.
                if (dniWMiesiacu[DzienPorzadek] != data.Day)
                {
                    return (false);
                }
            }


            return (true);
        }

        /// <summary>
        /// Returns false at the first failed check and true only when every enabled check passes.
        /// The product and contractor checks each need a match on either the id list or the group
        /// list.
        /// </summary>
        public bool CzyObejmuje(Towar twr, Dokument dok, DateTime dataStworzeniaPozycji)
        {
            bool tenTowarJest = false;
            bool toTenKontrahent = false;
            bool tenKontrahent = false;
            bool tenTowar = false;
            if (Nieaktywna)
            {
                return false;
            }

            // CennikId is read as a bit mask and the current price-list id as the bit to test; for
            // example, CennikId 6 (bits 1 and 2) admits price lists 1 and 2. With no current price
            // list set, this check passes.
            if (CennikId != null)
            {
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.BiezacyCennikId != null)
                    if (czyBitZapalony((int) CennikId, (int) Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.BiezacyCennikId))
                    {
                    }
                    else
                        return false;
            }

            if (!CzyDowolnaGrTw)
            {
                // A product passes if its own id or its group id is listed; a null id or group
                // simply cannot match.
                if (twr.Id != null)
                    if (ListaTw.Contains((int) twr.Id))
                    {
                        tenTowarJest = true;
                    }

                if (twr.GrupaId != null)
                    if (ListaGrTw.Contains((int) twr.GrupaId))
                    {
                        tenTowar = true;
                    }

                if (!(tenTowarJest || tenTowar))
                    return false;
            }


            if (!CzyDowolnaGrKh)
            {
                // With no contractor on the document nothing can match, so a promotion limited to
                // contractors is rejected. The contractor's Program value is the key looked up in
                // the group list.
                if (dok.Kontrahent != null)
                {
                    if (ListaKh.Contains((int) dok.Kontrahent.Id))
                        toTenKontrahent = true;

                    if (ListaGrKh.Contains((int) dok.Kontrahent.Program))
                        tenKontrahent = true;
                }


                if (!(toTenKontrahent || tenKontrahent))
                    return false;
            }

            DateTime dataDoPorownania;

            // The reference moment is the line's creation time under PobierajZPozycji, and the
            // document's opening time otherwise.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.StosowaniePromocji == ParametrySystemu.StosowaniePromocjiEnum.PobierajZPozycji)
                dataDoPorownania = dataStworzeniaPozycji;
            else
                dataDoPorownania = dok.DataOtwarcia;


            if (OgraniczonaCzasowo)
            {
                switch (Interwal)
                {
                    case 0: //nieograniczona
                        // Whole-day mode compares dates only, so an end at any hour still admits
                        // that entire day; otherwise exact times are compared. A missing bound
                        // leaves that side open.
                        if (CalyDzien)
                        {
                            if (DataOd != null && dataDoPorownania.Date < ((DateTime) DataOd).Date)
                                return (false);
                            if (DataDo != null && dataDoPorownania.Date > ((DateTime) DataDo).Date)
                                return (false);
                        }
                        else
                        {
                            if (DataOd != null && dataDoPorownania < DataOd)
                                return (false);
                            if (DataDo != null && dataDoPorownania > DataDo)
                                return (false);
                        }

                        break;
                    case 1: // dniowa
                        // Robocze admits Monday to Friday without stepping by CoIle; the start
                        // date is still checked after the switch.
                        if (Robocze)
                        {
                            if (dataDoPorownania.DayOfWeek == DayOfWeek.Saturday ||
                                dataDoPorownania.DayOfWeek == DayOfWeek.Sunday)
                                return (false);
                        }
                        else
                        {
                            // Steps from the start date by CoIle days until it reaches the date or
                            // passes it. For example, starting on day 1 with CoIle 3 admits days
                            // 1, 4 and 7; day 5 fails when the walk reaches 7.
                            if (DataOd != null)
                            {
                                DateTime i = ((DateTime) DataOd).Date;
                                while (i != dataDoPorownania.Date)
                                {
                                    if (i > dataDoPorownania.Date)
                                        return (false);
                                    i = i.AddDays(CoIle);
                                }
                            }
                        }

                        break;
                    case 2: // tygodniowa
                        // The weekday's bit must be set first, then the walk goes back from the
                        // date CoIle weeks at a time until it lands in the start week. With CoIle
                        // 2 the start week and every second week after it pass. A date three weeks
                        // on steps back to one week after the start, then one week before it, and
                        // fails.
                        if (!czyBitZapalony(DniTygodnia, (int) dataDoPorownania.DayOfWeek))
                            return (false);

                        else
                        {
                            if (DataOd != null)
                            {
                                DateTime i = dataDoPorownania.Date;
                                //sprawdzamy czy w dobrym tygodniu cyklu jest ta data
                                while (!JestWTygodniu(i, (DateTime) DataOd))
                                {
                                    if (i < DataOd)
                                        return (false);
                                    i = i.AddDays(-CoIle * 7);
                                }
                            }
                        }

                        break;
                    case 3: //miesieczna
                        // All monthly checks depend on DataOd; when it is unset, this case admits
                        // any date.
                        if (DataOd != null)
                        {
                            // Walks from the start month CoIle months at a time until it reaches
                            // the date's month and year, and rejects on overshoot. For example, a
                            // January start with CoIle 3 admits January, April, July and October.
                            DateTime i = ((DateTime) DataOd).Date;
                            if (Miesiac != -1 && !czyBitZapalony(Miesiac, dataDoPorownania.Month))
                                return (false);
                            //sprawdzamy czy w dobrym miesiacu cyklu jest ta data
                            while (i.Month != dataDoPorownania.Month || i.Year != dataDoPorownania.Year)
                            {
                                if (i > dataDoPorownania.Date)
                                    return (false);
                                i = i.AddMonths(CoIle);
                            }

                            // A composite rule picks the day through ObsluzDefZlozona; otherwise
                            // the bit for day minus 1 must be set in DzienMiesiaca, unless it is
                            // -1.
                            if (DefinicjaZlozona)
                            {
                                if (!ObsluzDefZlozona(dataDoPorownania)) return (false);
                            }
                            else if (DzienMiesiaca != -1 &&
                                     !czyBitZapalony(DzienMiesiaca, dataDoPorownania.Day - 1)) return (false);
                        }

                        break;
                    case 4: // roczna
                        if (DataOd != null)
                        {
                            // Same walk in steps of CoIle years, followed by the month and day
                            // checks. DzienMiesiaca -1 has all bits set, so it admits every day
                            // here as well.
                            DateTime i = ((DateTime) DataOd).Date;
                            while (i.Year != dataDoPorownania.Year)
                            {
                                if (i > dataDoPorownania.Date)
                                    return (false);
                                i = i.AddYears(CoIle);
                            }

                            if (Miesiac != -1 && !czyBitZapalony(Miesiac, dataDoPorownania.Month)) return (false);
                            if (DefinicjaZlozona)
                            {
                                if (!ObsluzDefZlozona(dataDoPorownania)) return (false);
                            }
                            else if (!czyBitZapalony(DzienMiesiaca, dataDoPorownania.Day - 1)) return (false);
                        }

                        break;
                }

                // For every cyclic kind the date must not come before DataOd's day, and kinds 2
                // and 3 also end at KoniecPowtorzen, which must then be set.
                if (Interwal != 0)
                {
                    if (DataOd != null)
                        if (dataDoPorownania.Date < ((DateTime) DataOd).Date)
                            return (false);
                    if (RodzajPowtorzen == 2 || RodzajPowtorzen == 3)
                        if (((DateTime) KoniecPowtorzen).Date < dataDoPorownania.Date)
                            return (false);
                    // Outside whole-day mode only the time of day is tested against the times of
                    // DataOd and DataDo, so each occurrence keeps the same hours; both dates must
                    // be set here.
                    if (!CalyDzien)
                    {
                        //sprawdzamy czy jako godzina mieści się w przedziale czasowym lub mogłaby się tam znaleźć jako powtórzenie
                        TimeSpan t = dataDoPorownania.TimeOfDay;
                        if (!czyDobraGodzina(t, ((DateTime) DataOd).TimeOfDay, ((DateTime) DataDo).TimeOfDay))
                            return (false);
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// True when bit ktoryBit of maska is set. For example, maska 5 (binary 101): bit 2 gives
        /// 4, which equals 2 to the power 2, and passes; bit 1 gives 0 and fails.
        /// </summary>
        private bool czyBitZapalony(int maska, int ktoryBit)
        {
            if ((maska & (1 << ktoryBit)) != Math.Pow(2, ktoryBit))
                return false;
            return true;
        }

        /// <summary>
        /// Inclusive time window. When Od is later than Do the window wraps past midnight, so 22:00
        /// to 02:00 admits 23:30 and 01:00 but not 12:00.
        /// </summary>
        private bool czyDobraGodzina(TimeSpan bycMozePomiedzy, TimeSpan Od, TimeSpan Do)
        {
            if (Od <= Do)
            {
                if (bycMozePomiedzy >= Od && bycMozePomiedzy <= Do)
                    return true;
            }
            else if (bycMozePomiedzy >= Od || bycMozePomiedzy <= Do)
                return true;
            return false;
        }


        /// <summary>
        /// Builds the "co N ..." phrase with Polish plural endings chosen from CoIle. With weeks: 1
        /// gives "co tydzień", 3 gives "co 3 tygodnie", 5 to 21 take the other ending, and above 21
        /// the last digit decides, so 22 takes the 2-4 ending and 25 the other.
        /// </summary>
        private string dodajOpisInterwalu(string liczbaPojedyncza, string baza, string koncowka234, string koncowkaReszta)
        {
            List<int> do234 = new List<int>(new int[] {2, 3, 4});

            string temp = "co";
            if (CoIle == 1) temp += " " + liczbaPojedyncza + ", ";
            else temp += " " + CoIle + " " + baza;
            if (CoIle > 1 && CoIle <= 4) temp += koncowka234 + ", ";
            if (CoIle > 4 && CoIle <= 21) temp += koncowkaReszta + ", ";
            if (CoIle > 21)
            {
                int temp1 = CoIle % 10;
                if (do234.Contains(temp1))
                    temp += koncowka234 + ", ";
                else
                    temp += koncowkaReszta + ", ";
            }

            return temp;
        }

        /// <summary>
        /// Rebuilds Opis from the schedule fields by appending comma-separated phrases, then trims
        /// the trailing separator. It must be called again after those fields change.
        /// </summary>
        public void StworzOpis()
        {
            m_opis = "";
            if (OgraniczonaCzasowo)
            {
                // Day and month names come from the Polish culture. DayNames starts with Sunday,
                // which is why the weekly case lists indexes 1 to 6 and then 0, naming Monday
                // first and Sunday last.
                CultureInfo ci = CultureInfo.CreateSpecificCulture("pl");
                string[] dniTygodnia = ci.DateTimeFormat.DayNames;
                string[] miesiacBaza = ci.DateTimeFormat.MonthNames;
                // Genitive month names for the yearly phrase, indexed by month minus 1 like
                // MonthNames.
                string[] miesiacOkreslony = new[]
                    {"stycznia", "lutego", "marca", "kwietnia", "maja", "czerwca", "lipca", "sierpnia", "września", "października", "listopada", "grudnia"};
                string[] ktoryDzienMiesiaca = new[]
                    {"pierwszy", "drugi", "trzeci", "czwarty", "ostatni"};
                // Feminine ordinals, used with the feminine day names at typDnia indexes 5, 8 and
                // 9.
                string[] Ktory_Dzien_miesiaca_odm = new[] {"pierwszą", "drugą", "trzecią", "czwartą", "ostatnią"};
                // Indexed by DzienRodzaj, with the same numbering as ObsluzDefZlozona.
                string[] typDnia = new[]
                    {"dzień", "dzień roboczy", "dzień wolny", "poniedziałek", "wtorek", "środę", "czwartek", "piątek", "sobotę", "niedzielę"};

                switch (Interwal) //SWITCH tworzacy opis dla wartosci pol INTERWAŁ
                {
                    case 0:
                        m_opis += ("niecykliczna, ");
                        break;
                    case 1:
                        if (Robocze) m_opis += ("w dni robocze, ");
                        else
                        {
                            // CoIle 1 gives "codziennie" with no space; CoIle above 1 gives text
                            // such as "co 3 dni".
                            m_opis += ("co");
                            if (CoIle == 1) m_opis += ("dziennie, ");
                            if (CoIle > 1) m_opis += " " + (CoIle) + " dni, ";
                        }

                        break;
                    case 2:
                        m_opis += dodajOpisInterwalu("tydzień", "tygodni", "e", "");
                        m_opis += "w dni: ";
                        for (int i = 1; i < 7; i++)
                            if (czyBitZapalony(DniTygodnia, i))
                                m_opis += dniTygodnia[i] + ", ";
                        if (czyBitZapalony(DniTygodnia, 0)) m_opis += dniTygodnia[0] + ", ";
                        break;
                    case 3:
                        // Miesiac -1 describes an every-N-months cycle; otherwise the chosen
                        // months and days are listed and CoIle is not mentioned.
                        if (Miesiac == -1)
                        {
                            m_opis += dodajOpisInterwalu("miesiąc", "miesi", "ące", "ęcy");
                            if (DefinicjaZlozona)
                            {
                                if (((DzienRodzaj == 5 || DzienRodzaj == 8) || DzienRodzaj == 9))
                                    m_opis += "w " + Ktory_Dzien_miesiaca_odm[DzienPorzadek] + " " + typDnia[DzienRodzaj] +
                                              " miesiąca, ";
                                else
                                    m_opis += "w " + ktoryDzienMiesiaca[DzienPorzadek] + " " + typDnia[DzienRodzaj] +
                                              " miesiąca, ";
                            }
                            else
                            {
                                m_opis += " w ";
                                for (int i = 0; i <= 30; i++)
                                    if (czyBitZapalony(DzienMiesiaca, i))
                                        m_opis += (i + 1) + ". dzień miesiąca, ";
                            }
                        }
                        else
                        {
                            m_opis += "w miesiące: ";
                            for (int i = 1; i <= 12; i++)
                                if (czyBitZapalony(Miesiac, i))
                                    m_opis += miesiacBaza[i - 1] + ", ";
                            m_opis += "w dni: ";
                            for (int i = 0; i <= 30; i++)
                                if (czyBitZapalony(DzienMiesiaca, i))
                                    m_opis += (i + 1) + ", ";
                        }

                        break;
                    case 4:
                        m_opis += dodajOpisInterwalu("rok", "lat", "a", "");
                        if (DefinicjaZlozona)
                        {
                            if (((DzienRodzaj == 5 || DzienRodzaj == 8) || DzienRodzaj == 9))
                                m_opis += "w " + Ktory_Dzien_miesiaca_odm[DzienPorzadek] + " " + typDnia[DzienRodzaj] +
                                          " ";
                            else
                                m_opis += "w " + ktoryDzienMiesiaca[DzienPorzadek] + " " + typDnia[DzienRodzaj] + " ";
                        }
                        else
                        {
                            m_opis += " w ";

                            for (int i = 0; i <= 30; i++)
                                if (czyBitZapalony(DzienMiesiaca, i))
                                    m_opis += (i + 1) + ". dzień ";
                        }

                        for (int i = 1; i <= 12; i++)
                            if (czyBitZapalony(Miesiac, i))
                                m_opis += miesiacOkreslony[i - 1] + ", ";

                        break;
                }

                // A duration is added only when both bounds carry a time other than midnight and
                // DataDo is later. For example, a span of 1 day and 2 hours gives "trwa 1 dzień, 2
                // godz." after the final trim.
                if (DataOd != null)
                {
                    if (DataDo != null)
                    {
                        if (((DateTime) DataDo).Date != (DateTime) DataDo)
                            if (((DateTime) DataOd).Date != (DateTime) DataOd)
                            {
                                TimeSpan czasTrwania = ((DateTime) DataDo) - ((DateTime) DataOd);
                                if (czasTrwania.TotalHours > 0)
                                {
                                    m_opis += "trwa ";
                                    if (czasTrwania.Days == 1)m_opis += czasTrwania.ToString("%d") + " dzień";
                                    if (czasTrwania.Days > 1) m_opis += czasTrwania.ToString("%d") + " dni";
                                    if (czasTrwania.Days > 0)
                                        if (czasTrwania.Hours == 0 && czasTrwania.Minutes == 0) m_opis += ".";
                                        else m_opis += ", ";
                                    if (czasTrwania.Hours > 0)
                                        m_opis += czasTrwania.ToString("%h") + " godz. ";
                                    if (czasTrwania.Minutes > 0)
                                        m_opis += czasTrwania.ToString("%m") + " min. ";
                                }
                            }
                    }
                }

                // Removes the ", " or space left behind by the last phrase.
                m_opis = m_opis.TrimEnd(new[] {' ', ','});
            }
            else
            {
                m_opis += "nie ograniczona czasowo";
            }
        }
    }
}
