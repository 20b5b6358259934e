/*
 * Holds one sales department: its id, priority, name, picture, category list and a set of button
 * and strip colours, edited through a property grid. Setting the base colour derives the four
 * other colours from it through F_zwrocKolor, so the colour fields agree with each other only when
 * they are written through KolorBazowy. UtworzKopie and WczytajKopie save and restore the editable
 * state as a separate Dzial, with a new category list holding the same Kategoria objects. Equality
 * and ordering both rest on Id alone. DzialConverter fixes the order in which the grid lists the
 * properties.
 */
namespace Forest.Obiekty
{
	using System;
	using System.Collections.Generic;
    using Forest.Urzadzenia.ObiektyUstawien;
	using MiviNor;
	using System.ComponentModel;
    using System.Drawing;
	using System.Windows.Forms.Design;
	using System.Windows.Forms;

	/// <summary>
    /// Klasa reprezentująca dzialy programu Forest
    /// </summary>
	[TypeConverter(typeof(DzialConverter))]
    public class Dzial : IMemento, IIdentyfikowalny, IComparable
    {
        #region Pola

        int m_id;
		int m_priorytet;
        string m_nazwa;
        Image m_zdjecie;
        /// <summary>
        /// Starts as an empty list so a new department can take categories at once; the Kategorie
        /// setter can replace it with any list, including null.
        /// </summary>
        List<Kategoria> m_kategorie = new List<Kategoria>();
        Color m_kolorTlaPrzycisku;
        Color m_kolorRamkiPrzycisku;
        Color m_kolorPaska;
        Color m_kolorAktywnyTlaPrzycisku;
        Color m_kolorBazowy;

        #endregion

        #region Właściwości

        /// <summary>
        /// Identyfikator działu.
        /// </summary>
        [Browsable(false)]
        public int Id
        {
            get { return m_id; }
            set
            {
                m_id = value;
            }
        }

		[Browsable(true)]
		[Description("Priorytet umożliwia ustalanie kolejności wyświetlania działów na stanowiskach sprzedaży. "+
                     "Im wyższa liczba, tym wyższy priorytet (wyższa pozycja na liście działów).")]
		public int Priorytet
        {
            get { return m_priorytet; }
            set
            {
                m_priorytet = value;
            }
        }

        /// <summary>
        /// Nazwa działu.
        /// </summary>
		[Browsable(true)]
		[Description("Nazwa działu.")]
        public string Nazwa
        {
            get { return m_nazwa; }
            set
            {
                m_nazwa = value;
            }
        }

        /// <summary>
        /// Zdjęcie przypisane do działu.
        /// </summary>
		[Browsable(true)]
		[TypeConverter]
		[Editor]
		[DisplayName("Zdjęcie")]
		[Description("Zdjęcie przypisane do działu.")]
        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set
            {
                m_zdjecie = value;
            }
        }

        /// <summary>
        /// Kolor przycisku gdy dział jest nieaktywny.
        /// </summary>
        [Browsable(false)]
        public Color KolorNieaktywnyTlaPrzycisku
        {
            get { return m_kolorTlaPrzycisku; }
            set
            {
                m_kolorTlaPrzycisku = value;
            }
        }

        [Browsable(false)]
        public Color KolorRamkiPrzycisku
        {
            get { return m_kolorRamkiPrzycisku; }
            set
            {
                m_kolorRamkiPrzycisku = value;
            }
        }

        [Browsable(false)]
        public Color KolorPaska
        {
            get { return m_kolorPaska; }
            set
            {
                m_kolorPaska = value;
            }
        }


        [Browsable(false)]
        public Color KolorAktywnyTlaPrzycisku
        {
            get { return m_kolorAktywnyTlaPrzycisku; }
            set
            {
                m_kolorAktywnyTlaPrzycisku = value;
            }
        }

        /// <summary>
        /// Kolor bazowy, na podstawie którego rysowane są wszystkie pozostałe kolory używane przez dział.
        /// </summary>
		[Browsable(true)]
		[DisplayName("Kolor bazowy")]
		[Description("Kolor, na podstawie którego zostaną wyrysowane elementy w dziale (kategorie, przyciski itp.). "+
                     "Zalecane są kolory pastelowe.")]
        public Color KolorBazowy
        {
            get { return m_kolorBazowy; }
            set
            {
                // The incoming alpha is dropped and replaced with 255, so the stored base colour
                // is opaque. Active background and frame equal it, the inactive background adds 30
                // to each channel and clamps, and the strip colour passes through F_zwrocKolor
                // with zero offsets, giving the same RGB. Example: (62,135,178) gives an inactive
                // background of (92,165,208); (240,10,10) gives (255,40,40).
                m_kolorBazowy = Color.FromArgb(255, value.R, value.G, value.B);
                KolorAktywnyTlaPrzycisku = m_kolorBazowy;
                KolorNieaktywnyTlaPrzycisku = F_zwrocKolor(m_kolorBazowy, 30, 30, 30);
                KolorRamkiPrzycisku = m_kolorBazowy;
                KolorPaska = F_zwrocKolor(m_kolorBazowy, 0, 0, 0);
                KolorRamkiPrzycisku = m_kolorBazowy;
            }
        }

        #endregion

        /// <summary>
        /// Metoda zwraca przygotowane wcześniej kolory.
        /// </summary>
        /// <param name="ktory">Indeks koloru.</param>
        public static Color F_zwrocProponowanyKolor(int ktory)
        {
            // Indices 0 to 9 pick one of the ten colours in m_koloryProponowane; any index from 10
            // up returns white, so a count beyond the table still yields a colour.
            if (ktory < m_koloryProponowane.Length)
                return m_koloryProponowane[ktory];
            else
                return Color.White;
        }

