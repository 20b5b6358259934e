/*
 * Exports one warehouse document to the trading system through the Sfera COM objects. It picks the
 * target document kind from the document type and the return flag, fills the header, and copies
 * the positions one by one. It releases each position wrapper as soon as it is written. It then
 * sets numbering, category, dates, place and status, and saves. After the save it writes the
 * assigned full number and identifier back onto the source document and updates the approving
 * person in the external database. The created document is closed in the finally block.
 */
using System;
using ZenleZa;
using Forest.Synchronizacja.Wspolne;
using log4net;
using Forest.Obiekty;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : Interfejsy.ISferaAPI
    {
        #region Wystawianie dokumentow w systemie handlowym

        /// <summary>
        /// Wystawia dokument magazynowy w systemie handlowym na podstawie dokumentu magazynowego
        /// </summary>
        /// <param name="definicja">Ustawienia synchronizacji</param>
        /// <param name="info">Informacja wyrzucona przez metode (pytanie albo ostrzezenie)</param>
        private void WystawDokMagazynowy(SyncDefinicja definicja, DokumentMagazynowy dokument, String miejsceWystawienia, bool zwrotDoDokumentu, int magazynId, bool licencjaPLUS, out string info)
        {
            // When zwrotDoDokumentu is true the method creates the outgoing or return variant and
            // uses the rejected quantities and the Rozchod number fields; otherwise it uses the
            // incoming variant and the Przychod fields. magazynId is this side's warehouse for
            // shifts, and licencjaPLUS enables the stock check on them. suDokument stays null on
            // every early return, so the finally block has nothing to close then.
            SuDokument suDokument = null;
            bool excCaught = true;
            SyncDefinicja _definicja = definicja;
            string dostawcaImieNazwisko;
            string fullPracownikPodstawowy;
            string fullZatwierdzil;
            string fullPracownikPodstawowyPW;
            info = string.Empty;
            try
            {
                // v counts the positions this method has added to suDokument. After each Dodaj it
                // is compared with Pozycje.Liczba to confirm that the new position is the last one
                // in the collection.
                int v = 0;

                int? zewn = null;

                // Any type with no case here reaches the default branch and throws before a
                // document is created.
                switch (dokument.Typ)
                {
                    case DokumentMagazynowyEnum.PrzyjecieZewnetrzne:
                        // A document that has already been exported carries the identifier that
                        // was written back after an earlier save. A non-null identifier that still
                        // exists in the trading system stops the export with a message in info
                        // instead of an exception.
                        zewn = zwrotDoDokumentu ? dokument.IdZewnetrzneRozchod : dokument.IdZewnetrznePrzychod;
                        if (zewn != null && suDokumenty.Istnieje(zewn))
                        {
                            info = "Dokument o takim numerze istnieje już w systemie handlowym.";
                            return;
                        }

                        // A return is built on top of the already exported PZ, so
                        // IdZewnetrznePrzychod must have a value here; calling Value on a null one
                        // throws InvalidOperationException.
                        suDokument = zwrotDoDokumentu ? suDokumenty.DodajZPZ() : suDokumenty.DodajPZ();
                        if (zwrotDoDokumentu)
                        {
                            suDokument.NaPodstawie(dokument.IdZewnetrznePrzychod.Value);
                            // i never advances. Each pass takes the first position and removes it,
                            // so the copied positions are emptied, and the loop ends once
                            // Pozycje.Liczba drops below 1. Only the rejected quantities added
                            // below end up on the return.
                            for (int i = 1; i <= suDokument.Pozycje.Liczba; )
                            {
                                SuPozycja p = suDokument.Pozycje[i] as SuPozycja;
                                p.Usun();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(p);
                            }
                        }


                        // The supplier is both receiver and contractor. For a return, Wystawil
                        // takes the approver's name; otherwise it takes the supplier's
                        // PracownikPodstawowy.
                        suDokument.OdbiorcaId = dokument.Dostawca.IdZewn;
                        suDokument.KontrahentId = dokument.Dostawca.IdZewn;
                        fullZatwierdzil = zwrotDoDokumentu ? dokument.Zatwierdzil.ImieNazwisko : dokument.Dostawca.PracownikPodstawowy;
                        dostawcaImieNazwisko = fullZatwierdzil;
                        // Names longer than 40 characters are cut to their first 40. For example,
                        // a 45-character name keeps characters 0 to 39.
                        suDokument.Wystawil = dostawcaImieNazwisko.Length > 40 ? dostawcaImieNazwisko.Substring(0, 40) : dostawcaImieNazwisko;
                        // The price level is assigned only when it differs from the one configured
                        // for receipts, so an equal value is never rewritten.
                        if (!suDokument.PoziomCenyId.Equals(_definicja.Przyjecia.CenaPZ.Id))
                            suDokument.PoziomCenyId = _definicja.Przyjecia.CenaPZ.Id;

                        // Odebral is the reverse of Wystawil: for a return it is the supplier's
                        // name, otherwise the approver's name.
                        fullPracownikPodstawowy = zwrotDoDokumentu ? dokument.Dostawca.Nazwa : dokument.Zatwierdzil.ImieNazwisko;
                        suDokument.Odebral = fullPracownikPodstawowy.Length > 40 ? fullPracownikPodstawowy.Substring(0, 40) : fullPracownikPodstawowy;
                        foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                        {
                            try
                            {
                                // If the count does not match v after adding, the object returned
                                // by Dodaj is removed and released, and the last position in the
                                // collection is edited instead. After the positions were cleared
                                // for a return, the first Dodaj gives v = 1 and Liczba = 1, so the
                                // returned object is kept.
                                SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                v++;
                                if(v != suDokument.Pozycje.Liczba)
                                {
                                    sUpoz.Usun();
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                    sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                }
                                
                                sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                // A return carries the rejected quantity, and a receipt carries
                                // the full quantity.
                                sUpoz.IloscJm = (zwrotDoDokumentu ? poz.IloscOdrzucona : poz.Ilosc);
                                if (zwrotDoDokumentu)
                                {
                                    decimal ilosc = 0;
                                    // The quantity is read back after being set. If the trading
                                    // system stored less than was asked, for example 3 instead of
                                    // 5 rejected, the position is released and the export stops,
                                    // because the rest of that PZ has probably already been
                                    // returned.
                                    if (poz.IloscOdrzucona.HasValue && sUpoz.IloscJm != null && sUpoz.IloscJm is decimal)
                                    {
                                        ilosc = poz.IloscOdrzucona.Value;
                                        if ((decimal)sUpoz.IloscJm != ilosc)
                                        {
                                            System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                            throw new Exception("Najprawdopodobniej do danego dokumentu PZ został już wystawiony zwrot.");
                                        }
                                    }
                                }

                                sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                // Every position wrapper is released right after its last use.
                                // None is touched again after release.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);


                            }
                            catch (Exception ex)
                            {
                                // Each position failure is logged and rethrown with the goods name
                                // and the inner message. Because it is rethrown, the whole
                                // document is abandoned without Zapisz.
                                string msg = "Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.Message + ")";
                                log.Error(msg, ex);
                                throw new Exception(msg, ex);
                            }
                        }
                        break;
                    case DokumentMagazynowyEnum.PrzyjecieReklamacja:
                        // Complaint receipts follow the same duplicate check and header logic as
                        // external receipts. They create a PZv rather than a PZ, and build a
                        // return from the exported PZv.
                        zewn = zwrotDoDokumentu ? dokument.IdZewnetrzneRozchod : dokument.IdZewnetrznePrzychod;
                        if (zewn != null && suDokumenty.Istnieje(zewn))
                        {
                            info = "Dokument o takim numerze istnieje już w systemie handlowym.";
                            return;
                        }

                        suDokument = zwrotDoDokumentu ? suDokumenty.DodajZPZ() : suDokumenty.DodajPZv();
                        if (zwrotDoDokumentu)
                        {
                            suDokument.NaPodstawie(dokument.IdZewnetrznePrzychod.Value);
                            for (int i = 1; i <= suDokument.Pozycje.Liczba; )
                            {
                                SuPozycja p = suDokument.Pozycje[i] as SuPozycja;
                                p.Usun();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(p);
                            }
                        }

                        suDokument.OdbiorcaId = dokument.Dostawca.IdZewn;
                        suDokument.KontrahentId = dokument.Dostawca.IdZewn;
                        fullZatwierdzil = zwrotDoDokumentu ? dokument.Zatwierdzil.ImieNazwisko : dokument.Dostawca.PracownikPodstawowy;
                        dostawcaImieNazwisko = fullZatwierdzil;
                        // Here a name longer than 40 characters is cut to 39 characters. Other
                        // fields in this method keep 40.
                        suDokument.Wystawil = dostawcaImieNazwisko.Length > 40 ? dostawcaImieNazwisko.Substring(0, 39) : dostawcaImieNazwisko;

                        if (!suDokument.PoziomCenyId.Equals(_definicja.Przyjecia.CenaPZ.Id))
                            suDokument.PoziomCenyId = _definicja.Przyjecia.CenaPZ.Id;

                        fullPracownikPodstawowy = zwrotDoDokumentu ? dokument.Dostawca.Nazwa : dokument.Zatwierdzil.ImieNazwisko;
                        suDokument.Odebral = fullPracownikPodstawowy.Length > 40 ? fullPracownikPodstawowy.Substring(0, 40) : fullPracownikPodstawowy;
                        foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                        {
                            try
                            {
                                // The count check works as in the external receipt branch: a
                                // mismatch replaces the returned object with the last position in
                                // the collection.
                                SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                v++;
                                if (v != suDokument.Pozycje.Liczba)
                                {
                                   sUpoz.Usun();
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                    sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                }

                                sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                sUpoz.IloscJm = (zwrotDoDokumentu ? poz.IloscOdrzucona : poz.Ilosc);
                                if (zwrotDoDokumentu)
                                {
                                    decimal ilosc=0;
                                    // The rejected quantity is read back and compared as in the
                                    // external receipt branch, with a message that refers to PZv.
                                    if (poz.IloscOdrzucona.HasValue && sUpoz.IloscJm != null && sUpoz.IloscJm is decimal)
                                    {
                                        ilosc = poz.IloscOdrzucona.Value;
                                        if ((decimal)sUpoz.IloscJm != ilosc)
                                        {
                                            System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                            throw new Exception("nie można zwrócić podanej ilości towaru - najprawdopodobniej do danego dokumentu PZv został już wystawiony zwrot");
                                        }
                                    }
                                }

                                sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);


                            }
                            catch (Exception ex)
                            {
                                // Unlike the external receipt branch, this wraps the full
                                // ex.ToString() into the message and does not log it.
                                throw new Exception("Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.ToString() + ")", ex);
                            }
                        }
                        break;
                    case DokumentMagazynowyEnum.Inwentaryzacja:
                    case DokumentMagazynowyEnum.ZmianaStanu:
                        {
                            // Only positions with a non-zero quantity for the chosen direction are
                            // counted: the rejected quantity for a return, otherwise Przychod. For
                            // positions with Przychod 0, null and 4, the count is 1.
                            int ilePozycjiCoSieLiczy = 0;
                            foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                            {
                                if (zwrotDoDokumentu && poz.IloscOdrzucona != null && poz.IloscOdrzucona != 0m)
                                    ilePozycjiCoSieLiczy = ilePozycjiCoSieLiczy + 1;
                                else if (!zwrotDoDokumentu && poz.Przychod != null && poz.Przychod != 0)
                                    ilePozycjiCoSieLiczy = ilePozycjiCoSieLiczy + 1;
                            }

                            // If no position counts, nothing is created or saved, and info stays
                            // empty.
                            if (ilePozycjiCoSieLiczy == 0)
                                return;


                            // A return produces an RW and anything else a PW. The creator becomes
                            // Wystawil and the approver becomes Odebral, each cut to 40
                            // characters.
                            suDokument = zwrotDoDokumentu ? suDokumenty.DodajRW() : suDokumenty.DodajPW();
                            fullPracownikPodstawowyPW = dokument.Utworzyl.ImieNazwisko;
                            suDokument.Wystawil = fullPracownikPodstawowyPW.Length > 40 ? fullPracownikPodstawowyPW.Substring(0, 40) : fullPracownikPodstawowyPW;
                            fullZatwierdzil = dokument.Zatwierdzil.ImieNazwisko;
                            suDokument.Odebral = fullZatwierdzil.Length > 40 ? fullZatwierdzil.Substring(0, 40) : fullZatwierdzil;
                            // Inventory and stock changes use the inventory price level from the
                            // settings instead of the receipt price.
                            if (!suDokument.PoziomCenyId.Equals(_definicja.InwentaryzacjaCena.Id))
                                suDokument.PoziomCenyId = _definicja.InwentaryzacjaCena.Id;

                            foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                            {
                                // The same zero and null filter as in the counting loop is
                                // applied, so exactly the counted positions are added.
                                if (zwrotDoDokumentu && (poz.IloscOdrzucona == null || poz.IloscOdrzucona == 0m))
                                    continue;
                                if (!zwrotDoDokumentu && (poz.Przychod == null || poz.Przychod == 0))
                                    continue;
                                try
                                {
                                    SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                    v++;
                                    if (v != suDokument.Pozycje.Liczba)
                                    {
                                        sUpoz.Usun();
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                        sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                    }                                   
                                    sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                    // The quantity follows the direction: the rejected quantity
                                    // for a return, Przychod otherwise.
                                    sUpoz.IloscJm = (zwrotDoDokumentu ? poz.IloscOdrzucona : poz.Przychod);
                                    sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.ToString() + ")", ex);
                                }
                            }
                            break;
                        }
                    case DokumentMagazynowyEnum.WydanieWewnetrzne:
                        // A WZ is issued to the supplier as receiver. The approver is Wystawil and
                        // the supplier's PracownikPodstawowy is Odebral; the return flag is not
                        // consulted in this branch.
                        suDokument = suDokumenty.DodajWZ();
                        suDokument.OdbiorcaId = dokument.Dostawca.IdZewn;

                        fullZatwierdzil = dokument.Zatwierdzil.ImieNazwisko;
                        suDokument.Wystawil = fullZatwierdzil.Length > 40 ? fullZatwierdzil.Substring(0, 40) : fullZatwierdzil;
                        if (!suDokument.PoziomCenyId.Equals(_definicja.Przyjecia.CenaPZ.Id))
                            suDokument.PoziomCenyId = _definicja.Przyjecia.CenaPZ.Id;

                        suDokument.Odebral = dokument.Dostawca.PracownikPodstawowy.Length > 40 ? dokument.Dostawca.PracownikPodstawowy.Substring(0, 40) : dokument.Dostawca.PracownikPodstawowy;
                        foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                        {
                            try
                            {
                                SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                v++;
                                if (v != suDokument.Pozycje.Liczba)
                                {
                                   sUpoz.Usun();
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                    sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                }

                                sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                // The full quantity is always used here.
                                sUpoz.IloscJm = poz.Ilosc;
                                sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.ToString() + ")", ex);
                            }
                        }
                        break;
                    case DokumentMagazynowyEnum.PrzesuniecieMiedzymagazynowe:
                        // An interwarehouse shift sends from this warehouse (magazynId) to the
                        // document's source or target warehouse.
                        suDokument = suDokumenty.DodajMM();
                        suDokument.MagazynNadawczyId = magazynId;
                        suDokument.MagazynOdbiorczyId = dokument.MagazynZrodlowyDocelowy.Id;
                        if (!suDokument.PoziomCenyId.Equals(_definicja.Przyjecia.CenaPZ.Id))
                            suDokument.PoziomCenyId = _definicja.Przyjecia.CenaPZ.Id;

                        // The creator becomes Wystawil and the approver becomes Odebral, each cut
                        // to 40 characters.
                        fullPracownikPodstawowy = dokument.Utworzyl.ImieNazwisko;
                        suDokument.Wystawil = fullPracownikPodstawowy.Length > 40 ? fullPracownikPodstawowy.Substring(0, 40) : fullPracownikPodstawowy;
                        fullZatwierdzil = dokument.Zatwierdzil.ImieNazwisko;
                        suDokument.Odebral = fullZatwierdzil.Length > 40 ? fullZatwierdzil.Substring(0, 40) : fullZatwierdzil;
                        foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                        {
                            try
                            {
                                SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                v++;
                                if (v != suDokument.Pozycje.Liczba)
                                {
                                   sUpoz.Usun();
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                    sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                }

                                sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                sUpoz.IloscJm = poz.Ilosc;
                                sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.ToString() + ")", ex);
                            }
                        }
                        // With the PLUS licence, a true result from the stock check marks the
                        // document with status 3. The status rule further down keeps that value
                        // for this type.
                        if (licencjaPLUS && SprawdzIPobierzBrakujaceStanyMagazynowe(dokument, magazynId, ref info, licencjaPLUS))
                            suDokument.StatusDokumentu = 3;
                        break;
                    case DokumentMagazynowyEnum.WydanieKorekcyjne:
                        // A correction issue is also an MM. Without the return flag, goods move
                        // from the other warehouse into magazynId; with it, they move from
                        // magazynId to the other warehouse.
                        suDokument = suDokumenty.DodajMM();
                        if (!zwrotDoDokumentu)
                        {
                            suDokument.MagazynNadawczyId = dokument.MagazynZrodlowyDocelowy.Id;
                            suDokument.MagazynOdbiorczyId = magazynId;
                        }
                        else
                        {
                            suDokument.MagazynNadawczyId = magazynId;
                            suDokument.MagazynOdbiorczyId = dokument.MagazynZrodlowyDocelowy.Id;
                        }

                        if (!suDokument.PoziomCenyId.Equals(_definicja.Przyjecia.CenaPZ.Id))
                            suDokument.PoziomCenyId = _definicja.Przyjecia.CenaPZ.Id;

                        // The approver fills both Wystawil and Odebral.
                        fullPracownikPodstawowyPW = dokument.Zatwierdzil.ImieNazwisko;
                        suDokument.Wystawil = fullPracownikPodstawowyPW.Length > 40 ? fullPracownikPodstawowyPW.Substring(0, 40) : fullPracownikPodstawowyPW;
                        suDokument.Odebral = fullPracownikPodstawowyPW.Length > 40 ? fullPracownikPodstawowyPW.Substring(0, 40) : fullPracownikPodstawowyPW;
                        foreach (DokumentMagazynowyPozycja poz in dokument.Pozycje)
                        {
                            try
                            {
                                SuPozycja sUpoz = (SuPozycja)suDokument.Pozycje.Dodaj(poz.TowarId);
                                v++;
                                if (v != suDokument.Pozycje.Liczba)
                                {
                                   sUpoz.Usun();
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                                    sUpoz = (SuPozycja)suDokument.Pozycje[suDokument.Pozycje.Liczba];
                                }

                                sUpoz.Jm = poz.Towar.JednostkaMiary.Jednostka;
                                // The quantity is the rejected quantity for a return, otherwise
                                // the full quantity.
                                sUpoz.IloscJm = (zwrotDoDokumentu ? poz.IloscOdrzucona : poz.Ilosc);
                                sUpoz.Opis = string.IsNullOrEmpty(poz.Uwagi) ? string.Empty : poz.Uwagi;
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(sUpoz);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Dokument nie został zapisany.\nNie udało się dodać towaru " + poz.Towar.Nazwa + " (" + ex.ToString() + ")", ex);
                            }
                        }
                        // The stock check and the status 3 rule work here as in the interwarehouse
                        // shift branch.
                        if (licencjaPLUS && SprawdzIPobierzBrakujaceStanyMagazynowe(dokument, magazynId, ref info, licencjaPLUS))
                            suDokument.StatusDokumentu = 3;
                        break;
                    default:
                        throw new Exception("Document type not implemented.");
                }

                // The number and its extension come from the same direction as the quantities:
                // Przychod fields normally, Rozchod fields for a return.
                if (!zwrotDoDokumentu)
                {
                    suDokument.NumerRozszerzenie = dokument.NrRozPrzychod;
                    suDokument.Numer = dokument.NrPrzychod;
                }
                else
                {
                    suDokument.NumerRozszerzenie = dokument.NrRozRozchod;
                    suDokument.Numer = dokument.NrRozchod;
                }
                // Any exception while setting the category is swallowed, so a category problem
                // never stops the save. Brak clears the category instead of assigning an id.
                try
                {
                    if (dokument.Kategoria == KategoriaDokumentu.Brak)
                    {
                        suDokument.KategoriaId = null;
                    }
                    else
                    {
                        suDokument.KategoriaId = dokument.Kategoria.Id;
                    }
                }
                catch 
                { 

                }

                // The warehouse date and the issue date are both set to the approval date, and are
                // written only when they differ.
                if (!suDokument.DataMagazynowa.Equals(dokument.DataZatwierdzenia))
                    suDokument.DataMagazynowa = dokument.DataZatwierdzenia;

                if (!suDokument.DataWystawienia.Equals(dokument.DataZatwierdzenia))
                    suDokument.DataWystawienia = dokument.DataZatwierdzenia;

                if (!suDokument.MiejsceWystawienia.Equals(miejsceWystawienia))
                    suDokument.MiejsceWystawienia = miejsceWystawienia;

                suDokument.Podtytul = "";
                // Status 1 is forced unless the status is already 1, or it is 3 on a correction
                // issue or an interwarehouse shift. For example, status 3 on an MM stays 3, while
                // status 3 on a PZ becomes 1.
                if (!suDokument.StatusDokumentu.Equals(1) && !(((suDokument.StatusDokumentu.Equals(3) && (dokument.Typ == DokumentMagazynowyEnum.WydanieKorekcyjne || dokument.Typ == DokumentMagazynowyEnum.PrzesuniecieMiedzymagazynowe)))))
                    suDokument.StatusDokumentu = 1;

                suDokument.Uwagi = dokument.Uwagi;

                // The cash payment amount is zeroed before saving.
                suDokument.PlatnoscGotowkaKwota = 0;
                // Zapisz is the only save. Every header and position assignment above must come
                // before it, and the identifier read below is available only after it.
                suDokument.Zapisz();

                //uzupełnienie brakujących informacji
                if (zwrotDoDokumentu)
                {
                    // The full number and identifier are written back in the direction that was
                    // exported. A later call for the same document and direction then finds this
                    // identifier and stops at the duplicate check.
                    dokument.NumerRozchod = suDokument.NumerPelny;
                    dokument.IdZewnetrzneRozchod = suDokument.Identyfikator;
                }
                else
                {
                    dokument.NumerPrzychod = suDokument.NumerPelny;
                    dokument.IdZewnetrznePrzychod = suDokument.Identyfikator;
                }

                int id = suDokument.Identyfikator;
                if (dokument.Zatwierdzil != null)
                {
                    // The approving person is recorded against the new document identifier in the
                    // external database, and only when an approver is set.
                    m_SysZewnDB.F_aktualizujPersonelId(id, dokument.Zatwierdzil.Id);
                }

            }
            finally
            {
                // Whenever a document was created, it is closed, whether the save succeeded or an
                // exception left the method early.
                if (suDokument != null && excCaught)
                {
                    suDokument.Zamknij();
                }
            }
        }
        
        #endregion
    }
}
