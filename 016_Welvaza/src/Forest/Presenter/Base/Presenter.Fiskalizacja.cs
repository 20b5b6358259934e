/*
 * Turns the fiscal printer's reported state into a fiscal state for a sale document, and keeps the
 * queue of open sale documents in the shared Kontekst singleton. F_ustawStanFiskalizacji takes a
 * state, writes Brak or Fiskalizowany on the current or the last saved document, shows dialogs,
 * may loop through repair attempts, and returns whether fiscalization of the document was given
 * up. F_fiskalizujOstatnioZapisanyDokument retries fiscalizing the last saved document: it reads
 * each result from Kontekst.StanFiskalizacji and feeds it back through F_ustawStanFiskalizacji
 * with czyPoprzedni set to true. The queue methods keep a settings snapshot for each open document
 * in Kontekst.Dokumenty, keyed by GuidDokumentu, and a switch saves the current snapshot before
 * loading another. A text printout picks a template by document type and prints it the configured
 * number of times.
 */
using System;
using System.Windows.Forms;
using MiviNor;
using Forest.Kontrolki.Final.Inne;
using Forest.LogikaBiznesowa;
using Forest.Obiekty;
using Forest.Ustawienia;
using Forest.Urzadzenia;
using Timer = System.Timers.Timer;
using Forest.Fiskalizacja.Wspolne;
using System.Threading;
using Forest.WydrukiTekstowe;
using System.Linq;
using System.Net.Sockets;

namespace Forest.Presenter.Base
{
    public partial class Presenter : ForestDialog, IPresenterInterface, IMessageFilter
    {

