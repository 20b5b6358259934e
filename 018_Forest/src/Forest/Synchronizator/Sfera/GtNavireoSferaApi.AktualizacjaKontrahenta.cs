/*
 * Copies a Forest party's data into the matching ZenleZa contractor record when any tracked field
 * differs. The contractor is loaded by external id, and the loader depends on the licensed Sprint
 * version. Its primary phone is read with hyphens stripped and then removed, and its card-code
 * attribute is read. If the comparison finds a difference, every field is overwritten, a new
 * primary phone is added, the record is saved and Forest is told the edit ended. The contractor is
 * closed in every case.
 */
using static Forest.Licencje.DostawcaManageraLicencji;
using Forest.Obiekty;
using Forest.Synchronizator.Interfejsy;
using ZenleZa;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : ISferaAPI
    {
        public void AktualizujKontrahenta(Podmiot kontrahentForest, bool uprawnienieKodKarty)
        {
            // Without an external id there is no record to load, so nothing is changed.
            if (!kontrahentForest.IdZewn.HasValue)
                return;

            //Pobranie wersji z menedżera licencji
            bool wersjaSprinta = Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.Mox;

            // Declared outside the try so the finally block can close it even if a later step
            // throws.
            ZenleZa.Kontrahent kontrahent = null;
            try
            {
                // The Mox version loads through kontrahenciMgr; every other version loads through
                // kontrahenci.
                if (wersjaSprinta)
                {
                    kontrahent = (ZenleZa.Kontrahent)kontrahenciMgr.WczytajKontrahenta(kontrahentForest.IdZewn);
                }
                else
                {
                    kontrahent = (ZenleZa.Kontrahent)kontrahenci.Wczytaj(kontrahentForest.IdZewn);
                }
                // Stays empty when no primary phone exists.
                string telefonSpecialny = "";

                ZenleZa.KhTelefony telefony = kontrahent.Telefony;
                // Only the first primary phone is handled, because of the break below.
                foreach (ZenleZa.KhTelefon telefon in telefony)
                {
                    if (telefon.Podstawowy)
                    {
                        string numerbezznaku = telefon.Numer;
                        // Keeps every character except '-', so "12-345-678" becomes "12345678".
                        for (int i = 0; i < numerbezznaku.Length; i++)
                        {
                            char nr = numerbezznaku[i];

                            if (nr.CompareTo('-') != 0)
                                telefonSpecialny += nr;
                        }

                        // The phone is removed before the code knows whether an update will
                        // happen; a new one is added only inside the update branch.
                        telefon.Usun();
                        break;
                    }
                }

                // Read before the comparison so a differing card code can trigger the update.
                var kodKarty = PobierzAtrybut(kontrahent, "kod_karty");

                // A text field counts as changed only when the Forest value is non-empty. The
                // retail flag is always compared, and the voivodeship only when Forest has a
                // non-zero id. The phone count is taken after the removal above, so a contractor
                // whose only phone was primary always triggers an update. The card code matters
                // only with the permission flag.
                if (kontrahent.Ulica.CompareTo(kontrahentForest.Adres.Ulica) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.Ulica) || kontrahent.NrDomu.CompareTo(kontrahentForest.Adres.NrDomu) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.NrDomu)
                    || kontrahent.NrLokalu.CompareTo(kontrahentForest.Adres.NrLokalu) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.NrLokalu) || kontrahent.Miejscowosc.CompareTo(kontrahentForest.Adres.Miejscowosc) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.Miejscowosc)
                    || kontrahent.KodPocztowy.CompareTo(kontrahentForest.Adres.Kod) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.Kod) || kontrahent.Nazwa.CompareTo(kontrahentForest.Akronim) != 0 && !String.IsNullOrEmpty(kontrahentForest.Akronim)
                    || kontrahent.NazwaPelna.CompareTo(kontrahentForest.Nazwa) != 0 && !String.IsNullOrEmpty(kontrahentForest.Nazwa) || kontrahent.OdbiorcaDetaliczny != kontrahentForest.Detaliczny
                    || (kontrahentForest.Adres.Wojewodztwo != null && kontrahentForest.Adres.Wojewodztwo.Id != 0 ? kontrahent.Wojewodztwo != kontrahentForest.Adres.Wojewodztwo.Id : false)
                    || kontrahent.NIP.CompareTo(kontrahentForest.NIP) != 0 && !String.IsNullOrEmpty(kontrahentForest.NIP) || kontrahent.WlascicielPesel.CompareTo(kontrahentForest.PESEL) != 0 && !String.IsNullOrEmpty(kontrahentForest.PESEL)
                    || kontrahent.WWW.CompareTo(kontrahentForest.WWW) != 0 && !String.IsNullOrEmpty(kontrahentForest.WWW) || kontrahent.Telefony.Liczba == 0
                    || (telefonSpecialny.CompareTo(kontrahentForest.Adres.Telefon) != 0 && !String.IsNullOrEmpty(kontrahentForest.Adres.Telefon))
                    || (kodKarty != kontrahentForest.KodKarty && uprawnienieKodKarty))
                {
                    // Once triggered, all fields are assigned, including empty Forest values that
                    // could not trigger an update on their own.
                    kontrahent.Nazwa = kontrahentForest.Akronim;
                    kontrahent.NazwaPelna = kontrahentForest.Nazwa;
                    kontrahent.Ulica = kontrahentForest.Adres.Ulica;
                    kontrahent.NrDomu = kontrahentForest.Adres.NrDomu;
                    kontrahent.NrLokalu = kontrahentForest.Adres.NrLokalu;
                    kontrahent.Miejscowosc = kontrahentForest.Adres.Miejscowosc;
                    kontrahent.KodPocztowy = kontrahentForest.Adres.Kod;
                    kontrahent.OdbiorcaDetaliczny = kontrahentForest.Detaliczny;

                    // The existing voivodeship is kept when Forest has none or its id is 0.
                    if (kontrahentForest.Adres.Wojewodztwo != null)
                        if (kontrahentForest.Adres.Wojewodztwo.Id != 0)
                            kontrahent.Wojewodztwo = kontrahentForest.Adres.Wojewodztwo.Id;
                    // With an empty Forest number no phone is added.
                    if (kontrahentForest.Adres.Telefon.Length > 0)
                    {
                        ZenleZa.KhTelefony telefony2 = kontrahent.Telefony;
                        // No phones left: the Forest number becomes a new primary business phone.
                        if (telefony2.Liczba == 0)
                        {
                            ZenleZa.KhTelefon telefon = (ZenleZa.KhTelefon)telefony2.Dodaj("");
                            telefon.Nazwa = "";
                            telefon.Numer = kontrahentForest.Adres.Telefon;
                            telefon.Rodzaj = false;
                            telefon.Typ = ZenleZa.TelefonTypEnum.gtaTelefonTypSluzbowy;
                            telefon.Podstawowy = true;
                            // Releases the COM wrapper of the new phone once it is configured.
                            Marshal.ReleaseComObject(telefon);
                        }
                        else
                        {
                            // A new primary phone is added when the stripped old number differs
                            // from the Forest number, or when a primary phone was removed above.
                            if (telefonSpecialny.CompareTo(kontrahentForest.Adres.Telefon) != 0 || telefonSpecialny.Length > 0)
                            {

                                ZenleZa.KhTelefon telefon = (ZenleZa.KhTelefon)telefony2.Dodaj("");
                                telefon.Nazwa = "";
                                telefon.Numer = kontrahentForest.Adres.Telefon;
                                telefon.Rodzaj = false;
                                telefon.Typ = ZenleZa.TelefonTypEnum.gtaTelefonTypSluzbowy;
                                telefon.Podstawowy = true;
                                Marshal.ReleaseComObject(telefon);
                            }
                        }
                        // Releases the phone collection obtained for this branch.
                        Marshal.ReleaseComObject(telefony2);
                    }
                    kontrahent.NIP = kontrahentForest.NIP;
                    // Hyphens are removed from a non-empty PESEL; null or empty is passed through
                    // unchanged.
                    kontrahent.WlascicielPesel = String.IsNullOrEmpty(kontrahentForest.PESEL) ? kontrahentForest.PESEL : kontrahentForest.PESEL.Replace("-", "");
                    kontrahent.Typ = 0;

                    // Program 0 maps to the "none" group value; any other value is used as the
                    // group id.
                    if (kontrahentForest.Program == 0)
                       
                        kontrahent.GrupaId = ZenleZa.SlownikEnum.gtaBrak;
                    
                    else
                        kontrahent.GrupaId = kontrahentForest.Program;
                    kontrahent.WWW = kontrahentForest.WWW;
                    if (!String.IsNullOrEmpty(kontrahentForest.Email))
                    {
                        string mailSfera = kontrahentForest.Email;
                        // Emails longer than 100 characters are cut, e.g. 120 characters keeps the
                        // first 100. An empty Forest email leaves the existing one.
                        int ograniczenieSfery = 100;

                        if (mailSfera.Length > ograniczenieSfery)
                            mailSfera = mailSfera.Substring(0, 100);
                        kontrahent.Email = mailSfera;
                    }
                    if (uprawnienieKodKarty)
                    {
                        // The attribute is set through the contractor's indexer, reached via
                        // dynamic binding.
                        dynamic atrybut = (kontrahent as dynamic);
                        atrybut["kod_karty"] = kontrahentForest.KodKarty;
                    }

                   // Saved first; Forest is notified only after the save returns without throwing.
                   kontrahent.Zapisz();
                    m_forestDB.F_zakonczEdycjeKontrahenta(kontrahentForest);
                }



            }
            finally
            {
                // Null when loading threw, so there is nothing to close.
                if (kontrahent != null)
                    kontrahent.Zamknij();
            }
        }
    }
}
