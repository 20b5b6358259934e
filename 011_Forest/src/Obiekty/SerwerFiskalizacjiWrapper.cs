/*
 * Forwards every ISerwerFiskalizacji call to a remote object whose proxy is created once in the
 * constructor from the server address. Each public method names the interface member, gives the
 * exact parameter types that pick its overload, sets how many retries it allows and passes its
 * arguments; WywolajRpcZPonowieniem does the rest by reflection. Offline fiscalization, starting
 * and ending a job, item, storno and daily report calls get zero retries. Reservation, status,
 * test, header, drawer, queue and cancellation calls get LiczbaProbWywolania. The proxy reference
 * is the only state, so call order is left to the caller and the server.
 */
using System;
using System.Collections.Generic;
using Forest.Fiskalizacja.Wspolne;

namespace Forest.Obiekty
{
    /// <summary>
    /// Client-side proxy for the remote fiscal server: every call is looked up by name and
    /// parameter types through WywolajRpcZPonowieniem. Fiscal commands are tried once; the other
    /// calls are retried.
    /// </summary>
    public class SerwerFiskalizacjiWrapper : ISerwerFiskalizacji
    {
        /// <summary>
        /// Counts retries after the first attempt, not total attempts: a call given this value runs
        /// up to six times, with a one-second pause after each of the first five failures. That is
        /// about five seconds of waiting before the last error is thrown.
        /// </summary>
        private static readonly int LiczbaProbWywolania = 5;

        /// <summary>
        /// Shared parameter-type lists for signatures used by several methods. They must match the
        /// interface signature exactly, because GetMethod looks up the overload by these types and
        /// finds nothing on any mismatch.
        /// </summary>
        private static readonly Type[] args_Empty = new Type[] { };
        private static readonly Type[] args_String = new Type[] { typeof(string) };
        private static readonly Type[] args_StringString = new Type[] { typeof(string), typeof(string) };
        private static readonly Type[] args_Int = new Type[] { typeof(int) };
        private static readonly Type[] args_IntInt = new Type[] { typeof(int), typeof(int) };
        private static readonly Type[] args_PozycjaInt = new Type[] { typeof(IElementDokumentFiskalny), typeof(int) };

        private readonly ISerwerFiskalizacji serwer;

