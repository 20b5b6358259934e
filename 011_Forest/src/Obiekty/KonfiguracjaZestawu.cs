/*
 * Describes one payment-form set edited in a PropertyGrid: name, shortcut, priority, visibility,
 * up to eight payment forms and three default-role picks among them. The forms are held twice, as
 * the FormyPlatnosci list and as the eight-slot array behind FormaPlatnosci0-7. Writing any slot
 * rebuilds the list from the slots, deduplicated by Id and sorted by KomparatorPoPriorytecie. It
 * then drops default picks whose form left the set and refills the slots from the list, so after a
 * slot write the slots are compacted in sorted order. UtworzKopie and WczytajKopie copy a set with
 * a new list that shares the FormaPlatnosci objects.
 */
using System;
using System.Collections.Generic;
using MiviNor;
using System.ComponentModel;
using System.Windows.Forms;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Drawing.Design;


namespace Forest.Obiekty
{
    /// <summary>
    /// The converter makes the object expandable when it appears as a property value in a
    /// PropertyGrid.
    /// </summary>
    [TypeConverter(typeof(KonfiguracjaZestawuConverter))]
    public class KonfiguracjaZestawu : Forest.Urzadzenia.ObiektyUstawien.IMemento , IIdentyfikowalny,IComparable
    {
        public enum WalutaWydawanejResztyEnum
        {
            Narzucona=0,
            DoWyboru=1
        }

        private int m_Id;
        /// <summary>
        /// These eight fixed slots back FormaPlatnosci0-7, and they mirror m_formyPlatnosci only
        /// after UstawFormyPlatnosci has run.
        /// </summary>
        private FormaPlatnosci[] m_formaPlatnosciPojedyncze = new FormaPlatnosci[8];
        private string m_nazwa;
        private string m_skrot;
        private int m_priorytet;
        private FormaPlatnosci m_domyslnaReszta;
        private FormaPlatnosci m_AutoDopelniana;
        private FormaPlatnosci m_AutoWypelniana;
        private Boolean m_widoczny;
        private WalutaWydawanejResztyEnum m_walutaWydawanejReszty;
        /// <summary>
        /// This stays null after the parameterless constructor until a slot is written,
        /// FormyPlatnosci is assigned or WczytajKopie runs.
        /// </summary>
        private List<FormaPlatnosci> m_formyPlatnosci;

        //Właściwości

