using System;
using Forest.Common;
using Forest.Common.DB;
using Forest.Common.XML;
using Forest.SOS.BusinessLogic;

namespace Forest.Przyklady
{
    /// <summary>
    /// Example: the shop management logic against the database named in a connection file, and a login.
    /// Usage: Zarzadzanie.exe Forest.xml 1 haslo
    /// or, as the program's first run, a new database with sample data under the file's name: Zarzadzanie.exe Forest.xml nowa
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3 && !(args.Length == 2 && args[1] == "nowa"))
            {
                Console.WriteLine("Zarzadzanie.exe <plik połączenia> <id użytkownika> <hasło> | <plik połączenia> nowa");
                return 2;
            }
            Global.Inicjalizuj();
            DBUstawienia baza = ForestXML.ReadFromXML(args[0]).startup;
            if (args.Length == 2)
            {
                SubiektSprintZarzadzanie.ZalozNowaBazeDanych(baza, true);
                Console.WriteLine("Założono bazę " + baza.database);
                return 0;
            }
            SubiektSprintZarzadzanie zarzadzanie = new SubiektSprintZarzadzanie(baza);
            if (!zarzadzanie.Loguj(int.Parse(args[1]), args[2], false))
            {
                Console.WriteLine("Logowanie nie powiodło się.");
                return 1;
            }
            Console.WriteLine("Zalogowano: " + zarzadzanie.ZalogowanyUzytkownik);
            return 0;
        }
    }
}
