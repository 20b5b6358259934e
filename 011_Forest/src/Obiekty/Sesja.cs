/*
 * Describes one session: its open and close times, the users who opened, closed and operate it,
 * its workstation, per-payment-form balances, breaks and PobranieKasowe entries. Balance totals
 * are summed over the Bilans list on each read. The differential balance is kept apart, and
 * DoplataDoManka is added to it whenever it is read. StatusSOS decides where the Komunikat text
 * appears: through Komunikat itself for any status but Aktywna, and through BiezaceStanowisko for
 * an Aktywna session without a workstation. Sessions sort by Id.
 */
using System;
using System.Collections.Generic;
using MiviNor;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
    /// <summary>
    /// Klasa zawiera informacje o sesji.
    /// </summary>
    public class Sesja : IIdentyfikowalny, IComparable
    {

        #region private members

        private StatusSesjiSOS m_statusSOS;
        private int m_id;
        private bool m_sesjaOtwarta;
        private DateTime m_dataOtwarcia;
        private DateTime? m_dataZamkniecia;
        private DateTime? m_dataLogowania;
        private DateTime? m_dataWylogowania;
        private string m_komunikat;
        private TypSesjiOtwartejEnum m_TypSesjiOtwartej;
        private Uzytkownik m_otwierajacy;
        private Uzytkownik m_zamykajacy;
        private Uzytkownik m_operator;
        private StanowiskoUstawienia m_stanowisko;
        private bool m_poprawna;
        private List<FormaPlatnosciBilans> m_bilans;
        private List<PrzerwySesji> m_przerwySesji;
        private List<PobranieKasowe> m_pobraniaKasowe;
        /// <summary>
        /// Null means no differential balance has been set; BilansRoznicowyUstawiony,
        /// dec_BilansSumaRoznica and str_BilansSumaRoznica all test for it.
        /// </summary>
        private decimal? m_wartoscBilansuRoznicowego = null;
        /// <summary>
        /// Added on top of the differential balance in dec_BilansSumaRoznica and
        /// str_BilansSumaRoznica, but not in BilansSumaRoznica.
        /// </summary>
        private decimal m_doplataDoManka = 0;

        #endregion

        #region public members

        public decimal DoplataDoManka
        {
            get { return m_doplataDoManka; }
            set { m_doplataDoManka = value; }
        }
        /// <summary>
        /// Takes the main currency from the first Bilans entry only; returns null for a null or
        /// empty list.
        /// </summary>
        public Waluta WalutaGlownaBilansu
        {
            get
            {
                if (m_bilans == null || m_bilans.Count == 0)
                    return null;
                return m_bilans[0].WalutaGlowna;
            }
        }

        /// <summary>
        /// Sums over m_bilans with no null check, so it throws NullReferenceException while Bilans
        /// is null, unlike WalutaGlownaBilansu; an empty list gives 0. The closing and difference
        /// sums below behave the same way.
        /// </summary>
        public decimal BilansSumaOtwarcie
        {
            get
            {
                decimal wynik = 0;
                foreach (FormaPlatnosciBilans fpb in m_bilans)
                    wynik += fpb.OtwarcieGlowna;
                return wynik;
            }
        }
        public decimal BilansSumaZamkniecie
        {
            get
            {
                decimal wynik = 0;
                foreach (FormaPlatnosciBilans fpb in m_bilans)
                    wynik += fpb.ZamkniecieGlowna;
                return wynik;
            }
        }
        public decimal BilansSumaRoznica
        {
            get
            {
                decimal wynik = 0;
                foreach (FormaPlatnosciBilans fpb in m_bilans)
                    wynik += fpb.RoznicaGlowna;
                return wynik;
            }
        }
        public bool BilansRoznicowyUstawiony
        {
            get { return m_wartoscBilansuRoznicowego.HasValue; }
        }
        /// <summary>
        /// Example: a differential value of -12.50 with DoplataDoManka 12.50 gives "0.00". The
        /// result is formatted to two places with the current culture's decimal separator.
        /// </summary>
        public string str_BilansSumaRoznica
        {
            get
            {
                if (m_wartoscBilansuRoznicowego == null)
                    return "(nie dotyczy)";
                return string.Format("{0:0.00}", (m_wartoscBilansuRoznicowego + m_doplataDoManka));
            }
        }
        /// <summary>
        /// The getter adds DoplataDoManka and rounds to two places away from zero, but the setter
        /// stores the value unchanged. Setting 10.005 with DoplataDoManka 0 reads back 10.01; with
        /// DoplataDoManka 5 it reads back 15.01. Because the setter takes a non-null decimal,
        /// assigning through it always makes BilansRoznicowyUstawiony true.
        /// </summary>
        public decimal dec_BilansSumaRoznica
        {
            get
            {
                if (m_wartoscBilansuRoznicowego == null)
                    return 0M;
                return Math.Round(m_wartoscBilansuRoznicowego.Value + m_doplataDoManka, 2,
                    MidpointRounding.AwayFromZero);
            }
            set
            { m_wartoscBilansuRoznicowego = value; }
        }
        public StatusSesjiSOS StatusSOS
        {
            get
            {
                return m_statusSOS;
            }
            set
            {
                m_statusSOS = value;
            }
        }
        public int Id
        {
            set { m_id = value; }
            get { return m_id; }
        }
        public bool SesjaOtwarta
        {
            set { m_sesjaOtwarta = value; }
            get { return m_sesjaOtwarta; }
        }
        public DateTime DataOtwarcia
        {
            set { m_dataOtwarcia = value; }
            get { return m_dataOtwarcia; }
        }
        public DateTime? DataZamkniecia
        {
            set { m_dataZamkniecia = value; }
            get { return m_dataZamkniecia; }
        }
        public DateTime? DataLogowania
        {
            set { m_dataLogowania = value; }
            get { return m_dataLogowania; }
        }
        public DateTime? DataWylogowania
        {
            set { m_dataWylogowania = value; }
            get { return m_dataWylogowania; }
        }
        /// <summary>
        /// While StatusSOS is Aktywna the getter hides the stored text and returns an empty string;
        /// BiezaceStanowisko shows the text in that case.
        /// </summary>
        public string Komunikat
        {
            set { m_komunikat = value; }
            get
            {
                if (m_statusSOS != StatusSesjiSOS.Aktywna)
                {
                    return m_komunikat;
                }
                return string.Empty;
            }
        }
        public TypSesjiOtwartejEnum TypSesjiOtwartej
        {
            set { m_TypSesjiOtwartej = value; }
            get { return m_TypSesjiOtwartej; }
        }
        public Uzytkownik Otwierajacy
        {
            set { m_otwierajacy = value; }
            get { return m_otwierajacy; }
        }
        public Uzytkownik Zamykajacy
        {
            set { m_zamykajacy = value; }
            get { return m_zamykajacy; }
        }
        public Uzytkownik Operator
        {
            set { m_operator = value; }
            get { return m_operator; }
        }
        /// <summary>
        /// With a workstation set, returns its ToString text whatever the status. Without one, an
        /// Aktywna session with a non-empty message returns "* " plus the message, and anything
        /// else returns an empty string.
        /// </summary>
        public string BiezaceStanowisko
        {
            get
            {
                if (m_stanowisko == null)
                {
                    if(m_statusSOS == StatusSesjiSOS.Aktywna && !string.IsNullOrEmpty(m_komunikat))
                    {
                        return string.Format("* {0}", m_komunikat);
                    }
                    return string.Empty;
                }
                return m_stanowisko.ToString();
            }
        }
        public StanowiskoUstawienia Stanowisko
        {
            set { m_stanowisko = value; }
            get { return m_stanowisko; }
        }
        public bool Poprawna
        {
            set { m_poprawna = value; }
            get { return m_poprawna; }
        }
        public List<FormaPlatnosciBilans> Bilans
        {
            get { return m_bilans; }
            set { m_bilans = value; }
        }
        public List<PrzerwySesji> PrzerwySesji
        {
            get { return m_przerwySesji; }
            set { m_przerwySesji = value; }
        }
        public List<PobranieKasowe> PobraniaKasowe
        {
            get { return m_pobraniaKasowe; }
            set { m_pobraniaKasowe = value; }
        }
        /// <summary>
        /// A closed session gives "Zamknięta". An open one maps its TypSesjiOtwartej to text, and
        /// open types outside the five cases, such as SesjaUzytkownika, fall through to null.
        /// </summary>
        public string StatusSesji
        {
            get
            {
                if (this.m_sesjaOtwarta)
                {
                    switch (this.m_TypSesjiOtwartej)
                    {
                        case TypSesjiOtwartejEnum.Niedotyczy:
                            {
                                return "ND";
                            }
                        case TypSesjiOtwartejEnum.PoAwarii:
                            {
                                return "Po awarii";
                            }
                        case TypSesjiOtwartejEnum.Poprawna:
                            {
                                return "Poprawna";
                            }
                        case TypSesjiOtwartejEnum.Ukradziona:
                            {
                                return "Ukradziona";
                            }
                        case TypSesjiOtwartejEnum.BledneStanowisko:
                            {
                                return "Błedne stanowisko";
                            }
                    }
                }
                else
                {
                    return "Zamknięta";
                }
                return null;
            }
        }
        /// <summary>
        /// True only when today's day-of-month number differs from the opening date's and the local
        /// current time is earlier than the opening date. Example: opened on the 6th at 08:00 and
        /// checked on the 5th at 20:00 gives true. A check on the same day number gives false, even
        /// before the opening hour.
        /// </summary>
        public bool F_czyDataOtwarciaWieksza()
        {
            DateTime dataTeraz = DateTime.Now;
            if (dataTeraz.Day != m_dataOtwarcia.Day)
            {
                if (dataTeraz.Ticks < m_dataOtwarcia.Ticks)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the closing date in the current culture's default format, or "sesja otwarta"
        /// while DataZamkniecia is null.
        /// </summary>
        public string DataZamknieciaDlaWydruku
        {
            get
            {
                if (m_dataZamkniecia.HasValue)
                    return m_dataZamkniecia.Value.ToString();
                else
                    return "sesja otwarta";
            }
        }

        /// <summary>
        /// This and the two name properties below return fallback text when their user is null,
        /// instead of reading ImieNazwisko.
        /// </summary>
        public string ImieNazwiskoZatwierdzajacego
        {
            get
            {
                if (m_zamykajacy == null)
                    return "Niezatwierdzona";
                return m_zamykajacy.ImieNazwisko;
            }
        }
        public string ImieNazwiskoOperatora
        {
            get
            {
                if (m_operator == null)
                    return "(brak)";
                return m_operator.ImieNazwisko;
            }
        }
        public string ImieNazwiskoOtwierajacego
        {
            get
            {
                if (m_otwierajacy == null)
                    return "(brak)";
                return m_otwierajacy.ImieNazwisko;
            }
        }

        #endregion

        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return this.m_id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Null and DBNull.Value both compare as smaller, so this session sorts after them.
        /// Otherwise ordering is by Id, and any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if ((obj == null) || (obj == DBNull.Value))
            {
                return 1;
            }
            Sesja s = (Sesja)obj;
            return this.m_id.CompareTo(s.Id);
        }
        #endregion

        /// <summary>
        /// Values run 0 to 4 in order of declaration; SesjaGotowaRoznicowa is an alias of
        /// Zakończona, so the two compare equal.
        /// </summary>
        public enum StatusSesjiSOS
        {
            Dowolny,
            Zakończona,
            Aktywna,
            Awaria,
            Otwarta,
            // Kinds that the code names besides the ones above.
            SesjaGotowaRoznicowa = Zakończona,
        }
        /// <summary>
        /// State of a session as the session list (@stan) takes it.
        /// </summary>
        public enum StanSesji
        {
            /// <summary>
            /// Takes the number of StatusSesjiSOS.Otwarta, 4, so a cast between the two enums keeps
            /// the same state.
            /// </summary>
            otwarta = StatusSesjiSOS.Otwarta
        }
        /// <summary>
        /// The first five names take 0 to 4. OtwartaTepraz and OtwartaWczesniej both equal
        /// SesjaUzytkownika (7), so the three cannot be told apart, and no name takes 5 or 6.
        /// </summary>
        public enum TypSesjiOtwartejEnum
        {
            Niedotyczy,
            Poprawna,
            PoAwarii,
            Ukradziona,
            BledneStanowisko,
            // Kinds that the code names besides the ones above.
            OtwartaTepraz = SesjaUzytkownika,
            OtwartaWczesniej = SesjaUzytkownika,
            SesjaUzytkownika = 7,
            SesjaWielouzytkownika = 8,
            UzytkownikPracujeZnadSesja = 9,
            ZakonczonoOstatniaZmiane = 10,
            ZaloWZAlbo_F = 11,
            ZaloWZAlbo_FK = 12,
        }
    }
}
