/*
 * Writes timestamped lines to one shared log under ApplicationDataDirectory\poslog. The first
 * F_loguj call creates the folder and opens the first of poslog1.txt to poslog9.txt that it can
 * open. A file over the size limit is started over, and any other file is appended to. A new-run
 * banner is then written. Later calls reuse that writer until F_zwolnijZasoby closes it, and the
 * next log call opens a file again.
 */
using System;
using System.IO;

namespace Forest.Presenter.Base
{
    public class Logger
    {
        public static void F_loguj(string komunikat)
        {
            if (m_plik == null)
            {
                String sciezkaDoKatlogu = Common.Global.ApplicationDataDirectory + @"\poslog";
                System.IO.DirectoryInfo katalog = new System.IO.DirectoryInfo(sciezkaDoKatlogu);

                if (!katalog.Exists)
                    katalog.Create();

                bool plikUtworzony = false;
                int suffix = 1;

                // A file that throws while opening, such as one held open elsewhere, is skipped.
                // If all nine fail, m_plik stays null and messages are silently dropped.
                while (!plikUtworzony && suffix < 10)
                {
                    String nazwaPliku = "poslog" + suffix.ToString() + ".txt";
                    System.IO.FileInfo plik = new System.IO.FileInfo(sciezkaDoKatlogu + @"\" + nazwaPliku);

                    try
                    {
                        // A file larger than logfile_maxsize (1,000,000 bytes) is overwritten by
                        // opening with append set to false.
                        if (!plik.Exists || plik.Length > logfile_maxsize)
                            m_plik = new System.IO.StreamWriter(sciezkaDoKatlogu + @"\" + nazwaPliku, false);
                        else
                            m_plik = plik.AppendText();

                        // Each line reaches the file as soon as it is written, with no explicit
                        // Flush needed.
                        m_plik.AutoFlush = true;

                        plikUtworzony = true;

                        m_plik.WriteLine("");
                        m_plik.WriteLine("NOWE URUCHOMIENIE");
                        m_plik.WriteLine("");
                    }
                    catch (Exception)
                    {
                        suffix++;
                    }
                }
            }

            if (m_plik != null)
            {
                m_plik.WriteLine(System.DateTime.Now.ToString() + " : " + komunikat);
            }

        }

        public static void F_zwolnijZasoby()
        {
            if (m_plik != null)
            {
                m_plik.Flush();
                m_plik.Close();

                // Clearing the field lets the next F_loguj call pick and open a file again.
                m_plik = null;
            }
        }

        //Przechowuje obecnie używaną instancję obiektu StreamWriter.
        private static System.IO.StreamWriter m_plik;
        private const Int64 logfile_maxsize = 1000000;

    }
}