        #region Fiskalizacja
        /// <summary>
        /// Metoda ustawia stan fiskalizacji i w zależności od stanu wyświetla komunikat.
        /// </summary>
        /// <param name="stan">Wpis z listy stanu fiskalizacji.</param>
        /// <param name="czyPoprzedni">Informacja, czy ustawić podany stan do dokumentu poprzedniego, czy bieżącego.</param>
        /// <returns>Informacja, czy zrezygnowano z fiskalizacji dokumentu.</returns>
        public bool F_ustawStanFiskalizacji(StanFiskalizacjiKlasa stan, bool czyPoprzedni = false)
        {
            // Stays false unless one of these happens: the user picks NieFiskalizuj, the user
            // picks AnulujFiskalizacje, or one of the two empty-number states is reported. The
            // caller reads true as "do not fiscalize this document".
            bool czyNieFiskalizowac = false;
            // Every handled case other than Ok and DziesianowePozostalosci first marks the target
            // document as Brak. czyPoprzedni picks OstatnioZapisanyDokument instead of
            // BiezacyDokument.
            switch (stan.StanFiskalizacji)
            {
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieWykonanoKomendy:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    // The conditional operator binds looser than +. So with
                    // FiskalizacjaOnLineSprzedazy set, the text is k112 alone; otherwise it is
                    // k114, a new line and the device's own message.
                    String komunikat =  Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy ? Komunikaty.k112 : Komunikaty.k114 + " " + Environment.NewLine + stan.Komunikat;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);

                    break;
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.DrivererrFM:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat1 = Komunikaty.k109 + " " + Environment.NewLine + stan.Komunikat;
                    // The loop runs again only when the dialog returned Brak itself and the repair
                    // then answered exactly PonowWydrukODicsonaIZgumowania. Every other path
                    // leaves a non-Brak value and ends the loop.
                    var wynikDialog = BladFiskalizacjiDialog.RezultatEnum.Brak;
                    var czyNaprawialiBledy = false;
                    while (wynikDialog == BladFiskalizacjiDialog.RezultatEnum.Brak)
                    {
                        // Reset on each pass, so only the last pass decides whether fiscalization
                        // is switched off after the loop.
                        czyNaprawialiBledy = false;
                        wynikDialog = F_wyswietlDialogBladFiskalizacj(komunikat1);
                        if (wynikDialog == BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj)
                        {
                            czyNieFiskalizowac = true;
                            czyNaprawialiBledy = true;
                        }
                        else if (wynikDialog == BladFiskalizacjiDialog.RezultatEnum.AnulujFiskalizacje)
                        {
                            czyNieFiskalizowac = true;
                            // Cancelling fiscalizes nothing for this document but leaves
                            // fiscalization enabled, because czyNaprawialiBledy stays false on
                            // this path.
                            m_logikaBiznesowa.F_anulujFiskalizowanieDokumentu();
                        }
                        else
                        {
                            // Any dialog answer other than NieFiskalizuj or AnulujFiskalizacje,
                            // Brak included, leads to a repair attempt.
                            WynikPrzywracaniaPoBledzie wynikNaprawy = F_FSKnaprawPoBledzie();
                            // This is an exact comparison, so a result that carries more flags
                            // fails it. The next test reads FirmwareWgrany as a bit, so any result
                            // that has that bit set goes there.
                            if (wynikNaprawy ==
                                WynikPrzywracaniaPoBledzie.PonowWydrukODicsonaIZgumowania)
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stan.Komunikat);
                                czyNaprawialiBledy = true;
                            }
                            else if ((wynikNaprawy & WynikPrzywracaniaPoBledzie.FirmwareWgrany) ==
                                     WynikPrzywracaniaPoBledzie.FirmwareWgrany)
                            {

                                // Once the firmware is loaded, the shared state is set back to Ok.
                                // The loop ends through the NieFiskalizuj value, but the return
                                // flag stays false and fiscalization stays on.
                                Kontekst.KontekstInstance.StanFiskalizacji = new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok };

                                wynikDialog = BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj;

                            }
                            else
                            {
                                // Any other repair outcome also ends the loop, without setting the
                                // return flag and without switching fiscalization off.
                                wynikDialog = BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj;
                            }

                        }

                    }
                    // Fiscalization is switched off only if the final pass was a NieFiskalizuj
                    // choice or a repair that asked for a reprint.
                    if (czyNaprawialiBledy)
                        m_logikaBiznesowa.F_wylaczFiskalizacje();

                    break;
                // On a connection failure there is no retry or choice: the error is shown and
                // fiscalization is switched off every time. The return value stays false.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieudanaPorazkaLaczenia:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat41 = Komunikaty.k48 + " " + Environment.NewLine + stan.Komunikat;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat41);
                    m_logikaBiznesowa.F_wylaczFiskalizacje();
                    break;
                // Same pattern as DrivererrFM, but with a confirmation dialog that has no cancel
                // answer. Every answer except NieFiskalizuj leads to a repair attempt.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.RazWDobezPomiedzyBrakKonfiguracji:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat4 = Komunikaty.k49 + " " + Environment.NewLine + stan.Komunikat;
                    var odpowiedzNaCzy = PotwierdzenieDialog.RezultatEnum.Brak;
                    var czyNaprawialiB = false;
                    while (odpowiedzNaCzy == PotwierdzenieDialog.RezultatEnum.Brak)
                    {
                        czyNaprawialiB = false;
                        odpowiedzNaCzy = F_wyswietlDialogPotwierdzenia(komunikat4);
                        if (odpowiedzNaCzy == PotwierdzenieDialog.RezultatEnum.NieFiskalizuj)
                        {
                            czyNieFiskalizowac = true;
                            czyNaprawialiB = true;
                        }
                        else
                        {
                            WynikPrzywracaniaPoBledzie wynikNaprawy = F_FSKnaprawPoBledzie();
                            if (wynikNaprawy ==
                                WynikPrzywracaniaPoBledzie.PonowWydrukODicsonaIZgumowania)
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stan.Komunikat);
                                czyNaprawialiB = true;
                            }
                            else if ((wynikNaprawy & WynikPrzywracaniaPoBledzie.FirmwareWgrany) ==
                                     WynikPrzywracaniaPoBledzie.FirmwareWgrany)
                            {
                                Kontekst.KontekstInstance.StanFiskalizacji = new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok };
                                odpowiedzNaCzy = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                            }
                            else
                            {
                                odpowiedzNaCzy = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                            }
                        }

                    }
                    if (czyNaprawialiB)
                        m_logikaBiznesowa.F_wylaczFiskalizacje();
                    break;
                // Handled the same way as DrivererrFM and shows the same k109 message.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.RazWDobezPomiedzy:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat9 = Komunikaty.k109 + " " + Environment.NewLine + stan.Komunikat;
                    var wynikDialog9 = BladFiskalizacjiDialog.RezultatEnum.Brak;
                    var czyNaprawialiBledy9 = false;
                    while (wynikDialog9 == BladFiskalizacjiDialog.RezultatEnum.Brak)
                    {
                        czyNaprawialiBledy9 = false;
                        wynikDialog9 = F_wyswietlDialogBladFiskalizacj(komunikat9);
                        if (wynikDialog9 == BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj)
                        {
                            czyNieFiskalizowac = true;
                            czyNaprawialiBledy9 = true;
                        }
                        else if (wynikDialog9 == BladFiskalizacjiDialog.RezultatEnum.AnulujFiskalizacje)
                        {
                            czyNieFiskalizowac = true;
                            m_logikaBiznesowa.F_anulujFiskalizowanieDokumentu();
                        }
                        else
                        {
                            WynikPrzywracaniaPoBledzie wynikNaprawy = F_FSKnaprawPoBledzie();
                            if (wynikNaprawy ==
                                WynikPrzywracaniaPoBledzie.PonowWydrukODicsonaIZgumowania)
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stan.Komunikat);
                                czyNaprawialiBledy9 = true;
                            }
                            else if ((wynikNaprawy & WynikPrzywracaniaPoBledzie.FirmwareWgrany) ==
                                     WynikPrzywracaniaPoBledzie.FirmwareWgrany)
                            {
                                Kontekst.KontekstInstance.StanFiskalizacji = new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok };
                                wynikDialog9 = BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj;
                            }
                            else
                            {
                                wynikDialog9 = BladFiskalizacjiDialog.RezultatEnum.NieFiskalizuj;
                            }
                        }

                    }
                    if (czyNaprawialiBledy9)
                        m_logikaBiznesowa.F_wylaczFiskalizacje();

                    break;
                // The document is marked Brak and fiscalization is switched off without any
                // message. The return value stays false.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NierwinnaAleTerazTak:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    m_logikaBiznesowa.F_wylaczFiskalizacje();
                    break;
                // Differs from the other repair loops: each attempt first prints the daily report.
                // Instead of testing FirmwareWgrany, it tries to reprint the fiscal printout for
                // the same target document.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BrakWgrywaniaFirmware:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat6 = Komunikaty.k51 + " " + Environment.NewLine + stan.Komunikat;
                    var odpowiedzNaCzy6 = PotwierdzenieDialog.RezultatEnum.Brak;
                    var czyNaprawialiB6 = false;
                    while (odpowiedzNaCzy6 == PotwierdzenieDialog.RezultatEnum.Brak)
                    {

                        czyNaprawialiB6 = false;
                        odpowiedzNaCzy6 = F_wyswietlDialogPotwierdzenia(komunikat6);
                        if (odpowiedzNaCzy6 == PotwierdzenieDialog.RezultatEnum.NieFiskalizuj)
                        {
                            czyNieFiskalizowac = true;
                            czyNaprawialiB6 = true;
                        }
                        else
                        {
                            // Runs before every repair attempt, so a repeated pass prints the
                            // daily report again.
                            F_FSKraportDobowy();
                            WynikPrzywracaniaPoBledzie wynikNaprawy = F_FSKnaprawPoBledzie();
                            if (wynikNaprawy ==
                                WynikPrzywracaniaPoBledzie.PonowWydrukODicsonaIZgumowania)
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stan.Komunikat);
                                czyNaprawialiB6 = true;
                            }
                            else
                            {
                                // When the reprint succeeds, the shared state becomes Ok. Either
                                // result ends the loop without setting the return flag.
                                if (F_FSKponowWydrukFiskalny(czyPoprzedni))
                                {
                                    Kontekst.KontekstInstance.StanFiskalizacji = new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok };

                                    odpowiedzNaCzy6 = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                                }
                                else
                                {
                                    odpowiedzNaCzy6 = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                                }
                            }
                        }

                    }
                    if (czyNaprawialiB6)
                        m_logikaBiznesowa.F_wylaczFiskalizacje();
                    break;
                // Same flow as RazWDobezPomiedzyBrakKonfiguracji, with the k47 message.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.RazWDobezCisza:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    String komunikat7 = Komunikaty.k47 + " " + Environment.NewLine + stan.Komunikat;
                    var odpowiedzNaCzy7 = PotwierdzenieDialog.RezultatEnum.Brak;
                    var czyNaprawialiB7 = false;
                    while (odpowiedzNaCzy7 == PotwierdzenieDialog.RezultatEnum.Brak)
                    {
                        czyNaprawialiB7 = false;
                        odpowiedzNaCzy7 = F_wyswietlDialogPotwierdzenia(komunikat7);
                        if (odpowiedzNaCzy7 == PotwierdzenieDialog.RezultatEnum.NieFiskalizuj)
                        {
                            czyNieFiskalizowac = true;
                            czyNaprawialiB7 = true;
                        }
                        else
                        {
                            WynikPrzywracaniaPoBledzie wynikNaprawy = F_FSKnaprawPoBledzie();
                            if (wynikNaprawy ==
                                WynikPrzywracaniaPoBledzie.PonowWydrukODicsonaIZgumowania)
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stan.Komunikat);
                                czyNaprawialiB7 = true;
                            }
                            else if ((wynikNaprawy & WynikPrzywracaniaPoBledzie.FirmwareWgrany) ==
                                     WynikPrzywracaniaPoBledzie.FirmwareWgrany)
                            {
                                Kontekst.KontekstInstance.StanFiskalizacji = new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok };
                                odpowiedzNaCzy7 = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                            }
                            else
                            {
                                odpowiedzNaCzy7 = PotwierdzenieDialog.RezultatEnum.NieFiskalizuj;
                            }
                        }

                    }
                    if (czyNaprawialiB7)
                        m_logikaBiznesowa.F_wylaczFiskalizacje();

                    break;
                // Leaves the document's state as it is and returns false.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.DziesianowePozostalosci:
                    break;
                // Marks the document in memory first, then has the same target recorded as
                // fiscalized in the database.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Fiskalizowany;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Fiskalizowany;
                    F_DBustawDokumentNaZafiskalizowany(czyPoprzedni);
                    break;
                // Both empty-number states show their message, return true and cancel
                // fiscalization of the document. Fiscalization itself stays enabled.
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.FXFskWysylBladWDobiePrzyFaktrzeUlNumerDocelowyJestPusty:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;

                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k153);
                    czyNieFiskalizowac = true;

                    m_logikaBiznesowa.F_anulujFiskalizowanieDokumentu();

                    break;
                case StanFiskalizacjiKlasa.StanFiskalizacjiEnum.FXFskWysylBladWDobiePrzyFaktrzePustyNrUl:
                    if (czyPoprzedni)
                        Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;
                    else
                        Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Brak;

                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k154);
                    czyNieFiskalizowac = true;

                    m_logikaBiznesowa.F_anulujFiskalizowanieDokumentu();

                    break;
                // Any state not listed, such as NieUstawionoStanu, leaves the document as it is
                // and returns false.
                default:
                    czyNieFiskalizowac = false;
                    break;
            }
            return czyNieFiskalizowac;
        }

        /// <summary>
        /// Metoda fiskalizuje ostatnio zapisany dokument.
        /// </summary>
        private void F_fiskalizujOstatnioZapisanyDokument()
        {
            // With no last saved document, nothing happens.
            var kontekst = Kontekst.KontekstInstance;
            var dokument = kontekst.OstatnioZapisanyDokument;
            if (dokument != null)
            {
                if (dokument.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalizowany)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad,
                                          "Ostatnio zapisany dokument został już zafiskalizowany.");
                }
                else
                {
                    // Worked out once before the loop, so every attempt passes the same value.
                    bool idNabywcyDrukowany =
                        dokument.IdNabywcyDrukowany(
                            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy);
                    // Attempt counter. The first call gets 1, and each further pass adds one.
                    int licznik = 0;
                    // The loop has no attempt limit of its own. It stops only through the breaks
                    // below or an exception other than the two caught types.
                    while (true)
                    {
                        licznik++;
                        try
                        {
                            // A SocketException or ArgumentException from the call shows k113 with
                            // the exception text and ends the whole procedure. Other exception
                            // types leave the method.
                            F_FSKfiskalizujPoprzedniDokument(licznik, idNabywcyDrukowany);
                        }
                        catch (SocketException exc)
                        {
                            String komunikat = Komunikaty.k113 + " " + Environment.NewLine + exc.Message;
                            F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                            break;
                        }
                        catch (ArgumentException exc)
                        {
                            String komunikat = Komunikaty.k113 + " " + Environment.NewLine + exc.Message;
                            F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                            break;
                        }
                        // True for FiskalizujFaktury equal to TAK, or for TylkoIndywidualne with a
                        // contractor that is not retail. For example, TylkoIndywidualne with a
                        // null Kontrahent gives false.
                        var czyFiskalizowacFaktury =
                            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury ==
                            ParametrySystemu.FiskalizacjaFaktur.TAK
                            ||
                            (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury ==
                             ParametrySystemu.FiskalizacjaFaktur.TylkoIndywidualne &&
                             dokument.Kontrahent != null && !dokument.Kontrahent.Detaliczny);

                        // For document types that take part in fiscalization, the state that the
                        // call above set is read as is. For other types it is set to
                        // NieUstawionoStanu, which maps to NieZapisuj, so the loop ends.
                        if (!(dokument.Typ == Dokument.TypDokumentuEnum.Paragon ||
                              dokument.Typ == Dokument.TypDokumentuEnum.ParagonWRDA ||
                              (dokument.Typ == Dokument.TypDokumentuEnum.Pragonzn &&
                               !Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujParagony)
                            || (dokument.Typ == Dokument.TypDokumentuEnum.Faktura && czyFiskalizowacFaktury)
                            ))
                        {
                            Kontekst.KontekstInstance.StanFiskalizacji =
                                new StanFiskalizacjiKlasa { StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieUstawionoStanu };
                        }
                        // Read after the possible override, so other document types always see
                        // NieUstawionoStanu here.
                        var stanFiskalizacji = Kontekst.KontekstInstance.StanFiskalizacji;
                        StanZafiskalizowaniaDokumentuEnum stanFiskalizowaniaDokumentu;
                        // Ok maps to Wszystko and NieUstawionoStanu maps to NieZapisuj. Every
                        // other state maps to Brak, which is the only value that lets the loop go
                        // on.
                        if (stanFiskalizacji.StanFiskalizacji ==
                            StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Ok)
                            stanFiskalizowaniaDokumentu = StanZafiskalizowaniaDokumentuEnum.Wszystko;
                        else if (stanFiskalizacji.StanFiskalizacji ==
                                 StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieUstawionoStanu)
                            stanFiskalizowaniaDokumentu = StanZafiskalizowaniaDokumentuEnum.NieZapisuj;
                        else
                            stanFiskalizowaniaDokumentu = StanZafiskalizowaniaDokumentuEnum.Brak;

                        // czyPoprzedni is true, so every state change and dialog targets
                        // OstatnioZapisanyDokument. A true result overrides the mapping with
                        // NieZapisuj.
                        var czyWpisaneNieFiskalizuj = F_ustawStanFiskalizacji(stanFiskalizacji, true);
                        if (czyWpisaneNieFiskalizuj)
                            stanFiskalizowaniaDokumentu = StanZafiskalizowaniaDokumentuEnum.NieZapisuj;
                        // The loop goes on only for Brak with a state other than
                        // NieWykonanoKomendy. For example, a DrivererrFM pass that ends without
                        // the user giving up leaves Brak, so a reprint is tried.
                        if (stanFiskalizowaniaDokumentu != StanZafiskalizowaniaDokumentuEnum.Brak ||
                            stanFiskalizacji.StanFiskalizacji ==
                            StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieWykonanoKomendy)
                            break;
                        try
                        {
                            // Waits 100 ms before asking for the fiscal reprint.
                            Thread.Sleep(100);
                            // A false result starts another fiscalization attempt with the counter
                            // raised by one. A true result reaches the break and ends the
                            // procedure.
                            var wcisnietoKopeFiskalnego = F_FSKponowWydrukFiskalny(true);
                            if (!wcisnietoKopeFiskalnego)
                                continue;
                        }
                        catch (SocketException exc)
                        {
                            // A socket error during the reprint is shown. The break after the
                            // catch then ends the loop.
                            String komunikat = Komunikaty.k113 + " " + Environment.NewLine + exc.Message;
                            F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                        }
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Metoda służy do odczytania stanu nowo zapisywanego dokumentu.
        /// </summary>
        /// <param name="guid">Guid dokumentu.</param>
        public StanSprzedazyDokumentu F_zwrocStanDokumentu(int guid)
        {
            // Returns null when no queue entry has this key.
            if (Kontekst.KontekstInstance.Dokumenty.ContainsKey(guid))
                return Kontekst.KontekstInstance.Dokumenty.GetValue(guid);
            return null;
        }

        /// <summary>
        /// lp is a zero-based position in the order in which Dokumenty enumerates its keys. For
        /// example, with three queued documents, lp 2 switches to the third key. An lp of Count or
        /// more, or a negative one, matches no key and does nothing.
        /// </summary>
        public void F_przelaczBiezacyDokumentLp(int lp)
        {
            if (lp < Kontekst.KontekstInstance.Dokumenty.Count)
            {
                var i = 0;
                foreach (var k in Kontekst.KontekstInstance.Dokumenty.Keys)
                {
                    if (i == lp)
                    {
                        F_przelaczBiezacyDokument(k);
                        return;
                    }
                    i++;
                }
            }
        }

        public void F_przelaczBiezacyDokument(int guid)
        {
            // Switching to the document that is already current does nothing at all, so its
            // snapshot is not refreshed either.
            if (Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu == guid)
                return;//jeżeli chodzi o to samo nie, próbujemy przełączyć i nie ma opcji

            // Every exit after this point calls ResumeLayout, so layout is never left suspended.
            SuspendLayout();
            //zapisanie ustawien obecnego ekranu
            if (Kontekst.KontekstInstance.Dokumenty.ContainsKey(Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu))
                F_zapiszUstawieniaBiezacegoDokumentu(Kontekst.KontekstInstance.Dokumenty.GetValue(Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu));
            // If the target entry is null, the method returns after the leaving document's
            // settings have already been saved, and the current document stays as it was.
            StanSprzedazyDokumentu ustawieniaNowydok = Kontekst.KontekstInstance.Dokumenty.GetValue(guid);

            if (ustawieniaNowydok == null)
            {
                ResumeLayout();
                return;
            }
            // The before-switch event fires while Kontekst still holds the old document. The
            // after-switch event fires once all the new positions have been raised.
            if (PresenterPrzedPrzelaczeniemDokumentu != null)
                PresenterPrzedPrzelaczeniemDokumentu();
            //przepisanie ustawiwan
            Kontekst.KontekstInstance.BiezacyDokument = ustawieniaNowydok.BiezacyDokument;
            // The current client comes from the document's Kontrahent, not from the BiezacyKlient
            // stored in the snapshot.
            Kontekst.KontekstInstance.BiezacyKlient = ustawieniaNowydok.BiezacyDokument.Kontrahent;
            Kontekst.KontekstInstance.BiezacyDokument.Typ = ustawieniaNowydok.BiezacyDokument.Typ;
            Kontekst.KontekstInstance.BiezacyDokumentRabat = ustawieniaNowydok.BiezacyDokumentRabat;
            Kontekst.KontekstInstance.BiezacyTowar = ustawieniaNowydok.BiezacyTowar;
            Kontekst.KontekstInstance.BiezacaIlosc = ustawieniaNowydok.BiezacaIlosc;
            Kontekst.KontekstInstance.BiezacaCena = ustawieniaNowydok.BiezacaCena;
            Kontekst.KontekstInstance.BiezacyOpisPozycji = ustawieniaNowydok.BiezacyOpisPozycji;
            Kontekst.KontekstInstance.BiezacyRabat = ustawieniaNowydok.BiezacyRabat;
            // The manual discount is not part of the snapshot, so it is always cleared on a
            // switch.
            Kontekst.KontekstInstance.BiezacyRabatReczny = null;

            // The business logic gets the document back first. Then each position is restored in
            // order, and PresenterNowaPozycja is raised for each one, so listeners can rebuild the
            // position list.
            m_logikaBiznesowa.F_przywrocDokument(ustawieniaNowydok.BiezacyDokument);

            foreach (var pozycja in ustawieniaNowydok.BiezacyDokument.Pozycje)
            {
                m_logikaBiznesowa.F_przywrocPozycjeNaDokument(pozycja);
                if (PresenterNowaPozycja != null)
                    PresenterNowaPozycja(pozycja);
            }
            if (PresenterPoPrzelaczeniuDokumentu != null)
                PresenterPoPrzelaczeniuDokumentu();
            ResumeLayout();
            // After layout resumes, the customer display shows the reduced pattern.
            F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.ZmniejszonyDoSygnalizacji, null);
        }

        /// <summary>
        /// Metoda dodaje dokument do kolejki, co będzie brane pod uwagę w trakcie sprzeadży.
        /// </summary>
        /// <param name="dokument">Dokument.</param>
        private void F_kolejkujDokument(Dokument dokument)
        {
            // A null document, or one whose key is already queued, is ignored, so an existing
            // snapshot is never overwritten here.
            if (dokument == null)
                return;
            if (Kontekst.KontekstInstance.Dokumenty.ContainsKey(dokument.GuidDokumentu))
                return;
            // The snapshot reads the current Kontekst values, not the dokument argument. It
            // describes dokument only when dokument is already the current document.
            var ustawienia = new StanSprzedazyDokumentu();
            F_zapiszUstawieniaBiezacegoDokumentu(ustawienia);
            Kontekst.KontekstInstance.Dokumenty.Add(dokument.GuidDokumentu, ustawienia);
        }

        /// <summary>
        /// Metoda zapisuje ustawienia biżacego dokumentu, np.: rabaty, claculator, klienta, itp.
        /// </summary>
        /// <param name="ustawienia">Informacje o ustawieniach.</param>
        private void F_zapiszUstawieniaBiezacegoDokumentu(StanSprzedazyDokumentu ustawienia)
        {
            // Stores price, quantity, document, document discount, client, position description,
            // discount and product. The manual discount is not stored, which is why a switch
            // clears it.
            ustawienia.BiezacaCena = Kontekst.KontekstInstance.BiezacaCena;
            ustawienia.BiezacaIlosc = Kontekst.KontekstInstance.BiezacaIlosc;
            ustawienia.BiezacyDokument = Kontekst.KontekstInstance.BiezacyDokument;
            ustawienia.BiezacyDokumentRabat = Kontekst.KontekstInstance.BiezacyDokumentRabat;
            ustawienia.BiezacyKlient = Kontekst.KontekstInstance.BiezacyKlient;
            ustawienia.BiezacyOpisPozycji = Kontekst.KontekstInstance.BiezacyOpisPozycji;
            ustawienia.BiezacyRabat = Kontekst.KontekstInstance.BiezacyRabat;
            ustawienia.BiezacyTowar = Kontekst.KontekstInstance.BiezacyTowar;
        }

        /// <summary>
        /// The document being left for a new one keeps its settings (its discount among them) in its
        /// entry, as on a switch.
        /// </summary>
        private void F_zapiszUstawieniaOpuszczanegoDokumentu()
        {
            // Only refreshes an entry that already exists. A document that was never queued gets
            // no entry here.
            if (Kontekst.KontekstInstance.BiezacyDokument != null && Kontekst.KontekstInstance.Dokumenty.ContainsKey(Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu))
                F_zapiszUstawieniaBiezacegoDokumentu(Kontekst.KontekstInstance.Dokumenty.GetValue(Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu));
        }

        /// <summary>
        /// Metoda anuluje dokument.
        /// </summary>
        /// <param name="dokument">Anulowany dokument.</param>
        private void F_anulujDokument(Dokument dokument)
        {
            // Takes each position's quantity off the shared per-product counter, keyed by
            // Towar.Id, before the document leaves the queue.
            foreach (var pozycja in dokument.Pozycje)
                Dokument.IlosciZakupionychTowarow[pozycja.Towar.Id] -= pozycja.Ilosc;
            // The removal and the cancel event both use BiezacyDokument, not the dokument
            // argument.
            F_usunBiezacyDokumentZKolejki();
            if (PresenterAnulowanoDokument != null)
                PresenterAnulowanoDokument(Kontekst.KontekstInstance.BiezacyDokument);
            // With an empty queue a new document is started. Otherwise the last key in enumeration
            // order becomes current.
            if (Kontekst.KontekstInstance.Dokumenty.Count == 0)
                F_rozpocznijNowyDokument();
            else
                F_przelaczBiezacyDokumentLp(Kontekst.KontekstInstance.Dokumenty.Count - 1);
        }

        /// <summary>
        /// Metoda usuwa dokument z kolejki.
        /// </summary>
        private void F_usunBiezacyDokumentZKolejki()
        {
            var guid = Kontekst.KontekstInstance.BiezacyDokument.GuidDokumentu;
            if (Kontekst.KontekstInstance.Dokumenty.ContainsKey(guid))
                Kontekst.KontekstInstance.Dokumenty.Remove(guid);
        }

        /// <summary>
        /// Wykonuje wydruk dokumentu w formie tekstowej wolną od logiki biznesowej.
        /// </summary>
        public void F_wydrukujTekstowoBiezacyDokument()
        {
            // With no text printer configured, the k83 error is shown and nothing is printed.
            if (Urzadzenia.Urzadzenia.DrukarkaTekstowa == null)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Blad,
                                      Komunikaty.k83);
            }
            else
            {
                var dokument = Kontekst.KontekstInstance.BiezacyDokument;
                TypWzorcaTekstowegoEnum typWzorca;
                // Faktura picks the simplified or the full template by CzyUproszczona. Paragon and
                // ParagonWRDA have their own templates. Any other type picks NonPragonzn when it
                // has a contractor and Pragonzn when it does not.
                if (dokument.Typ == Dokument.TypDokumentuEnum.Faktura)
                    typWzorca = dokument.CzyUproszczona ? TypWzorcaTekstowegoEnum.FakturaUproszczona : TypWzorcaTekstowegoEnum.Faktura;
                else if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
                    typWzorca = TypWzorcaTekstowegoEnum.Paragon;
                else if (dokument.Typ == Dokument.TypDokumentuEnum.ParagonWRDA)
                    typWzorca = TypWzorcaTekstowegoEnum.ParagonWRDA;
                else if (dokument.Kontrahent != null)
                    typWzorca = TypWzorcaTekstowegoEnum.NonPragonzn;
                else
                    typWzorca = TypWzorcaTekstowegoEnum.Pragonzn;


                // If the workstation has no template for the chosen type, the k84 error is shown
                // instead.
                if (!Kontekst.KontekstInstance.Stanowisko.WzorceWydrukowTekstowych.ContainsKey(typWzorca))
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad,
                                          Komunikaty.k84);
                }
                else
                {
                    var wzorzec = Kontekst.KontekstInstance.Stanowisko.WzorceWydrukowTekstowych[typWzorca];
                    var sklep = Kontekst.KontekstInstance.Sklep;
                    var walutaGlowna = Kontekst.KontekstInstance.WalutaGlowna;
                    var pracownik = Kontekst.KontekstInstance.BiezacyPracownik;
                    // This changes the document itself: its currency is set to the main currency
                    // and its payments are recalculated before the print data is built.
                    dokument.Waluta = Kontekst.KontekstInstance.WalutaGlowna;
                    dokument.WyliczPlatnosci(false, false);
                    var dane = m_wzorzecHandler.F_budujDaneDokumentu(typWzorca, dokument, sklep, walutaGlowna, pracownik);

                    var informacjaDoWydruku = m_wzorzecHandler.F_preparujWydruk(wzorzec, Urzadzenia.Urzadzenia.DrukarkaTekstowa.Ustawienia, dane);
                    // The printer object is created on first use from the printer settings of that
                    // moment, and is reused for later printouts.
                    if (m_drukarkaTekstowa == null)
                    {
                        m_drukarkaTekstowa = new DrukarkaTekstowa(Urzadzenia.Urzadzenia.DrukarkaTekstowa.Ustawienia.Drukarka);
                    }
                    // Prints the same prepared data LiczbaKopii times. A value of zero or less
                    // prints nothing.
                    for (var i = 0; i < wzorzec.LiczbaKopii; i++)
                        m_drukarkaTekstowa.F_wydrukujTekstowo(informacjaDoWydruku);
                }
            }
        }
    }
}
