/*
 * Holds a fixed table of error codes 1 to 7 with Polish user-facing messages, built once by the
 * static constructor and read through ListaBledow.
 */
using System.Collections.Generic;

namespace Common
{
    public class SynchronizatorToolsBledy
    {
        private static Dictionary<int, string> bledy;

        /// <summary>
        /// Returns the shared dictionary itself, so a caller that adds or removes entries changes
        /// the table for every later reader.
        /// </summary>
        public static Dictionary<int, string> ListaBledow
        {
            get
            {
                return bledy;
            }
        }

        static SynchronizatorToolsBledy()
        {
            bledy = new Dictionary<int, string>();
            bledy.Add(1, "Brak uprawnień do dostępu do kontrolera usług na docelowym komputerze."); 
            bledy.Add(2, "Nie znaleziono usługi Serwera komunikacji na docelowym komputerze");
            bledy.Add(3, "Brak dostępu do usługi Serwera komunikacji.");
            bledy.Add(4, "Nie udało się uruchomić serwera komunikacji na docelowym komputerze. Najprawdopodobniej użytkownik nie ma uprawnień do uruchamiania usług.");
            bledy.Add(5, "Nie udało się uruchomić usługi Serwera komunikacji. Sprawdź parametry połaczenia z Systemem handlowym.");
            bledy.Add(6, "Niepoprawne parametry uruchomienia usługi.");
            // Code 7 is the generic catch-all for any other error.
            bledy.Add(7, "Inny błąd");
        }
    }
}