        [Browsable(false)]
        public int Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
            }
        }

        [Category("1. Ogólne")]
        [Description("Nazwa pod którą zestaw będzie widoczny w programie Sprzedaży (Pole wymagane).")]
        public string Nazwa
        {
            get
            {
                return m_nazwa;
            }
            set
            {
                m_nazwa = value;
            }
        }


        [Category("1. Ogólne"), DefaultValue(null), DisplayName("Skrót klawiszowy"), Description("Przypisanie klawisza z klawiatury w celu szybkiego wyboru zestawu formy płatności (Pole wymagane)."), Editor]
        public string Skrot
        {
            get
            {
                return m_skrot;
            }
            set
            {
                m_skrot = value;
            }
        }

        [Category("1. Ogólne"), DisplayName("Priorytet określający kolejność"), Description("Parametr decydujący o pozycji zakładki wyboru zestawu form płatności - wyższa wartość decyduje o pierwszeństwie (Pole wymagane, wartości całkowite z przedziału 0-100).")]
        public int Priorytet
        {
            get
            {
                return m_priorytet;
            }
            set
            {
                m_priorytet = value;
            }
        }


        [Category("3. Ustawienia domyślne form płatności"), TypeConverter, DefaultValue(null), DisplayName("Forma płatności reszty"), Description("Wybór formy płatności automatycznie podpowiadanej przy realizacji płatności")]
        public FormaPlatnosci DomyslnaReszta
        {
            get
            {
                return m_domyslnaReszta;
            }
            set
            {
                m_domyslnaReszta = value;
            }
        }

        [Category("3. Ustawienia domyślne form płatności"), TypeConverter, DefaultValue(null), DisplayName("Automatycznie wypełniana - dynamiczna"), Description("Określenie która forma płatności zostanie wypełniona po przejściu do sekcji płatności. Wartość ta będzie automatycznie zmniejszana przy uzupełnianiu innych form płatności.")]
        public FormaPlatnosci AutoDopelniana
        {
            get
            {
                return m_AutoDopelniana;
            }
            set
            {
                m_AutoDopelniana = value;
                // Assigning a non-null form clears WypelnianaNaPoczatku, so the setters never
                // leave both auto-fill picks set. Assigning null leaves the other pick untouched.
                if (value != null)
                {
                    m_AutoWypelniana = null;
                }
            }
        }

        [Category("3. Ustawienia domyślne form płatności"), TypeConverter, DefaultValue(null), DisplayName("Automatycznie wypełniana - statyczna"), Description("Określenie która forma płatności zostanie wypełniona po przejściu do sekcji płatności. Wartość ta nie będzie zmieniana automatycznie przy uzupełnianiu innych form płatności - można ją wyłącznie zmieniać ręcznie.")]
        public FormaPlatnosci WypelnianaNaPoczatku
        {
            get
            {
                return m_AutoWypelniana;
            }
            set
            {
                m_AutoWypelniana = value;
                // This mirrors AutoDopelniana: a non-null value clears m_AutoDopelniana.
                if (value != null)
                {
                    m_AutoDopelniana = null;
                }
            }
        }

        [Category("1. Ogólne"), TypeConverter(typeof(BoolConverter)), DisplayName("Aktywny"), Description("Ustawienie czy dany zestaw ma być dostępny w programie Sprzedaży.")]
        public Boolean Widoczny
        {
            get
            {
                return m_widoczny;
            }
            set
            {
                m_widoczny = value;
            }
        }

        [Category("1. Ogólne"), DefaultValue(null), DisplayName("Waluta wydawanej reszty"), Browsable(false)]
        public WalutaWydawanejResztyEnum WalutaWydawanejReszty
        {
            get
            {
                return m_walutaWydawanejReszty;
            }
            set
            {
                m_walutaWydawanejReszty = value;
            }
        }

        /// <summary>
        /// The getter hands out the live list, and the setter keeps the caller's list itself.
        /// Neither touches the eight slots, which change only when UstawFormyPlatnosci runs.
        /// </summary>
        [Browsable(false)]
        public List<FormaPlatnosci> FormyPlatnosci
        {
            get
            {
                return m_formyPlatnosci;
            }
            set
            {
                m_formyPlatnosci = value;
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("1:"), Description("Pierwsza forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci0
        {
            get
            {
                return m_formaPlatnosciPojedyncze[0];
            }
            set
            {
                // Each slot setter writes its slot and then rebuilds through ZapiszFormyPlatnosci.
                // The value may therefore land in a different slot after sorting, or disappear as
                // a duplicate.
                m_formaPlatnosciPojedyncze[0] = value;
                ZapiszFormyPlatnosci();
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("2:"), Description("Druga forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci1
        {
            get
            {
                return m_formaPlatnosciPojedyncze[1];
            }
            set
            {
                m_formaPlatnosciPojedyncze[1] = value;
                ZapiszFormyPlatnosci();
            }
        }
        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("3:"), Description("Trzecia forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci2
        {
            get
            {
                return m_formaPlatnosciPojedyncze[2];
            }
            set
            {
                m_formaPlatnosciPojedyncze[2] = value;
                ZapiszFormyPlatnosci();
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("4:"), Description("Czwarta forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci3
        {
            get
            {
                return m_formaPlatnosciPojedyncze[3];
            }
            set
            {
                m_formaPlatnosciPojedyncze[3] = value;
                ZapiszFormyPlatnosci();
            }
        }
        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("5:"), Description("Piąta forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci4
        {
            get
            {
                return m_formaPlatnosciPojedyncze[4];
            }
            set
            {
                m_formaPlatnosciPojedyncze[4] = value;
                ZapiszFormyPlatnosci();
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("6:"), Description("Szósta forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci5
        {
            get
            {
                return m_formaPlatnosciPojedyncze[5];
            }
            set
            {
                m_formaPlatnosciPojedyncze[5] = value;
                ZapiszFormyPlatnosci();
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("7:"), Description("Siódma forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci6
        {
            get
            {
                return m_formaPlatnosciPojedyncze[6];
            }
            set
            {
                m_formaPlatnosciPojedyncze[6] = value;
                ZapiszFormyPlatnosci();
            }
        }

        [TypeConverter, Category("2. Formy płatności"), DefaultValue(null), DisplayName("8:"), Description("Ósma forma płatności w zestawie.")]
        public FormaPlatnosci FormaPlatnosci7
        {
            get
            {
                return m_formaPlatnosciPojedyncze[7];
            }
            set
            {
                m_formaPlatnosciPojedyncze[7] = value;
                ZapiszFormyPlatnosci();
            }
        }

        /// <summary>
        /// Clears all eight slots and copies the list into them in list order. It throws
        /// NullReferenceException while m_formyPlatnosci is null, and IndexOutOfRangeException when
        /// the list holds more than eight forms.
        /// </summary>
        public void UstawFormyPlatnosci() 
        {
            //czyszczenie form płatności
            for (int i = 0; i < 8; i++)
            {
                m_formaPlatnosciPojedyncze[i] = null;
            }

            for (int i = 0; i < m_formyPlatnosci.Count; i++)
            {
                m_formaPlatnosciPojedyncze[i] = m_formyPlatnosci[i];
            }
        }

        //wpisuje jako formy płatności te, które są ustawione w m_formaPlatnosciPojedyncze
        private void ZapiszFormyPlatnosci()
        {
            // The three default picks are set aside and cleared, so that only those whose Id
            // survives in the rebuilt list are restored below.
            FormaPlatnosci tempDomyslnaReszta = m_domyslnaReszta;
            m_domyslnaReszta = null;
            FormaPlatnosci tempDopelniana = m_AutoDopelniana;
            m_AutoDopelniana = null;
            FormaPlatnosci tempWypelniana = m_AutoWypelniana;
            m_AutoWypelniana = null;

            // The list is created only when missing. A list shared with a caller, such as one
            // passed to the constructor, is therefore cleared and refilled in place.
            if (m_formyPlatnosci == null)
            { 
                m_formyPlatnosci = new List<FormaPlatnosci>(); 
            }
            else
            {
                m_formyPlatnosci.Clear();
            }
            for (int i = 0; i < 8; i++)
            {
                if (m_formaPlatnosciPojedyncze[i] != null)
                {
                    Boolean wstaw = false;
                    // A form whose Id is already in the list is skipped, so the same form placed
                    // in two slots appears only once.
                    for (int j = 0; j < m_formyPlatnosci.Count; j++)
                    {
                        if (m_formyPlatnosci[j].Id == m_formaPlatnosciPojedyncze[i].Id)
                        {
                            wstaw = true;
                        }
                    }
                    if (!wstaw)
                    {
                        m_formyPlatnosci.Add(m_formaPlatnosciPojedyncze[i]);
                    }
                    // Every slot is emptied here, and UstawFormyPlatnosci at the end refills the
                    // slots from the list.
                    m_formaPlatnosciPojedyncze[i] = null;
                }
            }

            // Trace: slots A, B, empty, A, with A of Id 1 and B of Id 2, give the list A, B before
            // sorting. After the refill, slots 0 and 1 hold the sorted pair and slot 3 is empty.
            m_formyPlatnosci.Sort(new KomparatorPoPriorytecie());

            // Restoration writes the fields directly, so the mutual clearing done by the two
            // auto-fill setters is not repeated. Emptying the slot that held the DomyslnaReszta
            // form leaves DomyslnaReszta null.
            for (int i = 0; i < m_formyPlatnosci.Count; i++)
            {
                if (tempDomyslnaReszta != null && m_formyPlatnosci[i].Id == tempDomyslnaReszta.Id)
                {
                    m_domyslnaReszta = tempDomyslnaReszta;
                }
                if (tempDopelniana != null && m_formyPlatnosci[i].Id == tempDopelniana.Id)
                {
                    m_AutoDopelniana = tempDopelniana;
                }
                if (tempWypelniana != null && m_formyPlatnosci[i].Id == tempWypelniana.Id)
                {
                    m_AutoWypelniana = tempWypelniana;
                }
            }

            UstawFormyPlatnosci();
        }

        public KonfiguracjaZestawu()
        {
        }

        /// <summary>
        /// Keeps formy by reference and does not fill the eight slots. Both auto-fill picks are set
        /// without the setters' clearing, and Id and Priorytet stay 0.
        /// </summary>
        public KonfiguracjaZestawu(string nazwa, List<FormaPlatnosci> formy, string skrot, WalutaWydawanejResztyEnum walutaWydawanejReszty, FormaPlatnosci autoWypelniana, FormaPlatnosci autoDopelniana, FormaPlatnosci domyslnaReszta, Boolean widoczny)
        {
            this.m_widoczny = widoczny;
            this.m_skrot = skrot;
            this.m_nazwa = nazwa;
            m_formyPlatnosci = formy;
            m_walutaWydawanejReszty = walutaWydawanejReszty;
            m_AutoWypelniana = autoWypelniana;
            m_AutoDopelniana = autoDopelniana;
            m_domyslnaReszta = domyslnaReszta;
        }
        #region Members of IMemento
        /// <summary>
        /// Builds a new instance through the public setters in the order shown. When the source has
        /// both auto-fill picks, the copy keeps only WypelnianaNaPoczatku. The copy's list is new
        /// but holds the same FormaPlatnosci objects, and a null source list leaves the copy's list
        /// null and its slots empty.
        /// </summary>
        public object UtworzKopie()
        {
            KonfiguracjaZestawu o = new KonfiguracjaZestawu();
            o.Id = m_Id;
            o.Nazwa = m_nazwa;
            o.Skrot = m_skrot;
            o.DomyslnaReszta = m_domyslnaReszta;
            o.AutoDopelniana = m_AutoDopelniana;
            o.WypelnianaNaPoczatku = m_AutoWypelniana;
            o.WalutaWydawanejReszty = m_walutaWydawanejReszty;
            o.Widoczny = m_widoczny;
            o.Priorytet = m_priorytet;
            if (m_formyPlatnosci != null)
            {
                o.FormyPlatnosci = new List<FormaPlatnosci>();
                foreach (FormaPlatnosci f in m_formyPlatnosci)
                {
                    o.FormyPlatnosci.Add(f);
                }
                o.FormyPlatnosci.Sort(new KomparatorPoPriorytecie());
                o.UstawFormyPlatnosci();
            }

            return o;
        }

        /// <summary>
        /// Copies the fields directly, so both auto-fill picks can coexist here. A kopia of another
        /// type throws InvalidCastException, and a null kopia throws NullReferenceException. A new
        /// list is always created, empty when the source has none, so UstawFormyPlatnosci cannot
        /// meet a null list here.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            KonfiguracjaZestawu o = (KonfiguracjaZestawu)kopia;
            m_Id = o.m_Id;
            m_nazwa = o.m_nazwa;
            m_skrot = o.m_skrot;
            m_domyslnaReszta = o.m_domyslnaReszta;
            m_AutoDopelniana = o.m_AutoDopelniana;
            m_AutoWypelniana = o.m_AutoWypelniana;
            m_walutaWydawanejReszty = o.m_walutaWydawanejReszty;
            m_widoczny = o.m_widoczny;
            m_priorytet = o.m_priorytet;
            m_formyPlatnosci = new List<FormaPlatnosci>();
            if (o.m_formyPlatnosci != null)
            {
                foreach (FormaPlatnosci f in o.m_formyPlatnosci)
                {
                    m_formyPlatnosci.Add(f);
                }
            }
            // Sorting before the refill puts the slots in comparator order.
            m_formyPlatnosci.Sort(new KomparatorPoPriorytecie());

            UstawFormyPlatnosci();

        }
        #endregion

        #region IIdentyfikowalny Members

        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int F_zwrocId()
        {
            return m_Id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders instances by Id ascending and places any instance after null. An argument of
        /// another type throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            return m_Id.CompareTo(((KonfiguracjaZestawu)obj).Id);

        }

        #endregion
    }
}
