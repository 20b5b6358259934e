// Start of the stand-in for the fiscal printer service (../SerwerFiskalizacjiStandIn.cs): as the service does, it takes
// its port and remoting protocol from the shop database's fiscal service options (fst_Parametry, which the management
// logic stores) and serves the shop's fiscal printers by the names and protocols of their settings.
using System;
using System.Linq;
using System.Threading;
using Forest.Common.XML;
using Forest.Stubs.SerwerFiskalizacji;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Stubs.SerwerFiskalizacji.Start
{
    /// <summary>Usage: SerwerFiskalizacji.exe Forest.xml (the connection file of the shop database); runs until killed.</summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("SerwerFiskalizacji.exe <plik połączenia>");
                return 2;
            }
            var baza = new SOSDataProvider.DbAPI(ForestXML.ReadFromXML(args[0]).startup);
            var opcje = baza.ZwrocOpcjePolaczeniaZSerwisemFiskalizacji();
            var drukarki = baza.DrukarkiFiskalne_ZwrocListe().ToArray();
            var adres = new AdresSerwisuFiskalizacji(opcje.Protokol, "127.0.0.1", opcje.Port);
            SerwerFiskalizacjiStandIn.Opublikuj(adres, drukarki);
            Console.WriteLine(adres.AdresSerweraFiskalizacji + ": " + string.Join(", ", drukarki.Select(d => d.NazwaUrzadzenia + " (" + d.Protokol + ")")));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
