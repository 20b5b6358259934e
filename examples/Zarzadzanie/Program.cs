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
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Zarzadzanie.exe <plik połączenia> <id użytkownika> <hasło>");
                return 2;
            }
            Global.Inicjalizuj();
            DBUstawienia baza = ForestXML.ReadFromXML(args[0]).startup;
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
