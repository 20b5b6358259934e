/*
 * Appends timestamped messages to one log file in the common application data directory. The file
 * is opened lazily on the first call, and the writer stays open until F_zwolnijZasoby closes it.
 */
using System;
using System.IO;
using Forest.Common;

namespace Synchronizator.Kontroler {
    public class Logger {
        private static StreamWriter m_plik;
        public static void F_loguj(String komunikat) {
            if (m_plik == null) {
                // The file name is joined without a separator, so the directory value must already
                // end with one.
                String sciezka = Global.CommonApplicationDataDirectory + "log-menadzer.txt";
                Boolean udaloSieOtworzycPlik = false;
                Int32 i = 1;
                // Tries at most nine times (i runs from 1 to 9) with no pause between tries. If
                // every attempt fails, m_plik stays null, this message is dropped and the next
                // call tries again.
                while (!udaloSieOtworzycPlik && i < 10) {
                    FileInfo plikDoSprawdzenia = new FileInfo(sciezka);
                    try {
                        // A missing file, or one over 1,000,000 bytes, is started again from
                        // empty, so the log restarts instead of growing without bound.
                        if (!plikDoSprawdzenia.Exists || plikDoSprawdzenia.Length > 1000000) {
                            m_plik = new StreamWriter(sciezka, false);
                        } else {
                            m_plik = plikDoSprawdzenia.AppendText();
                        }
                        m_plik.AutoFlush = true;
                        udaloSieOtworzycPlik = true;

                        m_plik.WriteLine("");
                        m_plik.WriteLine("NOWE URUCHOMIENIE");
                        m_plik.WriteLine("");
                    }catch (Exception) {
                        i++;
                        continue;
                    }
                }
            }
            if (m_plik != null) {
                try {
                    m_plik.WriteLine(DateTime.Now.ToString() + " : " + komunikat);
                } catch (Exception) {
                    //Logger nie moze powodowac problemow
                }
            }
        }
        public static void F_zwolnijZasoby() {
            if(m_plik != null) {
                m_plik.Close();
            }
        }
    }
}