        /// <summary>
        /// Metoda zwraca wartość w przypadku wyświetlania Combo.
        /// </summary>
        /// <returns>Nazwę działu.</returns>
        public override string ToString()
        {
            // Returns the raw name, so the result is null while no name has been set.
            return m_nazwa;
        }

        /// <summary>
        /// Equality rests only on Id, so two departments with the same Id are equal whatever their
        /// names. Any argument that is not a Dzial gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj == DBNull.Value || !(obj is Dzial))
                return false;
            return m_id == ((Dzial)obj).Id;
        }

        /// <summary>
        /// Metoda zwraca kolor na podstawie podanego koloru i przyciemniania.
        /// </summary>
        /// <param name="bazowy">Kolor bazowy</param>
        /// <param name="pomniejszR">Wartość do przyciemnienia R</param>
        /// <param name="pomniejszG">Wartość do przyciemnienia G</param>
        /// <param name="pomniejszB">Wartość do przyciemnienia B</param>
        /// <returns>Przetworzony kolor</returns>
        Color F_zwrocKolor(Color bazowy, int pomniejszR, int pomniejszG, int pomniejszB)
        {
            // Adds each offset to its channel, then clamps the sum to 0..255, so both positive and
            // negative offsets are accepted; the result is opaque whatever the alpha of bazowy.
            // Example: (250,100,5) with offsets (30,30,-10) gives (255,130,0).
            int R = bazowy.R, B = bazowy.B, G = bazowy.G;

            R += pomniejszR;
            G += pomniejszG;
            B += pomniejszB;

            if (R < 0)
                R = 0;
            if (B < 0)
                B = 0;
            if (G < 0)
                G = 0;

            if (R > 255)
                R = 255;
            if (G > 255)
                G = 255;
            if (B > 255)
                B = 255;

            return Color.FromArgb(255, R, G, B);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made through it alter this
        /// department directly.
        /// </summary>
        [Browsable(true)]
        [Description("Lista kategorii należących do działu.")]
		[TypeConverter]
		[Editor]
		public List<Kategoria> Kategorie 
        { 
            get { return m_kategorie; }
            set { m_kategorie = value; }
        }

        /// <summary>
        /// Predefiniowane kolory proponowane dla działów.
        /// </summary>
        static Color[] m_koloryProponowane = new Color[] {  Color.FromArgb(62, 135, 178),
                                                            Color.FromArgb(220, 140, 7),
                                                            Color.FromArgb(85, 180, 0),
                                                            Color.FromArgb(175, 130, 52),
                                                            Color.FromArgb(206, 181, 0),
                                                            Color.FromArgb(146, 103, 152),
                                                            Color.FromArgb(198, 106, 106),
                                                            Color.FromArgb(128, 64, 0),
                                                            Color.FromArgb(128, 128, 64),
                                                            Color.FromArgb(128, 128, 128)
                                                        };

        #region IMemento Members

        /// <summary>
        /// Metoda tworzy kopię stanu działu.
        /// </summary>
        public object UtworzKopie()
        {
            // The copy gets its own list, so adding or removing categories on one side leaves the
            // other unchanged, but each Kategoria object and the Image are shared by reference.
            // The base colour is written into its field directly, without the KolorBazowy setter,
            // so the four derived colour fields are not carried over.
            Dzial dzial = new Dzial();

            dzial.m_id = m_id;
            dzial.m_kategorie = new List<Kategoria>();
            foreach (Kategoria k in m_kategorie)
            {
                dzial.m_kategorie.Add(k);
            }
            dzial.m_kolorBazowy = m_kolorBazowy;
            dzial.m_nazwa = m_nazwa;
			dzial.m_priorytet = m_priorytet;
            dzial.m_zdjecie = m_zdjecie;

            return dzial;
        }

        /// <summary>
        /// Metoda ustawia stan na podstawie podanej kopii.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            // The cast throws InvalidCastException if kopia is not a Dzial. State is rebuilt as in
            // UtworzKopie: a new list with shared elements, and the base colour written to the
            // field, so the derived colours keep their current values.
            Dzial dz = (Dzial)kopia;

            m_id = dz.m_id;
            m_kategorie = new List<Kategoria>();
            foreach (Kategoria k in dz.m_kategorie)
            {
                m_kategorie.Add(k);
            }
            m_kolorBazowy = dz.m_kolorBazowy;
            m_nazwa = dz.m_nazwa;
			m_priorytet = dz.m_priorytet;
            m_zdjecie = dz.m_zdjecie;

            return;
        }

        #endregion

        /// <summary>
        /// Lets a Dzial shown inside a property grid expand into its own properties, listed in the
        /// order given in GetProperties rather than alphabetically.
        /// </summary>
        public class DzialConverter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Passing attributes through keeps the grid's own attribute filter. Properties
                // marked Browsable(false), such as Id and the derived colours, can therefore stay
                // out of view even though they appear in the sort order.
                PropertyDescriptorCollection pc = TypeDescriptor.GetProperties(typeof(Dzial), attributes);
                return pc.Sort(new string[] { "Nazwa", "Zdjecie", "Priorytet", "Kategorie", "KolorBazowy", "Id", "KolorAktywnyTlaPrzycisku", "KolorNieaktywnyTlaPrzycisku", "KolorPaska", "KolorRamkiPrzycisku" });
            }
        }

        #region Metody z IIdentyfikowalny

        /// <summary>
        /// Metoda zwraca identyfikator dedykowane z interfejsu IIdentyfikowalny.
        /// </summary>
        /// <returns>Identyfikator.</returns>
        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// Departments sort by Id ascending, with null placed before any department; an
			// argument that is not a Dzial makes the cast throw InvalidCastException.
			if (obj == null) return 1;

			return m_id.CompareTo(((Dzial)obj).Id);
		}

		#endregion
	}
}
