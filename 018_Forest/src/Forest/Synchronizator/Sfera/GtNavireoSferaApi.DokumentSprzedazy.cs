/*
 * Pushes one sales document from the application's Dokument model into the trading system's
 * document objects, either creating a new external document or reopening the one already linked by
 * IdZewn. A switch on the document type (FS, PA, ZW, FD) decides how the external document is
 * created or loaded and which header fields it gets; the steps after the switch add positions,
 * dates, category, status, register, remarks and payments, then save. When that save fails with a
 * COM error, the missing stock is worked out and covered either by lines on a shared PW document
 * kept in m_PW or by setting the document back to unconfirmed, and the save is repeated. On
 * success the external number and identifier are written back into the Dokument, and the finally
 * block closes the external document and, when invalidation is requested, reloads and invalidates
 * it.
 */
#region using...
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizator.Interfejsy;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using log4net;
using System.Linq;
#endregion
namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi: ISferaAPI
    {
        /// <summary>
        /// definicja is only passed on when a PW document has to be opened or closed. magazyn is
        /// only used to read stock levels after a failed save. kasa, when non-null, becomes the
        /// register of every type except FD. info stays empty unless invalidation, a version error
        /// or the shortage handling fills it. The result of the method is the external document
        /// plus the IdZewn (and for receipts the numbers) written back into dokument.
        /// </summary>
        public void WystawDokumentSprzedazy( SyncDefinicja definicja, Dokument dokument, string miejsceWystawienia, int magazyn, int? kasa, out string info)
        {
            // The positions are sorted in place before anything else, so every later loop over
            // dokument.Pozycje sees them in the comparer's order. This includes the grouping of
            // returns and the adding of external positions.
            dokument.Pozycje.Sort(new SystemZewnetrznyDbHandlerBase.PozycjeComparer());
            info = string.Empty;
            // Stays null until a branch creates or loads the external document. The finally block
            // tests it, so a throw before that point (for example an unsupported type) closes
            // nothing.
            ZenleZa.SuDokument suDokument = null;
            // Only read in the finally block, where it gates the call to Zamknij.
            bool odblokuj = true;
            // Captured once and compared with the external Wystawil in each branch, so that field
            // is written only when it differs.
            string wystawil = dokument.Wystawil.ImieNazwisko;
            try
            {
                // Set to true only on the linked-return path, where the positions come from the
                // source document through NaPodstawie. It then skips the generic position loop and
                // the price level below.
                bool prawieDodany = false;
                switch ( dokument.Typ )
                {
                    // Sales invoice, simplified or regular: the existing external invoice is
                    // reused when possible, otherwise a new one is created and its header filled.
                    case Dokument.TypDokumentuEnum.FS:
                        using ( Czasomierz.RozpocznijPomiar( "DodajFS" ) )
                        {
                            // An existing external document is reused only when all three
                            // conditions hold: a non-empty full number, a positive external id,
                            // and the trading system confirming that the id exists. If any one is
                            // missing, a new document is created instead.
                            if ( !string.IsNullOrEmpty( dokument.NumerPelny ) && dokument.IdZewn > 0 && ( suDokumenty.Istnieje( dokument.IdZewn ) == true ) )
                            {
                                suDokument = suDokumenty.WczytajDokument( dokument.IdZewn );
                                // On this path the existing invoice is either invalidated or only
                                // has its fiscal flags refreshed; its positions and payments are
                                // not touched.
                                if ( dokument.StatusUniewaznienia == StatusUniewaznienia.Uniewaznij )
                                {
                                    UniewaznijDokument( suDokument, dokument, out info );
                                }
                                else
                                {
                                    using ( Czasomierz.RozpocznijPomiar( "StatusFiskalny" ) )
                                    {
                                        // The fiscal state maps to 1 for fiscal and 0 for any
                                        // other state; every branch uses the same mapping.
                                        suDokument.StatusFiskalny = dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny ? 1 : 0;
                                        // Operator precedence makes this (non-retail and fiscal)
                                        // or the current value. The flag can therefore be switched
                                        // on here but never cleared: a fiscal sale to a retail
                                        // customer leaves an earlier true in place.
                                        suDokument.DokumentFiskalnyDlaPodatnikaVat = !dokument.Kontrahent.Detaliczny && dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny || suDokument.DokumentFiskalnyDlaPodatnikaVat;
                                    }
                                    suDokument.Zapisz();
                                }
                                // Leaves before the shared steps. The finally block still runs,
                                // closes the document and checks the invalidation status again.
                                return;
                            }
                            // From here the FS path works on a new external invoice;
                            // FakturaUproszczona carries the simplified-invoice flag from the
                            // Dokument.
                            suDokument = suDokumenty.DodajFS();
                            suDokument.FakturaUproszczona = dokument.CzyUproszczona;
                        }
                        // The same setting drives the later block that calls Przelicz explicitly
                        // when automatic recalculation is off.
                        using ( Czasomierz.RozpocznijPomiar( "Autoprzeliczanie(" + UstawieniaDodatkowe.Instancja.AutoPrzeliczanie + ")" ) )
                        {
                            suDokument.AutoPrzeliczanie = UstawieniaDodatkowe.Instancja.AutoPrzeliczanie;
                        }
                        // The contractor must already have an external id; without it the method
                        // throws. The message switches to the duplicate-NIP text when
                        // SprawdzCzyIstniejeNIP finds a contractor with the same NIP. The new
                        // document already exists at this point, so the finally block still closes
                        // it.
                        int? kontrahentId = dokument.Kontrahent.IdZewn;
                        if ( kontrahentId == null )
                        {
                            string komunikatKontrahenta = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                            if( SprawdzCzyIstniejeNIP(dokument.Kontrahent.NIP) )
                            {
                                komunikatKontrahenta = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
                            }
                            throw new Exception( komunikatKontrahenta );
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Waluta" ) )
                        {
                            suDokument.WalutaSymbol = dokument.Waluta.Symbol;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Kontrahent" ) )
                        {
                            suDokument.KontrahentId = dokument.Kontrahent.IdZewn;
                        }
                        // The two characters at index 2 and 3 of the trading system's version text
                        // are parsed as an integer and compared with 48. A text shorter than four
                        // characters, or non-digits in those places, makes Substring or int.Parse
                        // throw. When the test passes, a fiscal sale to a non-retail contractor
                        // marks the invoice as a fiscal document for a VAT payer.
                        if ( int.Parse( sgt.WersjaTekst.Substring( 2, 2 ) ) >= 48 &&
                            dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny &&
                            !dokument.Kontrahent.Detaliczny )
                        {
                            suDokument.DokumentFiskalnyDlaPodatnikaVat = true;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Odebrał" ) )
                        {
                            // Truncated to the first 40 characters: a 45-character name is stored
                            // as its first 40, a shorter one is left unchanged.
                            suDokument.Odebral =
                                dokument.Kontrahent.PracownikPodstawowy.Length > 40
                                    ? dokument.Kontrahent.PracownikPodstawowy.Substring( 0, 40 )
                                    : dokument.Kontrahent.PracownikPodstawowy;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "LiczonyOdCen" ) )
                        {
                            // Assigned only when the external value differs; the same
                            // compare-then-set pattern is used for Wystawil, discounts and prices
                            // below.
                            if ( !suDokument.LiczonyOdCenNetto.Equals( dokument.CennikNettoBrutto ) )
                            {
                                suDokument.LiczonyOdCenNetto = dokument.CennikNettoBrutto;
                            }
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Wystawil" ) )
                        {
                            // The null test comes first, so Equals is never called on a missing
                            // value.
                            if ( suDokument.Wystawil == null || !suDokument.Wystawil.Equals( wystawil ) )
                            {
                                suDokument.Wystawil = wystawil;
                            }
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Rozszerzenie" ) )
                        {
                            suDokument.NumerRozszerzenie = dokument.NumerRozszerzenie;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Numer" ) )
                        {
                            suDokument.Numer = dokument.Numer;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "StatusFiskalny" ) )
                        {
                            // FS and PA get StatusFiskalny again after the switch with the same
                            // mapping.
                            suDokument.StatusFiskalny = dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny ? 1 : 0;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "DataZakonczeniaDostawy" ) )
                        {
                            // The delivery completion date is the Dokument's opening date, as is
                            // the issue date set after the switch.
                            suDokument.DataZakonczeniaDostawy = dokument.DataOtwarcia;
                        }
                        break;
                    // Receipt: an existing one is reloaded; otherwise the contractor decides
                    // between DodajPA and DodajPAi.
                    case Dokument.TypDokumentuEnum.PA:
                        using ( Czasomierz.RozpocznijPomiar( "DodajPA (PAi i kontrahent, odbiorca)" ) )
                        {
                            if ( !string.IsNullOrEmpty( dokument.NumerPelny ) && dokument.IdZewn > 0 && ( suDokumenty.Istnieje( dokument.IdZewn ) == true ) )
                            {
                                suDokument = suDokumenty.WczytajDokument( dokument.IdZewn );
                                // Only the invalidation case returns here. A reloaded receipt that
                                // is not being invalidated continues through the same header,
                                // position and payment steps as a new one.
                                if ( dokument.StatusUniewaznienia == StatusUniewaznienia.Uniewaznij )
                                {
                                    UniewaznijDokument( suDokument, dokument, out info );
                                    return;
                                }
                            }
                            else if ( dokument.Kontrahent.Id == 1 )
                            {//podstawowy kontrahent
                                // Contractor Id 1 is the basic contractor, as the comment beside
                                // it says, so the receipt is created without a contractor or
                                // receiver.
                                suDokument = suDokumenty.DodajPA();
                            }
                            else
                            {
                                // Any other contractor gets DodajPAi with the contractor's
                                // external id and the receiver truncated to 40 characters, as on
                                // FS.
                                suDokument = suDokumenty.DodajPAi();
                                suDokument.KontrahentId = dokument.Kontrahent.IdZewn;
                                suDokument.Odebral =
                                    dokument.Kontrahent.PracownikPodstawowy.Length > 40
                                        ? dokument.Kontrahent.PracownikPodstawowy.Substring( 0, 40 )
                                        : dokument.Kontrahent.PracownikPodstawowy;
                            }
                        }
                        // From here a reloaded receipt and a new one get the same header fields.
                        using (Czasomierz.RozpocznijPomiar( "Waluta" ))
                        {
                            suDokument.WalutaSymbol = dokument.Waluta.Symbol;
                        }
                        using(Czasomierz.RozpocznijPomiar("LiczonyOdCen"))
                        {
                            if ( !suDokument.LiczonyOdCenNetto.Equals( dokument.CennikNettoBrutto ) )
                            {
                                suDokument.LiczonyOdCenNetto = dokument.CennikNettoBrutto;
                            }
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Wystawil" ) )
                        {
                            if ( suDokument.Wystawil == null || !suDokument.Wystawil.Equals( wystawil ) )
                            {
                                suDokument.Wystawil = wystawil;
                            }
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Rozszerzenie" ) )
                        {
                            suDokument.NumerRozszerzenie = dokument.NumerRozszerzenie;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "StatusFiskalny" ) )
                        {
                            suDokument.StatusFiskalny = dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny ? 1 : 0;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "DataSprzedazy" ) )
                        {
                            // For receipts the sale date, not the delivery completion date, is
                            // taken from DataOtwarcia.
                            suDokument.DataSprzedazy = dokument.DataOtwarcia;
                        }

                        try
                        {
                            // A MissingMemberException from saving the buyer id is turned into an
                            // ordinary Exception whose text names the minimum trading system
                            // version: "1.17" for the SMB licence edition, "1.33" otherwise. The
                            // same text is logged, put into info and thrown, so the caller
                            // receives it both ways.
                            Sfera_ZapiszIdNabywcy( dokument, suDokument );
                        }
                        catch ( MissingMemberException )
                        {
                            string wiadomoscBledu = "Brak możliwości zapisu identyfikatora nabywcy - wymagana wersja {0} systemu handlowego";
                            string praregSprinta = ( Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.SMB ? "1.17" : "1.33" );
                            log.Error( string.Format( wiadomoscBledu, praregSprinta ) );
                            info = string.Format( wiadomoscBledu, praregSprinta );
                            throw new Exception( string.Format( wiadomoscBledu, praregSprinta ) );
                        }
                        break;
                    // Return: an existing one is only invalidated when requested and otherwise
                    // left alone. A new one is built from its linked source document or, without
                    // one, as a standalone return.
                    case Dokument.TypDokumentuEnum.ZW:
                        using ( Czasomierz.RozpocznijPomiar( "DodajZW" ) )
                        {
                            if ( !string.IsNullOrEmpty( dokument.NumerPelny ) && dokument.IdZewn > 0 && ( suDokumenty.Istnieje( dokument.IdZewn ) == true ) )
                            {
                                suDokument = suDokumenty.WczytajDokument( dokument.IdZewn );
                                if ( dokument.StatusUniewaznienia == StatusUniewaznienia.Uniewaznij )
                                {
                                    UniewaznijDokument( suDokument, dokument, out info );
                                }
                                // Unlike PA, this return happens whether or not the document was
                                // invalidated, so a return that was already exported is never
                                // updated here.
                                return;
                            }
                            // With a linked document, the return is built from the source's
                            // positions via NaPodstawie instead of adding positions one by one.
                            if ( dokument.Powiazany != null )
                            {
                                // Positions correcting the same source position (same KorygujeId)
                                // are merged: the first Pozycja for a KorygujeId absorbs the
                                // quantities of the later ones. The flag starts true and drops to
                                // false at the first duplicate, so false means the list must be
                                // rebuilt.
                                Dictionary<int, Pozycja> zgrupowanyZwrot = new Dictionary<int, Pozycja>();
                                bool czyWymagaPrzeliczenia = true;
                                foreach ( Pozycja pozycja in dokument.Pozycje )
                                {
                                    if ( zgrupowanyZwrot.ContainsKey( pozycja.KorygujeId ) )
                                    {
                                        // This adds into the first Pozycja object itself, so the
                                        // merged quantity lives in that instance.
                                        zgrupowanyZwrot[pozycja.KorygujeId].Ilosc += pozycja.Ilosc;
                                        czyWymagaPrzeliczenia = false;
                                    }
                                    else
                                    {
                                        zgrupowanyZwrot.Add( pozycja.KorygujeId, pozycja );
                                    }
                                }
                                // Example: KorygujeId 7 with quantities 2 and 3, and KorygujeId 9
                                // with 1, become two positions: 7 with 5 and 9 with 1. Without
                                // duplicates the list is left as sorted.
                                if ( czyWymagaPrzeliczenia == false )
                                {
                                    dokument.Pozycje.Clear();
                                    foreach ( var p in zgrupowanyZwrot.Values )
                                    {
                                        dokument.Pozycje.Add( p );
                                    }
                                }
                                // The source must already exist in the trading system (positive
                                // IdZewn); otherwise the return is refused with a message naming
                                // the return's full number. No external document has been created
                                // yet, so nothing is closed.
                                if ( dokument.Powiazany.IdZewn <= 0 )
                                {
                                    throw new Exception( "Przed wysłaniem zwrotu " + dokument.NumerPelny + " należy wysłac dokument, z którym jest on powiązany." );
                                }
                                suDokument = suDokumenty.DodajZW();
                                using ( Czasomierz.RozpocznijPomiar( "Autoprzeliczanie(" + UstawieniaDodatkowe.Instancja.AutoPrzeliczanie + ")" ) )
                                {
                                    suDokument.AutoPrzeliczanie = UstawieniaDodatkowe.Instancja.AutoPrzeliczanie;
                                }
                                // NaPodstawie fills the new return from the source document; the
                                // following loops trim and adjust the positions it produced.
                                suDokument.NaPodstawie(dokument.Powiazany.IdZewn);
                                
                                // For a grouped source, local positions are matched to external
                                // ones by product, discount percentage and net price after
                                // discount. Their quantities are then summed per external position
                                // Id.
                                if ( dokument.Powiazany.Grupowy == true )
                                {
                                    Dictionary<int, decimal> iloscDoZwrotuPoIdPozycjiDokumentu = new Dictionary<int, decimal>();
                                    foreach ( Pozycja posOd in dokument.Pozycje )
                                    {
                                        // External collections are indexed from 1 to Liczba. Only
                                        // the first matching external position receives a local
                                        // quantity, because break leaves the inner loop after the
                                        // match.
                                        for ( int i = 1; i <= suDokument.Pozycje.Liczba; i++ )
                                        {
                                            ZenleZa.SuPozycja posDo = suDokument.Pozycje[i] as ZenleZa.SuPozycja;
                                            // The finally block releases each COM wrapper,
                                            // including the matching one when break leaves the
                                            // loop.
                                            try
                                            {
                                                // Example: two local positions of the same product
                                                // with a 10% discount and net price 90, with
                                                // quantities 1 and 2, both match external position
                                                // Id 15 and give {15: 3}. A local position with no
                                                // match is simply not counted here.
                                                if ( ( int ) posDo.TowarId == posOd.Towar.Id
                                                    && ( decimal ) posDo.RabatProcent == posOd.RabatBazodanowyProcent
                                                    && ( decimal ) posDo.CenaNettoPoRabacie == posOd.CenaNetto )
                                                {
                                                    if ( iloscDoZwrotuPoIdPozycjiDokumentu.ContainsKey( ( int ) posDo.Id ) == false )
                                                    {
                                                        iloscDoZwrotuPoIdPozycjiDokumentu.Add( ( int ) posDo.Id, posOd.Ilosc );
                                                    }
                                                    else
                                                    {
                                                        iloscDoZwrotuPoIdPozycjiDokumentu[( int ) posDo.Id] = iloscDoZwrotuPoIdPozycjiDokumentu[( int ) posDo.Id] + posOd.Ilosc;
                                                    }
                                                    break;
                                                }
                                            }
                                            finally
                                            {
                                                Marshal.ReleaseComObject( posDo );
                                            }
                                        }
                                    }


                                    // External positions with no matched quantity are deleted. The
                                    // index advances only when a position is kept, because
                                    // deleting one shifts the following positions down, and Liczba
                                    // is read again on every pass.
                                    for ( int i = 1; i <= suDokument.Pozycje.Liczba; )
                                    {
                                        ZenleZa.SuPozycja pos = suDokument.Pozycje[i] as ZenleZa.SuPozycja;
                                        bool czyPozycjaZostalaUsunieta = false;
                                        try
                                        {
                                            if ( iloscDoZwrotuPoIdPozycjiDokumentu.ContainsKey( ( int ) pos.Id ) == false )
                                            {
                                                pos.Usun();
                                                czyPozycjaZostalaUsunieta = true;
                                                continue;
                                            }
                                            i++;
                                        }
                                        finally
                                        {
                                            // Deleted positions are not released here; only the
                                            // kept ones go through ReleaseComObject.
                                            if ( czyPozycjaZostalaUsunieta == false )
                                            {
                                                Marshal.ReleaseComObject( pos );
                                                czyPozycjaZostalaUsunieta = false;
                                            }
                                        }
                                    }

                                    // After pruning, each remaining position is given exactly the
                                    // summed local quantity. A position without an entry stops the
                                    // export with a message naming the product, price, discount
                                    // and return number.
                                    for ( int i = 1; i <= suDokument.Pozycje.Liczba; i++ )
                                    {
                                        ZenleZa.SuPozycja pos = suDokument.Pozycje[i] as ZenleZa.SuPozycja;
                                        try
                                        {
                                            if ( iloscDoZwrotuPoIdPozycjiDokumentu.ContainsKey( ( int ) pos.Id ) )
                                            {
                                                pos.IloscJm = iloscDoZwrotuPoIdPozycjiDokumentu[( int ) pos.Id];
                                            }
                                            else
                                            {
                                                throw new Exception(string.Format(
                                                              "Brak pozycji {0}, cena {1}, rabat {2}% na dokumencie grupowym z którym związany jest zwrot {3}."
                                                            , pos.TowarNazwa, pos.CenaNettoPoRabacie, pos.RabatProcent, dokument.NumerPelny));
                                            }
                                        }
                                        finally
                                        {
                                            Marshal.ReleaseComObject( pos );
                                        }
                                    }



                                }
                                else
                                {//detaliczny
                                    // For a non-grouped source, each external position starts with
                                    // a remaining capacity of 0. bazaPozycji records, by the
                                    // wrapper's hash code, which external positions have already
                                    // been claimed.
                                    Dictionary<ZenleZa.SuPozycja, decimal> iloscPozostalaDlaPozycjiDokumentu = suDokument.Pozycje.OfType<ZenleZa.SuPozycja>()
                                        .ToDictionary( sp => sp, sp => 0m );
                                    Dictionary<int, ZenleZa.SuPozycja> bazaPozycji = new Dictionary<int, ZenleZa.SuPozycja>();
                                    

                                    foreach ( Pozycja pozycjaFst in dokument.Pozycje )
                                    {
                                        decimal iloscDlaDokumentu = pozycjaFst.Ilosc;
                                        // Candidates are the external positions of the same
                                        // product, taken in the key order of the dictionary. The
                                        // loop stops once the local quantity is used up.
                                        ZenleZa.SuPozycja[] kandydaci = iloscPozostalaDlaPozycjiDokumentu.Keys.Where( sp => sp.TowarId == pozycjaFst.Towar.Id ).ToArray();
                                        for ( int i = 0; i < kandydaci.Length && iloscDlaDokumentu > 0 ; i++ )
                                        {
                                            ZenleZa.SuPozycja kandydat = kandydaci[i];
                                            // A candidate met for the first time has its quantity
                                            // cut to what this local position needs, and the rest
                                            // of its original quantity is kept as remaining
                                            // capacity. A candidate met again can only grow by
                                            // that remaining capacity.
                                            if ( bazaPozycji.ContainsKey( kandydat.GetHashCode() ) )
                                            {
                                                if ( iloscPozostalaDlaPozycjiDokumentu[kandydat] > 0 )
                                                {
                                                    // Example: an external position holds 5 units. Local
                                                    // A needs 2, so the position becomes 2 with 3
                                                    // remaining. Local B of the same product needs 4 and
                                                    // takes min(4, 3) = 3, so the position ends at 5,
                                                    // and 1 unit of B is dropped without an error.
                                                    decimal iloscWszedlaDoPozycjiDokumentu = Math.Min( iloscDlaDokumentu
                                                                                                     , iloscPozostalaDlaPozycjiDokumentu[kandydat] );
                                                    kandydat.IloscJm += iloscWszedlaDoPozycjiDokumentu;
                                                    iloscPozostalaDlaPozycjiDokumentu[kandydat] -= iloscWszedlaDoPozycjiDokumentu;
                                                    iloscDlaDokumentu -= iloscWszedlaDoPozycjiDokumentu;
                                                }
                                            }
                                            else
                                            {
                                                decimal iloscDoWykorzystania = kandydat.IloscJm;
                                                bazaPozycji.Add( kandydat.GetHashCode(), kandydat );
                                                kandydat.IloscJm = Math.Min( iloscDlaDokumentu, ( decimal ) kandydat.IloscJm );
                                                iloscDlaDokumentu = iloscDlaDokumentu - kandydat.IloscJm;
                                                iloscPozostalaDlaPozycjiDokumentu[kandydat] = iloscDoWykorzystania - kandydat.IloscJm;
                                            }
                                        }
                                    }
                                    // External positions never claimed are deleted, and every
                                    // wrapper in the dictionary is released, whether claimed or
                                    // not.
                                    foreach ( var iloscPozostala in iloscPozostalaDlaPozycjiDokumentu.Keys )
                                    {
                                        if ( !bazaPozycji.ContainsKey( iloscPozostala.GetHashCode() ) )
                                        {
                                            iloscPozostala.Usun();
                                        }
                                        Marshal.ReleaseComObject( iloscPozostala );
                                    }
                                }
                                // Recalculates after the quantity changes; prawieDodany then keeps
                                // the generic position loop from adding the positions a second
                                // time.
                                suDokument.Przelicz();

                                prawieDodany = true;
                            }
                            else
                            {
                                // Without a linked document a standalone return is created. Its
                                // referenced document number is taken from the remarks, truncated
                                // to 30 characters (a 35-character text keeps its first 30).
                                suDokument = suDokumenty.DodajZWn();
                                
                                suDokument.DoDokumentuNumerPelny =
                                    dokument.Uwagi.Length > 30 ? dokument.Uwagi.Substring( 0, 30 ) : dokument.Uwagi;

                                using ( Czasomierz.RozpocznijPomiar( "Autoprzeliczanie(" + UstawieniaDodatkowe.Instancja.AutoPrzeliczanie + ")" ) )
                                {
                                    suDokument.AutoPrzeliczanie = UstawieniaDodatkowe.Instancja.AutoPrzeliczanie;
                                }

                                using ( Czasomierz.RozpocznijPomiar( "Waluta" ) )
                                {
                                    suDokument.WalutaSymbol = dokument.Waluta.Symbol;
                                }

                                using(Czasomierz.RozpocznijPomiar("LiczonyOdCen"))
                                {
                                    if ( !suDokument.LiczonyOdCenNetto.Equals( dokument.CennikNettoBrutto ) )
                                    {
                                        suDokument.LiczonyOdCenNetto = dokument.CennikNettoBrutto;
                                    }
                                }

                                using ( Czasomierz.RozpocznijPomiar( "RodzajZwrotu" ) )
                                {
                                    // The referenced document date is the linked document's sale
                                    // date when known, otherwise the return's own opening date.
                                    suDokument.DoDokumentuDataWystawienia = ( dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia );
                                }
                            }
                        }
                        // These header fields apply to both kinds of new return.
                        using ( Czasomierz.RozpocznijPomiar( "Wystawil" ) )
                        {
                            if ( suDokument.Wystawil == null || !suDokument.Wystawil.Equals( wystawil ) )
                            {
                                suDokument.Wystawil = wystawil;
                            }
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Rozszerzenie" ) )
                        {
                            suDokument.NumerRozszerzenie = dokument.NumerRozszerzenie;
                        }
                        using ( Czasomierz.RozpocznijPomiar( "Numer" ) )
                        {
                            suDokument.Numer = dokument.Numer;
                        }
                        // Saving the return's record data maps both MissingMemberException and
                        // TypeLoadException to the same version message as for receipts. The
                        // message is logged, returned in info and thrown.
                        try
                        {
                            Sfera_ZapiszDaneEwidencjiZW( dokument, suDokument );
                        }
                        catch ( System.MissingMemberException )
                        {
                            string wiadomoscBledu = "Brak możliwości zapisu danych ewidencyjnych dla zwrotu - wymagana wersja {0} systemu handlowego";
                            string praregSprinta = ( Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.SMB ? "1.17" : "1.33" );
                            log.Error( string.Format( wiadomoscBledu, praregSprinta ) );
                            info = string.Format(wiadomoscBledu, praregSprinta);
                            throw new Exception( string.Format( wiadomoscBledu, praregSprinta ) );
                        }
                        catch ( System.TypeLoadException )
                        {
                            string wiadomoscBledu = "Brak możliwości zapisu danych ewidencyjnych dla zwrotu - wymagana wersja {0} systemu handlowego";
                            string praregSprinta = ( Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.SMB ? "1.17" : "1.33" );
                            log.Error( string.Format( wiadomoscBledu, praregSprinta ) );
                            info = string.Format(wiadomoscBledu, praregSprinta);
                            throw new Exception( string.Format( wiadomoscBledu, praregSprinta ) );
                        }
                        break;
                    // Retail invoice: with a linked document it is reused or created against that
                    // document; without one it is created referencing the text in the remarks.
                    case Dokument.TypDokumentuEnum.FD:
                        using ( Czasomierz.RozpocznijPomiar( "DodajFSd" ) )
                        {
                            if ( dokument.Powiazany != null )
                            {
                                // The linked document must be exported first. This check runs
                                // before the existing-document test, so it also applies to reuse.
                                if ( dokument.Powiazany.IdZewn <= 0 )
                                {
                                    throw new Exception( "Przed wysłaniem faktury detalicznej " + dokument.NumerPelny + " należy wysłac dokument, z którym jest ona powiązana." );
                                }
                                // Unlike FS, PA and ZW, reuse here depends only on Istnieje,
                                // without the full-number and positive-id tests. A reused document
                                // continues into the shared steps below.
                                if ( suDokumenty.Istnieje(dokument.IdZewn) )
                                {
                                    suDokument = suDokumenty.WczytajDokument( dokument.IdZewn );
                                    // Same version test as on FS, but the fiscal state checked is
                                    // the linked document's, not this one's.
                                    if ( int.Parse( sgt.WersjaTekst.Substring( 2, 2 ) ) >= 48 && dokument.Powiazany != null && dokument.Powiazany.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny &&
                                        !dokument.Kontrahent.Detaliczny )
                                    {
                                        suDokument.DokumentFiskalnyDlaPodatnikaVat = true;
                                    }
                                }
                                else
                                {
                                    suDokument = suDokumenty.DodajFSd();
                                    using ( Czasomierz.RozpocznijPomiar( "NumerPelny" ) )
                                    {
                                        // The new retail invoice points to the linked document by
                                        // its full number.
                                        suDokument.DoDokumentuNumerPelny = dokument.Powiazany.NumerPelny;
                                    }
                                    kontrahentId = dokument.Kontrahent.IdZewn;
                                    if ( kontrahentId == null )
                                    {
                                        string komunikatKontrahenta = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                                        if( SprawdzCzyIstniejeNIP( dokument.Kontrahent.NIP ) )
                                        {
                                            komunikatKontrahenta = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
                                        }
                                        throw new Exception( komunikatKontrahenta );
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Kontrahent" ) )
                                    {
                                        suDokument.KontrahentId = dokument.Kontrahent.IdZewn;
                                    }
                                    if ( int.Parse( sgt.WersjaTekst.Substring( 2, 2 ) ) >= 48 && dokument.Powiazany != null && dokument.Powiazany.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny &&
                                        !dokument.Kontrahent.Detaliczny )
                                    {
                                        suDokument.DokumentFiskalnyDlaPodatnikaVat = true;
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Rozszerzenie" ) )
                                    {
                                        suDokument.NumerRozszerzenie = dokument.NumerRozszerzenie;
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Waluta" ) )
                                    {
                                        suDokument.WalutaSymbol = dokument.Waluta.Symbol;
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Numer" ) )
                                    {
                                        suDokument.Numer = dokument.Numer;
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "DataZakonczeniaDostawy" ) )
                                    {
                                        // Both the delivery completion date and the referenced
                                        // document date use the linked sale date when known,
                                        // otherwise the opening date.
                                        suDokument.DataZakonczeniaDostawy = dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia;
                                        suDokument.DoDokumentuDataWystawienia = dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia;
                                    }
                                }
                            }
                            else
                            {
                                suDokument = suDokumenty.DodajFSd();

                                // The referenced number comes from the remarks truncated to 30
                                // characters, as for a standalone return.
                                suDokument.DoDokumentuNumerPelny =
                                    dokument.Uwagi.Length > 30 ? dokument.Uwagi.Substring( 0, 30 ) : dokument.Uwagi;
                                using ( Czasomierz.RozpocznijPomiar( "Rozszerzenie" ) )
                                {
                                    suDokument.NumerRozszerzenie = dokument.NumerRozszerzenie;
                                }
                                using ( Czasomierz.RozpocznijPomiar( "Numer" ) )
                                {
                                    suDokument.Numer = dokument.Numer;
                                }
                                kontrahentId = dokument.Kontrahent.IdZewn;
                                if ( kontrahentId == null )
                                {
                                    string komunikatKontrahenta = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                                    if( SprawdzCzyIstniejeNIP( dokument.Kontrahent.NIP ) )
                                    {
                                        komunikatKontrahenta = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
                                    }
                                    throw new Exception( komunikatKontrahenta );
                                }
                                using ( Czasomierz.RozpocznijPomiar( "Waluta" ) )
                                {
                                    suDokument.WalutaSymbol = dokument.Waluta.Symbol;
                                }
                                using ( Czasomierz.RozpocznijPomiar( "Kontrahent" ) )
                                {
                                    suDokument.KontrahentId = dokument.Kontrahent.IdZewn;
                                }
                                using ( Czasomierz.RozpocznijPomiar( "Numer" ) )
                                {
                                    suDokument.Numer = dokument.Numer;
                                }
                                using ( Czasomierz.RozpocznijPomiar( "DataZakonczeniaDostawy" ) )
                                {
                                    suDokument.DataZakonczeniaDostawy = dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia;
                                    suDokument.DoDokumentuDataWystawienia = dokument.DataSprzedazyPowiazanego ?? dokument.DataOtwarcia;
                                }

                                // Without a linked document, the VAT-payer flag depends only on
                                // the contractor not being retail, with no version or fiscal test.
                                if ( !dokument.Kontrahent.Detaliczny )
                                {
                                    suDokument.DokumentFiskalnyDlaPodatnikaVat = true;
                                }
                            }
                        }
                        break;
                    default:
                        // Any other type is rejected before an external document exists, so the
                        // finally block closes nothing.
                        throw new Exception( "Document type not implemented." );
                }

                // StatusFiskalny is set here for FS and PA only; ZW and FD are never given a
                // fiscal status by this method.
                if ( dokument.Typ != Dokument.TypDokumentuEnum.ZW && dokument.Typ != Dokument.TypDokumentuEnum.FD )
                {
                    using ( Czasomierz.RozpocznijPomiar( "Fiskalny" ) )
                    {
                        suDokument.StatusFiskalny = dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalny ? 1 : 0;
                    }
                }

                // pozycje
                if ( !prawieDodany )
                {
                    // liczbaPozycji is the number of positions this loop expects on the external
                    // document; after each Dodaj the external count is compared with it.
                    int liczbaPozycji = 0;
                    using ( Czasomierz.RozpocznijPomiar( "Pozycje" ) )
                    {
                        for ( int i = 0; i < dokument.Pozycje.Count; i++ )
                        {
                            Pozycja pozycja = dokument.Pozycje[i];
                            using ( Czasomierz.RozpocznijPomiar( "Pozycja", pozycja.Towar.Nazwa ) )
                            {
                                try
                                {
                                    ZenleZa.SuPozycja suPozycja;
                                    using ( Czasomierz.RozpocznijPomiar( "Pozycje.Dodaj" ) )
                                    {
                                        suPozycja = suDokument.Pozycje.Dodaj( pozycja.Towar.Id );
                                    }

                                    liczbaPozycji++;
                                    // When adding one product made the external collection larger
                                    // than expected, the returned position is deleted and the last
                                    // position in the collection is taken instead. This repeats
                                    // until the counts agree. Example: 3 positions are expected
                                    // and the collection holds 4 after Dodaj, so the returned
                                    // position is removed and position 3 of the remaining 3 is
                                    // used.
                                    while ( liczbaPozycji != suDokument.Pozycje.Liczba )
                                    {
                                        using ( Czasomierz.RozpocznijPomiar( "Usuwanie" ) )
                                        {
                                            //mimo odpytania o ilość strategia sprzedaży poleca usunąć pozycję
                                            suPozycja.Usun();
                                            Marshal.ReleaseComObject( suPozycja );
                                            suPozycja = ( ZenleZa.SuPozycja ) suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                        }
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Rabat" ) )
                                    {
                                        // The discount is set and then read back. If the trading
                                        // system did not keep it, the export stops with the
                                        // sales-strategy message, which the catch below rethrows
                                        // unchanged.
                                        if ( !suPozycja.RabatProcent.Equals( pozycja.RabatBazodanowyProcent ) ) //To pole jest wymagane dla strategii sprzedaży
                                        {
                                            suPozycja.RabatProcent = pozycja.RabatBazodanowyProcent;
                                        }
                                        if ( !suPozycja.RabatProcent.Equals( pozycja.RabatBazodanowyProcent ) ) //To pole jest wymagane dla strategii sprzedaży
                                        {
                                            throw new Exception( "Stosowana strategia sprzedaży wymaga udzielenia rabatu. Użytkownik nie ma uprawnienia 'Dokumenty - zmiana rabatu'. Dokument nie został zapisany." );
                                        }
                                    }
                                    // Linked returns skip this loop, so among returns only
                                    // standalone ones receive the storage price from the
                                    // position's cost.
                                    if ( dokument.Typ == Dokument.TypDokumentuEnum.ZW )
                                    {
                                        using ( Czasomierz.RozpocznijPomiar( "Koszt" ) )
                                        {
                                            suPozycja.CenaMagazynowa = pozycja.Koszt;
                                        }
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Cena" ) )
                                    {

                                        // CennikNettoBrutto chooses whether net or gross prices
                                        // are written.
                                        if ( dokument.CennikNettoBrutto )
                                        {
                                            // If the list price differs from the price but there
                                            // is no database discount, both the before- and
                                            // after-discount prices are set to the actual price,
                                            // so no discount appears. Otherwise the list price
                                            // goes before and the actual price after. Example:
                                            // list 100, price 90, discount 0 gives 90 and 90; with
                                            // a discount of 10 it gives 100 and 90.
                                            if ( pozycja.CenaNettoPR != pozycja.CenaNetto && pozycja.RabatBazodanowy == 0 )
                                            {
                                                if ( !suPozycja.CenaNettoPrzedRabatem.Equals( pozycja.CenaNetto ) )
                                                {
                                                    suPozycja.CenaNettoPrzedRabatem = pozycja.CenaNetto;
                                                }
                                                if ( !suPozycja.CenaNettoPoRabacie.Equals( pozycja.CenaNetto ) )
                                                {
                                                    suPozycja.CenaNettoPoRabacie = pozycja.CenaNetto;
                                                }
                                            }
                                            else
                                            {
                                                if ( !suPozycja.CenaNettoPrzedRabatem.Equals( pozycja.CenaNettoPR ) )
                                                {
                                                    suPozycja.CenaNettoPrzedRabatem = pozycja.CenaNettoPR;
                                                }
                                                if ( !suPozycja.CenaNettoPoRabacie.Equals( pozycja.CenaNetto ) )
                                                {
                                                    suPozycja.CenaNettoPoRabacie = pozycja.CenaNetto;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The same rule, applied to gross prices.
                                            if ( pozycja.CenaBruttoPR != pozycja.CenaBrutto && pozycja.RabatBazodanowy == 0 )
                                            {
                                                if ( !suPozycja.CenaBruttoPrzedRabatem.Equals( pozycja.CenaBrutto ) )
                                                {
                                                    suPozycja.CenaBruttoPrzedRabatem = pozycja.CenaBrutto;
                                                }
                                                if ( !suPozycja.CenaBruttoPoRabacie.Equals( pozycja.CenaBrutto ) )
                                                {
                                                    suPozycja.CenaBruttoPoRabacie = pozycja.CenaBrutto;
                                                }
                                            }
                                            else
                                            {
                                                if ( !suPozycja.CenaBruttoPrzedRabatem.Equals( pozycja.CenaBruttoPR ) )
                                                {
                                                    suPozycja.CenaBruttoPrzedRabatem = pozycja.CenaBruttoPR;
                                                }
                                                if ( !suPozycja.CenaBruttoPoRabacie.Equals( pozycja.CenaBrutto ) )
                                                {
                                                    suPozycja.CenaBruttoPoRabacie = pozycja.CenaBrutto;
                                                }
                                            }
                                        }
                                    }
                                    using ( Czasomierz.RozpocznijPomiar( "Ilość i jm" ) )
                                    {
                                        // The unit comes from the product's unit of measure, and
                                        // the quantity is set last, after the discount and prices.
                                        suPozycja.Jm = pozycja.Towar.JednostkaMiary.Jednostka;
                                        suPozycja.IloscJm = pozycja.Ilosc;
                                    }
                                    suPozycja.Opis = pozycja.Opis;
                                    // The wrapper is released only on this successful path.
                                    Marshal.ReleaseComObject( suPozycja );
                                }
                                catch ( System.Runtime.InteropServices.COMException comEx )
                                {
                                    // COM errors are translated by TlumaczCOMException. For one
                                    // error code the translated text is a format string that
                                    // receives the product name.
                                    string komunikat = TlumaczCOMException( comEx );
                                    if ( comEx.ErrorCode == -2147216226 )
                                    {
                                        komunikat = string.Format( komunikat, pozycja.Towar.Nazwa );
                                    }
                                    throw new Exception( komunikat );
                                }
                                catch ( Exception ex )
                                {
                                    // Messages beginning with the sales-strategy text are passed
                                    // on as they are. Every other exception is wrapped with the
                                    // product name and the full exception text, stating that the
                                    // document was not saved.
                                    if ( ex.Message.StartsWith( "Stosowana strategia sprzedaży" ) )
                                    {
                                        throw ex;
                                    }
                                    throw new Exception( "Dokument nie został zapisany.\nNie udało się dodać towaru " + pozycja.Towar.Nazwa + " (" + ex.ToString() + ")" );
                               }
                            }
                        }
                    }
                    using ( Czasomierz.RozpocznijPomiar( "Poziom cen" ) )
                    {
                        try
                        {
                            // Any error while setting the price level is swallowed, and the field
                            // is left as it was.
                            suDokument.PoziomCenyId = dokument.PoziomCenyInt();
                        }
                        catch
                        {
                        }
                    }
                }

                using ( Czasomierz.RozpocznijPomiar( "Daty" ) )
                {
                    // For every type, both the storage date and the issue date come from the
                    // opening date.
                    suDokument.DataMagazynowa = dokument.DataOtwarcia;
                    suDokument.DataWystawienia = dokument.DataOtwarcia;
                }

                try
                {
                    // No category (Brak) becomes null; any error while setting it is ignored.
                    suDokument.KategoriaId = ( dokument.Kategoria == KategoriaDokumentu.Brak ? ( int? ) null : dokument.Kategoria.Id );
                }
                catch
                {
                }

                if ( !suDokument.MiejsceWystawienia.Equals( miejsceWystawienia ) )
                {
                    suDokument.MiejsceWystawienia = miejsceWystawienia;
                }
                // The subtitle is always cleared.
                suDokument.Podtytul = "";

                using ( Czasomierz.RozpocznijPomiar( "Status" ) )
                {
                    // Only documents without a linked document are confirmed (status 1); linked
                    // returns and retail invoices keep the status they already have.
                    if ( !suDokument.StatusDokumentu.Equals( 1 ) && dokument.Powiazany == null )
                    {
                        suDokument.StatusDokumentu = 1; //Zatwierdzony
                    }
                }

                if ( dokument.Typ != Dokument.TypDokumentuEnum.FD )
                {
                    // Every type except FD gets the register, and only when the caller passed one.
                    using ( Czasomierz.RozpocznijPomiar( "Kasa" ) )
                    {
                        if ( kasa != null )
                            suDokument.KasaId = kasa.Value;
                    }
                }

                string uwagi = dokument.Uwagi;
                if ( dokument.Typ == Dokument.TypDokumentuEnum.PA )
                {
                    // Receipts carry the application's own Id in the remarks. Example: remarks
                    // "abc" with Id 12 give "abc; Id: 12"; empty remarks give "Id: 12". Other
                    // types keep their remarks unchanged.
                    uwagi = string.IsNullOrEmpty( uwagi ) ? string.Format( "Id: {0}", dokument.Id ) : string.Format( "{0}; Id: {1}", uwagi, dokument.Id );
                }
                suDokument.Uwagi = uwagi;

                // When automatic recalculation is off, the totals are computed once here, after
                // all positions are in and before payments.
                if ( !suDokument.AutoPrzeliczanie )
                {
                    using ( Czasomierz.RozpocznijPomiar( "Sfera - przelicz" ) )
                    {
                        suDokument.Przelicz();
                    }
                }
                using ( Czasomierz.RozpocznijPomiar( "Płatności" ) )
                {
                    // Each payment form is written only for a positive amount. Card and instalment
                    // payments read PowiazanaKarta and PowiazanaRaty with .Value, so those must be
                    // set when their amount is positive.
                    if ( dokument.Karta > 0 )
                    {
                        suDokument.PlatnoscKartaId = dokument.PowiazanaKarta.Value;
                        suDokument.PlatnoscKartaKwota = dokument.Karta;
                    }

                    if ( dokument.RatyEksport > 0 )
                    {
                        suDokument.PlatnoscRatyKwota = dokument.RatyEksport;
                        suDokument.PlatnoscRatyId = dokument.PowiazanaRaty.Value;
                    }

                    if ( dokument.Kredyt > 0 )
                    {
                        suDokument.PlatnoscKredytKwota = dokument.Kredyt;
                        // The credit deadline is the opening date plus KredytDni days: opened on
                        // day 10 with 14 days gives day 24. KredytDni must have a value when
                        // Kredyt is positive.
                        suDokument.PlatnoscKredytTermin = dokument.DataOtwarcia.AddDays( dokument.KredytDni.Value );
                    }

                    if ( dokument.GotowkaEksport > 0 )
                    {
                        suDokument.PlatnoscGotowkaKwota = dokument.GotowkaEksport;
                        if ( dokument.Typ != Dokument.TypDokumentuEnum.FD )
                        {
                            // For non-FD documents, the cash payment date is the date part of the
                            // opening date; FD does not get this date.
                            suDokument.InnaDataPlatnosciKasa = dokument.DataOtwarcia.Date;
                        }
                    }

                    if ( dokument.Przelew > 0 )
                    {
                        suDokument.PlatnoscPrzelewKwota = dokument.Przelew;
                        if ( dokument.Typ != Dokument.TypDokumentuEnum.FD )
                        {
                            suDokument.InnaDataPlatnosciBank = dokument.DataOtwarcia.Date;
                        }
                    }
                }

                using ( Czasomierz.RozpocznijPomiar( "Sfera - zapisz" ) ) // Sfera-Zapisz
                {
                    try
                    {
                        // Only a COMException from the save is handled here; any other exception
                        // leaves the method, and the finally block still runs.
                        suDokument.Zapisz();
                    }
                    catch ( System.Runtime.InteropServices.COMException cex )
                    {
                        log.Error( "Błąd", cex );

                        // Collects one Pozycja per missing product, so the shortage can be covered
                        // by a PW or by withdrawing the stock effect.
                        List<Pozycja> pozycjeDoDokumentuKorygujacego = new List<Pozycja>();

                        // For this error code, the missing items come from the document's
                        // PozycjeBrakujace collection, indexed from 1: symbol, unit and missing
                        // quantity for each entry.
                        if ( cex.ErrorCode == -2147217568 )
                        {
                            for ( int i = 1; i <= suDokument.PozycjeBrakujace.Liczba; i++ )
                            {
                                ZenleZa.SuBrak brak = suDokument.PozycjeBrakujace[i] as ZenleZa.SuBrak;
                                if ( brak != null )
                                {
                                    Pozycja poz = new Pozycja();

                                    poz.Towar = new Towar();
                                    poz.Towar.Symbol = brak.TowarSymbol.ToString();
                                    poz.Towar.JednostkaMiary = new JednostkaMiary( brak.Jm.ToString(), null, 1 );
                                    poz.Ilosc = ( decimal ) brak.Brak;
                                    pozycjeDoDokumentuKorygujacego.Add( poz );
                                    Marshal.ReleaseComObject( brak );
                                }
                            }
                        }
                        else
                        {
                            // For the generic unknown-errors message, the shortage is computed
                            // locally. Quantities are summed per product and compared with the
                            // stock in the given warehouse on the opening date. Any other COM
                            // error is rethrown.
                            if ( cex.Message.ToLower().Contains("wystąpiły nieznane błędy") )
                            {
                                log.Error( "Nieznane błędy" );
                                Dictionary<int, Pozycja> zgrupowaneTowary = new Dictionary<int, Pozycja>();
                                foreach ( Pozycja pozycja in dokument.Pozycje )
                                {
                                    // Summing adds into the first Pozycja of each product, which
                                    // is still in dokument.Pozycje, so that position's quantity
                                    // changes too.
                                    if ( zgrupowaneTowary.ContainsKey( pozycja.Towar.Id.Value ) )
                                    {
                                        zgrupowaneTowary[pozycja.Towar.Id.Value].Ilosc += pozycja.Ilosc;
                                    }
                                    else
                                    {
                                        zgrupowaneTowary.Add( pozycja.Towar.Id.Value, pozycja );
                                    }
                                }

                                foreach ( int idTowaru in zgrupowaneTowary.Keys )
                                {
                                    decimal stanTowaruNaMagazynieNaData = m_SysZewnDB.StanNaDzien( idTowaru, magazyn, dokument.DataOtwarcia.Date );

                                    // The missing quantity is never negative: ordering 10 with
                                    // stock 7 gives 3, while ordering 5 with stock 8 gives 0 and
                                    // is skipped.
                                    decimal ileBrakuje = Math.Max( 0, zgrupowaneTowary[idTowaru].Ilosc - stanTowaruNaMagazynieNaData );
                                    if ( ileBrakuje > 0 )
                                    {
                                        Pozycja pozycja = new Pozycja();
                                        pozycja.Towar = zgrupowaneTowary[idTowaru].Towar;
                                        // The symbol is written on the Towar object shared with
                                        // the document's position.
                                        pozycja.Towar.Symbol = m_SysZewnDB.SymbolTowaru( idTowaru );
                                        pozycja.Ilosc = ileBrakuje;
                                        pozycjeDoDokumentuKorygujacego.Add( pozycja );
                                    }
                                }
                            }
                            else
                            {
                                throw cex;
                            }
                        }

                        // If missing items were found, either a PW covers them (when
                        // CzyGenerowacPW allows it) or the document is set to unconfirmed. If none
                        // were found, the unknown-errors case is still set to unconfirmed, and any
                        // other error is rethrown. In every handled case the document is saved a
                        // second time below.
                        if ( pozycjeDoDokumentuKorygujacego.Count > 0 )
                        {
                            Czasomierz.RozpocznijPomiar( "Brakujace pozycje" );
                            if ( m_forestDB.CzyGenerowacPW() )
                            {
                                // tworzenie PW dla brakujacych pozycji
                                Czasomierz.RozpocznijPomiar( "Generowanie PW" );
                                string nrKsiage = "";
                                NumeracjaDokumentu numeracjaPW = new NumeracjaDokumentu();

                                // m_PW lives across calls: it is opened when absent, reused for
                                // the same date, and closed and reopened when it was issued on a
                                // different date, so one PW collects the shortages of one day.
                                if ( m_PW == null )
                                    OtworzPW( definicja, dokument.DataOtwarcia.Date, ref nrKsiage, out numeracjaPW );
                                else
                                {
                                    if ( ( ( DateTime ) m_PW.DataWystawienia ).Equals( dokument.DataOtwarcia.Date ) == false )
                                    {
                                        using ( Czasomierz.RozpocznijPomiar( "Zamykanie i otwieranie nowego PW" ) )
                                        {
                                            ZamknijPW( definicja );
                                            OtworzPW( definicja, dokument.DataOtwarcia.Date, ref nrKsiage, out numeracjaPW );
                                        }
                                    }
                                }

                                // nrKsiage is only filled by OtworzPW, so the PW numbering moves
                                // to the next number only when a PW was opened in this call and a
                                // current number came back.
                                if ( !string.IsNullOrEmpty( nrKsiage ) && numeracjaPW.NumerBiezacy != null )
                                {
                                    Wynik w = new Wynik();
                                    m_forestDB.F_ZmienNumeracjePW(( int ) numeracjaPW.NumerBiezacy + 1, numeracjaPW.Rozszerzenie, out w );
                                }

                                // info lists the PW number and one line per missing item, with
                                // symbol, quantity and unit.
                                StringBuilder nieDodane = new StringBuilder();
                                nieDodane.AppendFormat( "Utworzono PW o numerze {0} na brakujący towar.", m_PW.NumerPelny );
                                foreach ( Pozycja poz in pozycjeDoDokumentuKorygujacego )
                                {
                                    DodajPozycjeDoPW( poz.Towar.Symbol, poz.Ilosc, poz.JednostkaMiary.Jednostka );
                                    nieDodane.Append( "\r\n" );
                                    nieDodane.Append( String.Format( "- {0}: {1} {2}", poz.Towar.Symbol, poz.Ilosc, poz.JednostkaMiary ) );
                                }
                                info = nieDodane.ToString();
                                if ( m_PW != null )
                                {
                                    using ( Czasomierz.RozpocznijPomiar( "Przeliczenie PW" ) )
                                    {
                                        // The PW is recalculated and saved after all missing items
                                        // have been added.
                                        m_PW.Przelicz();
                                    }

                                    using ( Czasomierz.RozpocznijPomiar( "Zapis PW" ) )
                                    {
                                        m_PW.Zapisz();
                                    }
                                }
                            }
                            else
                            {
                                // Without PW generation, the document is set back to unconfirmed
                                // (status 0) and info reports that the stock effect was withdrawn.
                                info = "Wycofano skutek magazynowy.";
                                using ( Czasomierz.RozpocznijPomiar( "Zmiana statusu" ) )
                                {
                                    if ( !suDokument.StatusDokumentu.Equals( 0 ) )
                                    {
                                        suDokument.StatusDokumentu = 0; //Niezatwierdzony
                                    }
                                }
                            }
                        }
                        else if ( cex.Message.ToLower().Contains("wystąpiły nieznane błędy") )
                        {
                            info = "Wycofano skutek magazynowy.";
                            using ( Czasomierz.RozpocznijPomiar( "Zmiana statusu" ) )
                            {
                                if ( !suDokument.StatusDokumentu.Equals( 0 ) )
                                {
                                    suDokument.StatusDokumentu = 0; //Niezatwierdzony
                                }
                            }
                        }
                        else
                        {
                            throw cex;
                        }
                        // This is the second save; an error here is not caught and leaves the
                        // method.
                        using ( Czasomierz.RozpocznijPomiar( "Zapisz" ) )
                        {
                            suDokument.Zapisz();
                        }
                    }
                }
                // Only receipts take their number and full number back from the trading system.
                if ( dokument.Typ == Dokument.TypDokumentuEnum.PA )
                {
                    dokument.Numer = ( int ) suDokument.Numer;
                    dokument.NumerPelny = ( string ) suDokument.NumerPelny;
                }
                // Every type stores the external identifier as IdZewn, which the existence checks
                // at the top use on the next export.
                int identyfikator = ( int ) suDokument.Identyfikator;
                dokument.IdZewn = identyfikator;
                if ( dokument.Wystawil != null )
                {
                    // Links the external document to the issuing user's Id in the trading system
                    // database.
                    m_SysZewnDB.F_aktualizujPersonelId( identyfikator, dokument.Wystawil.Id );
                }
            }
            finally
            {
                // Runs on success, on an early return and on error.
                using ( Czasomierz.RozpocznijPomiar( "Zamknij" ) )
                {
                    if ( suDokument != null )
                    {
                        int? identyfikator = null;
                        // The identifier is read before closing, and only when it is an int, so a
                        // document that never got one is not reloaded.
                        if ( suDokument.Identyfikator is int )
                            identyfikator = ( int ) suDokument.Identyfikator;

                        if ( odblokuj )
                        {
                            suDokument.Zamknij();
                        }

                        // When invalidation is requested and the document exists, it is reloaded,
                        // invalidated and closed again; UniewaznijDokument then overwrites info.
                        if ( identyfikator != null && dokument.StatusUniewaznienia == StatusUniewaznienia.Uniewaznij && suDokumenty.Istnieje(identyfikator) == true )
                        {
                            suDokument = suDokumenty.WczytajDokument( identyfikator );
                            UniewaznijDokument( suDokument, dokument, out info );
                            suDokument.Zamknij();
                        }
                    }
                }
            }
        }
    }
}