        public SerwerFiskalizacjiWrapper(string adresSerwera)
        {
            // Activator.GetObject builds a remoting proxy for the address without contacting the
            // server, so an unreachable server shows up only when the first call fails.
            serwer = (ISerwerFiskalizacji)Activator.GetObject(typeof(ISerwerFiskalizacji), adresSerwera);
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska)
        {
            // The four FiskalizujOffline overloads differ only in the type array, which selects
            // the matching remote overload. A type array that matches no interface overload makes
            // the helper return 0 without calling anything.
            return WywolajRpcZPonowieniem<int>(serwer, "FiskalizujOffline", 0,
                new Type[] { typeof(IEnumerable<PozycjaOfflineDokumentuFiskalnego>), typeof(string), typeof(string) },
                listaPozycji, nazwaUrzadzenia, nazwaStanowiska);
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "FiskalizujOffline", 0,
                new Type[] { typeof(IEnumerable<PozycjaOfflineDokumentuFiskalnego>), typeof(string), typeof(string), typeof(int) },
                listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu);
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "FiskalizujOffline", 0,
                new Type[] { typeof(IEnumerable<PozycjaOfflineDokumentuFiskalnego>), typeof(string), typeof(string), typeof(int), typeof(decimal) },
                listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, wplaconaKwota);
        }

        public int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota, DokumentFiskalny dokument)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "FiskalizujOffline", 0,
                new Type[] { typeof(IEnumerable<PozycjaOfflineDokumentuFiskalnego>), typeof(string), typeof(string), typeof(int), typeof(decimal), typeof(DokumentFiskalny) },
                listaPozycji, nazwaUrzadzenia, nazwaStanowiska, idParagonu, wplaconaKwota, dokument);
        }

        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "RozpocznijFiskalizacje", 0, args_IntInt, tokenRezerwacji, idParagonu);
        }

        public int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu, DokumentFiskalny dodatkoweLinie)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "RozpocznijFiskalizacje", 0,
                new Type[] { typeof(int), typeof(int), typeof(DokumentFiskalny) },
                tokenRezerwacji, idParagonu, dodatkoweLinie);
        }

        public void FiskalizujPozycje(IElementDokumentFiskalny pozycja, int idZadania)
        {
            // The as-casts only filter: the item is sent when it is a TowarDokumentFiskalny or an
            // OpakowanieDokumentFiskalny. For any other implementation, or for null, no remote
            // call is made and nothing is reported back.
            TowarDokumentFiskalny towarDokumentFiskalny = pozycja as TowarDokumentFiskalny;
            OpakowanieDokumentFiskalny opakowanieDokumentFiskalny = pozycja as OpakowanieDokumentFiskalny;

            if (towarDokumentFiskalny != null)
                WywolajRpcZPonowieniem<object>(serwer, "FiskalizujPozycje", 0, args_PozycjaInt, towarDokumentFiskalny, idZadania);
            else if (opakowanieDokumentFiskalny != null)
                WywolajRpcZPonowieniem<object>(serwer, "FiskalizujPozycje", 0, args_PozycjaInt, opakowanieDokumentFiskalny, idZadania);
        }

        public void StornoPozycji(IElementDokumentFiskalny pozycjaDokumentuFiskalnego, int idZadaniaOnline)
        {
            // Unlike FiskalizujPozycje, any element, including null, is forwarded as is.
            WywolajRpcZPonowieniem<object>(serwer, "StornoPozycji", 0, args_PozycjaInt, pozycjaDokumentuFiskalnego, idZadaniaOnline);
        }

        public void AnulujFiskalizacje(int idZadania)
        {
            // Cancelling a job is the only job step given retries.
            WywolajRpcZPonowieniem<object>(serwer, "AnulujFiskalizacje", LiczbaProbWywolania, args_Int, idZadania);
        }

        public void ZakonczFiskalizacje(int idZadania)
        {
            // Each ZakonczFiskalizacje overload resolves to the remote overload with the same
            // parameter list, chosen by its type array.
            WywolajRpcZPonowieniem<object>(serwer, "ZakonczFiskalizacje", 0, args_Int, idZadania);
        }

        public void ZakonczFiskalizacje(int idZadania, int idParagonu)
        {
            WywolajRpcZPonowieniem<object>(serwer, "ZakonczFiskalizacje", 0, args_IntInt, idZadania, idParagonu);
        }

        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota)
        {
            WywolajRpcZPonowieniem<object>(serwer, "ZakonczFiskalizacje", 0,
                new Type[] { typeof(int), typeof(int), typeof(decimal) },
                idZadania, idParagonu, wplaconaKwota);
        }

        public void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota, NumerIdentNabywcyFiskalizacja nrIdNabywcy)
        {
            WywolajRpcZPonowieniem<object>(serwer, "ZakonczFiskalizacje", 0,
                new Type[] { typeof(int), typeof(int), typeof(decimal), typeof(NumerIdentNabywcyFiskalizacja) },
                idZadania, idParagonu, wplaconaKwota, nrIdNabywcy);
        }

        public int ZarezerwujUrzadzenie(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "ZarezerwujUrzadzenie", LiczbaProbWywolania, args_StringString, nazwaUrzadzenia, nazwaStanowiska);
        }

        public void ZwolnijUrzadzenie(int tokenRezerwacji)
        {
            WywolajRpcZPonowieniem<object>(serwer, "ZwolnijUrzadzenie", LiczbaProbWywolania, args_Int, tokenRezerwacji);
        }

        public int PrzejmijRezerwacje(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "PrzejmijRezerwacje", LiczbaProbWywolania, args_StringString, nazwaUrzadzenia, nazwaStanowiska);
        }

        public int WykonajRaportDobowy(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            return WywolajRpcZPonowieniem<int>(serwer, "WykonajRaportDobowy", 0, args_StringString, nazwaUrzadzenia, nazwaStanowiska);
        }

        public IList<ZadanieFiskalizacjiInfo> PobierzInformacjeOZadaniachFiskalizacji()
        {
            // A null list from the server fails the is-test in the helper and reaches the caller
            // as null.
            return WywolajRpcZPonowieniem<IList<ZadanieFiskalizacjiInfo>>(serwer, "PobierzInformacjeOZadaniachFiskalizacji", LiczbaProbWywolania, args_Empty);
        }

        public StanFiskalizacjiClass SprawdzStanZadania(int idZadania)
        {
            return WywolajRpcZPonowieniem<StanFiskalizacjiClass>(serwer, "SprawdzStanZadania", LiczbaProbWywolania, args_Int, idZadania);
        }

        public void ProgramujNaglowek(string nazwaUrzadzenia, IEnumerable<string> linieNaglowka, string nazwaStanowiska)
        {
            WywolajRpcZPonowieniem<object>(serwer, "ProgramujNaglowek", LiczbaProbWywolania,
                new Type[] { typeof(string), typeof(IEnumerable<string>), typeof(string) },
                nazwaUrzadzenia, linieNaglowka, nazwaStanowiska);
        }

        public void OtworzSzuflade(string nazwaUrzadzenia)
        {
            WywolajRpcZPonowieniem<object>(serwer, "OtworzSzuflade", LiczbaProbWywolania, args_String, nazwaUrzadzenia);
        }

        public bool PrzywrocPoBledzie(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            // If the call yields no bool, for instance when the method cannot be resolved, the
            // result is false.
            return WywolajRpcZPonowieniem<bool>(serwer, "PrzywrocPoBledzie", LiczbaProbWywolania, args_StringString, nazwaUrzadzenia, nazwaStanowiska);
        }

        public WynikPrzywracaniaPoBledzie PrzywrocPoBledzieEnum(string nazwaUrzadzenia, string nazwaStanowiska)
        {
            return WywolajRpcZPonowieniem<WynikPrzywracaniaPoBledzie>(serwer, "PrzywrocPoBledzieEnum", LiczbaProbWywolania, args_StringString, nazwaUrzadzenia, nazwaStanowiska);
        }

        public bool TestujSerwer()
        {
            return WywolajRpcZPonowieniem<bool>(serwer, "TestujSerwer", LiczbaProbWywolania, args_Empty);
        }

        public bool TestujUrzadzenie(string nazwaUrzadzenia)
        {
            return WywolajRpcZPonowieniem<bool>(serwer, "TestujUrzadzenie", LiczbaProbWywolania, args_String, nazwaUrzadzenia);
        }

        public void WyczyscKolejkeUrzadzenia(string nazwaUrzadzenia)
        {
            WywolajRpcZPonowieniem<object>(serwer, "WyczyscKolejkeUrzadzenia", LiczbaProbWywolania, args_String, nazwaUrzadzenia);
        }

        public void WznowPetleUrzadzen()
        {
            WywolajRpcZPonowieniem<object>(serwer, "WznowPetleUrzadzen", LiczbaProbWywolania, args_Empty);
        }

        public string ZwrocNazweProtokolu(string nazwaUrzadzenia)
        {
            return WywolajRpcZPonowieniem<string>(serwer, "ZwrocNazweProtokolu", LiczbaProbWywolania, args_String, nazwaUrzadzenia);
        }

        public bool TokenRezerwacjiUzywany(int tokenRezerwacji)
        {
            return WywolajRpcZPonowieniem<bool>(serwer, "TokenRezerwacjiUzywany", LiczbaProbWywolania, args_Int, tokenRezerwacji);
        }

        public bool ZadanieUzywane(int idZadania)
        {
            return WywolajRpcZPonowieniem<bool>(serwer, "ZadanieUzywane", LiczbaProbWywolania, args_Int, idZadania);
        }

        /// <summary>
        /// Looks up nazwaFunkcji on ISerwerFiskalizacji, not on the proxy's runtime type, so only
        /// interface members can be called. liczbaProb counts retries, so 0 means one attempt. The
        /// result is default(T) when no method matches, when the method returns void, or when the
        /// returned value is not a T.
        /// </summary>
        private T WywolajRpcZPonowieniem<T>(ISerwerFiskalizacji zdalnySerwer, string nazwaFunkcji, int liczbaProb, Type[] typyParametrow, params object[] parametry)
        {
            var liczbaProb_ = 0;
            object wynik = null;


            // GetMethod with a type array needs an exact signature match. A null result skips the
            // loop, so no call is made and no exception is raised.
            var metoda = typeof(ISerwerFiskalizacji).GetMethod(nazwaFunkcji, typyParametrow);
            if (metoda != null)
            {
                var dorobione = false;
                while (!dorobione)
                {
                    try
                    {
                        // Invoke returns null for a void method, so wynik stays null and the
                        // caller gets default(T); the void wrappers pass object as T and ignore
                        // it.
                        if (metoda.ReturnType == typeof(void))
                        {
                            metoda.Invoke(zdalnySerwer, parametry);
                        }
                        else
                        {
                            wynik = metoda.Invoke(zdalnySerwer, parametry);
                        }
                        dorobione = true;
                    }
                    catch (Exception ex)
                    {
                        // The counter rises on each failure before the test. With liczbaProb 0,
                        // the first failure gives 1 > 0 and throws. With 5, failures 1 to 5 sleep
                        // and retry, and the sixth throws.
                        if (++liczbaProb_ <= liczbaProb)
                        {
                            // Retrying repeats the whole remote call, so fiscal commands, which
                            // must not run twice, pass no retries.
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            // MethodBase.Invoke wraps an exception raised by the called method in
                            // a TargetInvocationException. Rethrowing its InnerException gives
                            // callers the exception the remote method raised.
                            if (ex.InnerException != null)
                            {
                                throw ex.InnerException;
                            }

                            // Exceptions Invoke raises itself, such as a parameter-count mismatch,
                            // have no inner exception and are rethrown as they are.
                            throw ex;
                        }
                    }
                }
            }

            // Value-type results arrive boxed and are unboxed here. A boxed 42 with T int gives
            // 42, while null gives 0 for int, false for bool and null for reference types.
            return ((wynik is T) ? ((T)wynik) : default(T));
        }
    }
}
