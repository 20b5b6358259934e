using Common;
using System;
using System.Collections.Generic;
using Forest.Common.DB;

namespace Forest.Presenter.Base
{
    /// <summary>
    /// State of one data download: flags, result list, timing and retry count. The class enforces
    /// no relation between the flags, so Zakonczono and Anulowano may both be true.
    /// </summary>
    public class PobieraniaDanychInfo
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PobieraniaDanychInfo()
        {
            // Rezultat starts with ten placeholder objects, so indices 0 to 9 can be assigned
            // without Add. Count is 10 before any data arrives.
            m_rezultat = new List<object>();

            for (int i = 0; i < 10; i++)
                m_rezultat.Add(new object());
        }

        #endregion Konstruktory

        /// <summary>
        /// Czy można odczekać z naszym własnym dialogem odczytu
        /// </summary>
        public bool BladKrytyczny
        {
            get { return m_bladKrytyczny; }
            set { m_bladKrytyczny = value; }
        }

        /// <summary>
        /// Jeśli był wyjątek to ten obiekt będzie nie pusty
        /// </summary>
        public Wynik WynikBazodanowy
        {
            // Stays null until something sets it.
            get { return m_wynikBazodanowy; }
            set { m_wynikBazodanowy = value; }
        }

        #region Wlasciwosci

        /// <summary>
        /// Czas pokazania dialogu w aplikcji
        /// </summary>
        public DateTime CzasPokazaniaDialoguPobierania
        {
            // DateTime.MinValue until set, so elapsed time measured from an unset value comes out
            // very large.
            get { return m_czasPokazaniaDialogu; }
            set { m_czasPokazaniaDialogu = value; }
        }

        /// <summary>
        /// Czy pobieranie zostało zakonczone
        /// </summary>
        public bool Zakonczono
        {
            get { return m_zakonczono; }
            set { m_zakonczono = value; }
        }

        /// <summary>
        /// Czy anulowano pobieranie
        /// </summary>
        public bool Anulowano
        {
            get { return m_anulowano; }
            set { m_anulowano = value; }
        }

        /// <summary>
        /// Czy wyświetlono dialog pobierania
        /// </summary>
        public bool WyswietlonoDialog
        {
            get { return m_wyswietlonoDialog; }
            set { m_wyswietlonoDialog = value; }
        }

        /// <summary>
        /// Wynik pobierania danych
        /// </summary>
        public List<Object> Rezultat
        {
            get { return m_rezultat; }
            // The setter accepts any list, including null, which replaces the ten placeholders.
            set { m_rezultat = value; }
        }

        /// <summary>
        /// Ilość prób pobrania danych
        /// </summary>
        public Int32 IloscProb
        {
            // Starts at 0; nothing in this class increments it.
            get { return m_iloscProb; }
            set { m_iloscProb = value; }
        }

        /// <summary>
        /// ilość milisekund na które watek się usypia (zwiększone do pojedynczego opóźnienia na strone)
        /// </summary>
        public Int32 InterwalBezwladnosci
        {
            // Defaults to 300 milliseconds.
            get { return m_intweralBezwladnosci; }
            set { m_intweralBezwladnosci = value; }
        }

        /// <summary>
        /// Informacja dla wątku odpowiedzialnego za dodanie kontrolki czy ma zakończyć pracę bo kontrolka została już zwolniona (użytkownik zakończył odczyt).
        /// </summary>
        public bool PrzerwijWatek
        {
            // Only a flag; setting it stops nothing unless the worker thread checks it.
            get { return m_przerwijWatek; }
            set { m_przerwijWatek = value; }
        }

        #endregion Wlasciwosci

        #region Zmienne

        //Pobrany rezultat
        private List<Object> m_rezultat;
        //Czas pokazania dialogu
        private DateTime m_czasPokazaniaDialogu;
        //Określa czy przerywać dodawanie stron
        private bool m_przerwijWatek = false;
        /// <summary>
        /// Jeśli zrobiło się coś, co się powinno buforować to tutaj to leci. Gdy po zakonczeniu nie jest nullem rzucany jest na nowo.
        /// </summary>
        private Wynik m_wynikBazodanowy;
        /// <summary>
        /// Czy można odczekać z naszym własnym dialogem odczytu
        /// </summary>
        private bool m_bladKrytyczny = false;
        //Określa czy odczyt danych zakończony
        private bool m_zakonczono = false;
        //Czy anulowano odczyt danych
        private bool m_anulowano = false;
        //Czy wyświetlono dialog
        private bool m_wyswietlonoDialog = false;
        //Ilość prób odczytania danych
        private Int32 m_iloscProb = 0;
        //Bezwładność w skali 10%
        private Int32 m_intweralBezwladnosci = 300;

        #endregion Zmienne
    }
}
