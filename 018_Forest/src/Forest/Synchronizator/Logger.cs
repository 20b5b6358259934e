/*
 * Keeps timestamped messages in an in-memory StringBuilder with the newest first, and appends them
 * to a per-session text file under the Logi folder. F_nowaInstancja must run first, because it
 * stores the TextBox whose length is checked and builds the file name from the current time.
 * F_dopiszInformacje is the entry point and swallows any exception. File-write failures are logged
 * back with fileOK false, so they never go to the file again. Two static switches turn the
 * in-memory and file output on or off.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Forest.Synchronizator
{
    public class Logger
    {
        //zmienne ustawien Loggera
        private static Boolean m_zapisNaEkran = true, m_zapisDoPliku = true;

        //maksymalna ilosc znakow w polu logera
        private static int m_maxZnakow = 15000;

        //naglowek pliku do zapisu loga
        private static string m_nazwaPlikuLoggera;

        //pole w ktorym beda umieszczane logi
        private static TextBox m_wyswietlacz;

        /// <summary>
        /// Each entry is inserted at index 0, so the newest text comes first and truncation drops
        /// the oldest.
        /// </summary>
        public static StringBuilder str = new StringBuilder();

        public static void F_nowaInstancja(TextBox textBox)
        {
            m_wyswietlacz = textBox;
            DateTime teraz = DateTime.Now;

            // The name is year.month.day [HH.MM.SS].txt: year, month and day are unpadded, while
            // "0#" pads each time part to two digits, so hour 9 becomes "09".
            m_nazwaPlikuLoggera = teraz.Year.ToString() +
            "." + teraz.Month.ToString() +
            "." + teraz.Day.ToString() +
            " [" + String.Format("{0:0#}", teraz.Hour) +
            "." + String.Format("{0:0#}", teraz.Minute) +
            "." + String.Format("{0:0#}", teraz.Second) +
            "].txt";
        }

        public static void F_zapisujNaEkran(Boolean wartosc)
        {
            m_zapisNaEkran = wartosc;
        }

        public static void F_zapisujDoPliku(Boolean wartosc)
        {
            m_zapisDoPliku = wartosc;
        }

        private static void F_dodajDoZrodla(string informacja, bool fileOK)
        {
            // Passing the length limit cuts the oldest entries from the end of str.
            if (m_wyswietlacz.Text.Length > m_maxZnakow) 
                str.Length = Math.Min(str.Length, m_maxZnakow);

            if(m_zapisNaEkran)
            {
                str.Insert(0, informacja);
            }

            if (m_zapisDoPliku && fileOK)
            {
                F_zapiszLogDoPliku(informacja);
            }
        }

        public static void F_dopiszInformacje(String tekst, bool fileOK)
        {
            try
            {
                F_dodajDoZrodla(DateTime.Now.ToString() + " : " + tekst + "\r\n", fileOK);
            }
            catch
            {
            }
        }

        public static void F_zapiszLogDoPliku(String informacja)
        {
            try
            {
                // The path is relative to the working directory; a missing Logi folder makes this
                // throw into the catch below.
                FileStream plik = new FileStream("Logi\\" + m_nazwaPlikuLoggera, FileMode.Append);
                StreamWriter strumienPliku = new StreamWriter(plik);

                strumienPliku.Write(informacja);

                strumienPliku.Close();
            }
            catch (Exception blad)
            {
                // Passing false keeps the error out of the file path, so a failing file cannot
                // loop back into this method.
                F_dopiszInformacje("Blad przy zapisywaniu logu do pliku! " + blad.ToString(), false);
            }
        }

        public static void F_wyczyscLogi()
        {
            // GetFiles runs outside the try, so a missing Logi folder throws to the caller; a
            // failed Delete stops the loop and leaves later files in place.
            DirectoryInfo katalog = new DirectoryInfo("Logi");
            FileInfo[] pliki = katalog.GetFiles();

            try
            {
                foreach (FileInfo plik in pliki)
                {
                    plik.Delete();
                }
            }
            catch (Exception x)
            {
                F_dopiszInformacje("Blad przy usuwaniu plikow Loggera! " + x.ToString(), false); 
            }
        }
    }
}
