using System;
using System.Collections.Generic;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Definiuje włanściwości opisujące harmonogram.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(CyklExpandableObjectConverter))]
    public class Cykl
    {
        /// <summary>
        /// Datuje początek cyklu - zadanie będzie wykonywane od dnia m_poczatek w godzinach m_godzina - m_godzinaDo.
        /// </summary>
        private System.DateTime m_poczatek;
        /// <summary>
        /// Czy zadanie będzie raz dziennie czy wiele?
        /// </summary>
        private bool m_razDziennie;
        /// <summary>
        /// Godzina, o której zadanie będzie wykonane (w przypadku cyklu dziennego) lub o której zadanie zaczyna się uruchamiać w danym dniu.
        /// </summary>
        private System.TimeSpan m_godzina;
        /// <summary>
        /// Godzina, o której zadanie będzie wykonane po raz ostatni danego dnia (wykorzystywane tylko w przypadku cyklu wielokrotnego).
        /// </summary>
        private System.TimeSpan m_godzinaDo;
        /// <summary>
        /// Interwał wykonywania zadania.
        /// </summary>
        private System.TimeSpan m_interwal; // wykorzystywany gdy RazDziennie jest false
        /// <summary>
        /// Dni tygodnia, w które zadanie będzie wykonywane.
        /// </summary>
        private List<DayOfWeek> m_dniTygodnia;
        /// <summary>
        /// Ostatnie wystąpienie zadania. Jeżeli null oznacza, że dane uruchomienie zadania jest pierwsze od jego zdefiniowania lub zmiany harmonogramu przez użytkownika.
        /// </summary>
        private Nullable<DateTime> m_OstatnioCyklData;

        /// <summary>
        /// Data wystąpienia zadania.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DisplayName("Początek cyklu:")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Początek cyklu - data, od której zadanie będzie wykonywane.")]
        public System.DateTime PoczatekCyklu
        {
            get { return m_poczatek; }
            set { m_poczatek = value; }
        }

        /// <summary>
        /// Data ostatniego wystąpienia zadania.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Nullable<System.DateTime> OstatnioCyklData
        {
            // Hidden from the grid. While this is null, NastepneWystapienie starts from
            // PoczatekCyklu instead of from the last run.
            get { return m_OstatnioCyklData; }
            set { m_OstatnioCyklData = value; }
        }

        /// <summary>
        /// Czy zadanie będzie wykonyywane raz dziennie?
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DisplayName("Raz dziennie:")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Parametr określa, czy zadanie będzie uruchamiane raz dziennie czy wiele razy.")]
        public bool RazDziennie
        {
            get { return m_razDziennie; }
            // The flag must be set through this setter, not the field, because the setter also
            // switches whether GodzinaDo and Interwal are shown in the grid.
            set { m_razDziennie = value; UstawWidocznoscPol(); }
        }
        /// <summary>
        /// Godzina wystąpienia zadania. W zależności od wartości właściwości razDziennie oznacza godzinę rozpoczęcia cyklu (w przypadku cyklu dziennego), lub godzinę otwarcia "okna cyklu" dziennego.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DisplayName("Godzina:")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Parametr okresla godzinę, o której zostanie uruchomione zadanie po raz pierwszy danego dnia (dla zadań wykonywanych raz dziennie jest to godzina uruchomienia zadania)")]
        public System.TimeSpan Godzina
        {
            get { return m_godzina; }
            set { m_godzina = value; }
        }

        /// <summary>
        /// Ostatnia godzina wystąpienia zadania. Zadanie nie będzie już uruchamiane po godzinie zdefiniowanej tym właściwością. Wykorzystywane tylko w przypadku cyklu wielokrotnego.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DisplayName("Godzina do:")]
        [System.ComponentModel.Description("Parametr określa, do której najpóźniej godziny zadanie będzie uruchamiane danego dnia.")]
        public System.TimeSpan GodzinaDo
        {
            get { return m_godzinaDo; }
            set { m_godzinaDo = value; }
        }

        /// <summary>
        /// Interwał wykonywania zadania. Używane tylko w przypadku cyklu wielokrotnego.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DisplayName("Interwal:")]
        [System.ComponentModel.Description("Okres między kolejnymi uruchomieniami zadania w ciągu dnia.")]
        public System.TimeSpan Interwal
        {
            get { return m_interwal; }
            set { m_interwal = value; }
        }

        /// <summary>
        /// Lista dni tygodnia, w które zadanie będzie uruchomione danego tygodnia.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Dni tygodnia:")]
        [System.ComponentModel.Editor(typeof(MiviNor.ListUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(MiviNor.ListTypeConverter))]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Dni tygodnia, w które zadanie jest uruchamiane.")]
        public List<DayOfWeek> DniTygodnia
        {
            get { return m_dniTygodnia; }
            set
            {
                // A null or empty list is rejected with ApplicationException. This keeps at least
                // one weekday for NastepneWystapienie to land on.
                if (value == null || value.Count == 0)
                    throw new ApplicationException();
                m_dniTygodnia = value;
            }
        }

        /// <summary>
        /// Ukrywa/odkrywa pola w zależności od rodzaju cyklu.
        /// </summary>
        private void UstawWidocznoscPol()
        {
            // ukrycie pol godzinaDo oraz interwal jeżeli zadanie ma cykl dzienny
            System.ComponentModel.BrowsableAttribute ba;
            // This rewrites the private field of the Browsable attribute that TypeDescriptor
            // returns for the type. The RefreshProperties.All mark on RazDziennie makes the grid
            // re-read it after a change.
            ba = (System.ComponentModel.BrowsableAttribute)System.ComponentModel.TypeDescriptor.GetProperties(GetType())["GodzinaDo"].Attributes[typeof(System.ComponentModel.BrowsableAttribute)];
            ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ba, !m_razDziennie);
            ba = (System.ComponentModel.BrowsableAttribute)System.ComponentModel.TypeDescriptor.GetProperties(GetType())["Interwal"].Attributes[typeof(System.ComponentModel.BrowsableAttribute)];
            ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ba, !m_razDziennie);
        }

        /// <summary>
        /// Defaults: run once a day at 08:00, starting today, only on today's weekday. The
        /// 08:00–23:00 window with a one-hour interval only takes effect when RazDziennie is
        /// switched off.
        /// </summary>
        public Cykl()
        {
            m_dniTygodnia = new List<DayOfWeek>();
            m_dniTygodnia.Add(System.DateTime.Today.DayOfWeek);
            m_godzina = new System.TimeSpan(8, 0, 0);
            m_godzinaDo = new System.TimeSpan(23, 0, 0);
            m_interwal = new System.TimeSpan(1, 0, 0);
            // brak ostatniego wystąpienia zadania
            m_OstatnioCyklData = null;
            m_poczatek = System.DateTime.Today;
            m_razDziennie = true;
            // Called here so that GodzinaDo and Interwal start hidden, matching the default
            // RazDziennie of true.
            UstawWidocznoscPol();
        }

        /// <summary>
        /// Oblicza najbliższy termin wykonania zadania na podstawie zdefiniowanego harmonogramu.
        /// </summary>
        /// <returns>Najbliższy termin.</returns>
        public System.DateTime NastepneWystapienie()
        {
            System.DateTime next;

            // On the first run the result is PoczatekCyklu at Godzina, even if that moment is
            // already in the past.
            if (!m_OstatnioCyklData.HasValue)
                // to będzie pierwsze wystąpienie
                next = new System.DateTime(m_poczatek.Year, m_poczatek.Month, m_poczatek.Day, m_godzina.Hours, m_godzina.Minutes, m_godzina.Seconds);
            else
            {
                // to nie jest pierwsze wystąpienie
                System.DateTime ostatnio;
                ostatnio = m_OstatnioCyklData.Value;

                if (m_razDziennie)
                {
                    // Example: last run 10 March 14:00 with Godzina 08:00 gives 10 March 08:00.
                    // That is not later than the last run, so the result becomes 11 March 08:00.
                    next = new System.DateTime(ostatnio.Year, ostatnio.Month, ostatnio.Day, m_godzina.Hours, m_godzina.Minutes, m_godzina.Seconds);
                    // sprawdzanie, czy zadanie było już uruchamiane danego dnia
                    if (next <= m_OstatnioCyklData.GetValueOrDefault())
                        next = next.AddDays(1); // jest to następny dzień
                }
                else
                {
                    // cykl wielokrotny
                    next = ostatnio.Add(m_interwal); // obliczenie następnego uruchomienia
                    // Example: last run 22:30 with a one-hour interval gives 23:30. That is past a
                    // GodzinaDo of 23:00, so the run moves to the next day at Godzina. Only the
                    // hours and minutes of GodzinaDo are compared, and the seconds of Godzina are
                    // dropped in this branch.
                    if (next.Date > ostatnio.Date || next.Hour > m_godzinaDo.Hours || (next.Hour == m_godzinaDo.Hours && next.Minute > m_godzinaDo.Minutes))
                    {
                        // go to next day, at the beginning
                        ostatnio = ostatnio.AddDays(1);
                        next = new System.DateTime(ostatnio.Year, ostatnio.Month, ostatnio.Day, m_godzina.Hours, m_godzina.Minutes, 0);
                    }
                }
            }

            // next może nie znajdować się w planowym dniu tygodnia - należy go przesunąc
            int x = 0;
            // At most six one-day shifts cover every other weekday, and the list is never empty,
            // so a listed day is always reached. The time of day stays unchanged.
            while (!m_dniTygodnia.Contains(next.DayOfWeek) && x < 6)
            {
                next = next.AddDays(1);
                x++;
            }
            return next;
        }
    }
}
