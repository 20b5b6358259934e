/*
 * Part of the handler for the Moria system. It reads the numbering parameters of a document
 * register through the repository, holds fixed GUID constants and a table mapping integer codes of
 * base-price calculation functions to price-function GUIDs, and converts warehouse tuples into
 * Magazyn objects. PobierzParametryNumeracji sets flags on a NumeracjaDokumentu that the caller
 * supplies. KonwertujMagazyn builds a new object and passes the address on to KonwertujAdres.
 */
using Forest.Obiekty;
using ZenleZa.Mox.DataAccess;
using InsERT.Moria.ModelDanych;
using System;
using System.Collections.Generic;
using System.Linq;
using Magazyn = Forest.Obiekty.Magazyn;
using NumeracjaDokumentu = Forest.Obiekty.NumeracjaDokumentu;


namespace Forest.Synchronizator
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        /// <summary>
        /// Runs one store query for the register with the given id and projects two booleans:
        /// whether any context-type format element has an object address containing "Month", and
        /// whether any has one containing "Magazyn". The match is a plain substring test, so an
        /// address such as "Date.Month" counts. Both flags are written onto the numeracja instance
        /// passed in, and that same instance is returned, so the caller's object is changed in
        /// place.
        /// </summary>
        private NumeracjaDokumentu PobierzParametryNumeracji(IRejestrRepository repository, int idRejestru, NumeracjaDokumentu numeracja)
        {
            var dane = repository.StoreQuery().Where(rejestr => rejestr.Id == idRejestru)
                .Select(rejestr => new
                {
                    LamanyPrzezMiesiac = rejestr.ElementyFormatu.OfType<ElementFormatuKontekst>().Any(ef => ef.AdresWObiekcie.Contains("Month")),
                    LamanyPrzezMagazyn = rejestr.ElementyFormatu.OfType<ElementFormatuKontekst>().Any(ef => ef.AdresWObiekcie.Contains("Magazyn"))
                })
                .FirstOrDefault();

            numeracja.LamanePrzezMiesiac = dane.LamanyPrzezMiesiac;
            numeracja.LamanePrzezMagazyn = dane.LamanyPrzezMagazyn;

            return numeracja;
        }

        /// <summary>
        /// Static readonly fixes only these field references. The dictionary below keeps mutable
        /// contents, and because it is static it is shared by every handler instance.
        /// </summary>
        public static readonly Guid GuidSzefa = new Guid("{745A2355-EC3A-4706-9F62-F9BDEC840C0E}");
        public static readonly Guid VAT_NETTO = new Guid("{1A2B199C-38D5-4E2D-94AC-9D9F63D2CD12}");
        public static readonly Guid VAT_BRUTTO = new Guid("{7995085B-2B24-4020-8607-6085D018B509}");

        // Słownik konwersji: funkcja wyliczania ceny bazowej -> GUID funkcji ceny
        public static readonly Dictionary<int, Guid> FunkcjeWyliczaniaCenyBazowej = new Dictionary<int, Guid>()
        {
            { -891879812, new Guid("{5A0FBE82-98D9-409A-897D-0803BB54D264}") },
            { -732810175, new Guid("{B6387E9B-B46A-4AB1-A808-D61537449C6B}") },
            { -663750900, new Guid("{EBC0B53A-85AF-42FA-9086-B6DA108B5BCC}") },
            { -662266865, new Guid("{B334D47F-3EB2-488B-917A-5538DEEE3BFB}") },
            { -580291162, new Guid("{4C2E382C-9A47-4D54-A433-0BC1CB3070DE}") },
            { -452174016, new Guid("{28DE113A-B1D2-4ECE-B169-7C9D9CE174B4}") },
            {  -90326975, new Guid("{2940F592-00DD-4DFC-9D3E-D3989382542F}") },
            {  250937820, new Guid("{E0AC4AA0-2E59-4BA4-9330-C0DA1FE64ED8}") },
            {  262408676, new Guid("{50CC400A-ED68-491C-861B-B2BBEDA30CF2}") },
            {  400130110, new Guid("{5B31C4C8-92E8-44EC-A7D5-DEA71C1B871A}") },
            {  625852673, new Guid("{C0248DCF-E669-4C01-9803-038A7DE151CF}") },
            {  907152204, new Guid("{B53F4294-A72D-494F-B4BE-245F09175697}") },
            { 1284784636, new Guid("{43B0024E-CA24-4317-A8EC-C5BF17A96EA5}") },
            { 1563253538, new Guid("{3164164B-C949-4D7E-9A08-A5184C9E5D17}") },
            { 1595754135, new Guid("{3CFA0B80-6FE7-4DB8-97A2-0C14E2A0FCAF}") },
            { 2061808904, new Guid("{8E20FFE2-72C4-4AE7-B221-86F989253E0D}") },
          };

        /// <summary>
        /// Reads the tuple items in order as Id, Nazwa, Symbol, Opis, Glowny and Adres. A null
        /// address is replaced by an empty AdresSzczegoly, so KonwertujAdres always receives an
        /// object.
        /// </summary>
        private Magazyn KonwertujMagazyn(Tuple<int, string, string, string, bool, AdresSzczegoly> m)
        {
            return new Magazyn() { Id = m.Item1, Nazwa = m.Item2, Symbol = m.Item3, Opis = m.Item4, Glowny = m.Item5, Adres = KonwertujAdres(m.Item6 ?? new AdresSzczegoly()) };
        }

    }
}
