/*
 * Routes the presenter's data requests to the business logic and keeps the shared client list and
 * documents in step with them. Most methods call F_zwrocDane with a MetodyLogikiEnum key, an
 * argument list and a wait value, then either drop the result or cast element 0 of the returned
 * list. The add and edit methods for clients first run a NIP duplicate check whose strictness
 * comes from the KontrolaNIP setting. The outcome leads to an error dialog, a yes/no confirmation
 * or plain acceptance, and only an accepted change reaches F_zwrocDane and then
 * Kontekst.KontekstInstance.ListaPodmiotow. Document-state methods update BiezacyDokument or
 * OstatnioZapisanyDokument in Kontekst, so their call order matters.
 */
using Forest.Kontrolki.Final.Inne;
using Forest.LogikaBiznesowa;
using Forest.Obiekty;
using Forest.Ustawienia;
using Forest.Urzadzenia;
using Forest.Urzadzenia.ObiektyUstawien;
using System;
using Forest.Common.DB;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Forest.Presenter.Base
{
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// Decides how a NIP duplicate should be handled for podmiot, returning NieSprawdzaj,
        /// Kontroluj or Blokuj. The setting picks one of three conditions (always, only when the
        /// NIP is filled in, only when the client is not Detaliczny) and one of two outcomes. Any
        /// setting value the switch does not list leaves the NieSprawdzaj default.
        /// </summary>
        private Presenter.SprawdzanieNIP F_DBKontrolaNIP(Forest.Obiekty.Podmiot podmiot, bool sprawdzajId)
        {
            // The setting is read on every call, so a changed KontrolaNIP takes effect on the next
            // check without restarting the presenter.
            ParametrySystemu.TypKontroliNIP typKontroliNIP = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.KontrolaNIP;
            Presenter.SprawdzanieNIP flaga = Presenter.SprawdzanieNIP.NieSprawdzaj;
            // When the check is switched off, the method returns before the client list is
            // fetched.
            if (typKontroliNIP != ParametrySystemu.TypKontroliNIP.Wyłączona)
            {
                // The full client list is fetched here, and the duplicate search runs against it.
                // sprawdzajId is passed through unchanged to CzyIstniejePodmiotZNIPem.
                List<Forest.Obiekty.Podmiot> podmioty = Forest.Obiekty.Kontekst.IPresenter.F_DBzwrocKlientow(true);
                // All six cases share one shape: a guard, then the existence test, then the flag.
                // Example: with BlokujNIPjesliWypełnione and a null or empty podmiot.NIP, the &&
                // short-circuits, the lookup never runs and the result stays NieSprawdzaj.
                switch (typKontroliNIP)
                {
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIP:
                        if (Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIPjesliWypełnione:
                        if (!string.IsNullOrEmpty(podmiot.NIP) && Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    // A retail (Detaliczny) client is never checked under this setting, whatever
                    // its NIP.
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIPprzyFirmie:
                        if (!podmiot.Detaliczny && Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    // The Blokuj cases mirror the Kontroluj cases above with the same guards. Only
                    // the resulting flag differs, and callers turn that flag into a hard refusal
                    // instead of a question.
                    case ParametrySystemu.TypKontroliNIP.BlokujNIP:
                        if (Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.BlokujNIPjesliWypełnione:
                        if (!string.IsNullOrEmpty(podmiot.NIP) && Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.BlokujNIPprzyFirmie:
                        if (!podmiot.Detaliczny && Presenter.CzyIstniejePodmiotZNIPem(podmioty, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                }
            }
            // Both the switched-off path and a miss in every case reach here with NieSprawdzaj,
            // which callers treat as permission to save.
            return flaga;
        }

        /// <summary>
        /// Works like the overload above, except that the client whose Id equals podmiotStary.Id is
        /// first removed from the search. An edited client is therefore not reported as a duplicate
        /// of its own stored record.
        /// </summary>
        private Presenter.SprawdzanieNIP F_DBKontrolaNIP(Forest.Obiekty.Podmiot podmiot, Forest.Obiekty.Podmiot podmiotStary, bool sprawdzajId)
        {
            ParametrySystemu.TypKontroliNIP typKontroliNIP = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.KontrolaNIP;
            Presenter.SprawdzanieNIP flaga = Presenter.SprawdzanieNIP.NieSprawdzaj;
            if (typKontroliNIP != ParametrySystemu.TypKontroliNIP.Wyłączona)
            {
                // The filter compares by Id, not by reference. The lambda reads podmiotStary.Id
                // for each fetched client, so a null podmiotStary throws as soon as the list has
                // any entry. Example: if the stored clients have Ids 3, 7 and 9 and
                // podmiotStary.Id is 7, only 3 and 9 are searched.
                List<Forest.Obiekty.Podmiot> list = Forest.Obiekty.Kontekst.IPresenter.F_DBzwrocKlientow(true).Where<Forest.Obiekty.Podmiot>((Func<Forest.Obiekty.Podmiot, bool>)(p => p.Id != podmiotStary.Id)).ToList<Forest.Obiekty.Podmiot>();
                switch (typKontroliNIP)
                {
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIP:
                        if (Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIPjesliWypełnione:
                        if (!string.IsNullOrEmpty(podmiot.NIP) && Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.KontrolujNIPprzyFirmie:
                        if (!podmiot.Detaliczny && Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Kontroluj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.BlokujNIP:
                        if (Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.BlokujNIPjesliWypełnione:
                        if (!string.IsNullOrEmpty(podmiot.NIP) && Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                    case ParametrySystemu.TypKontroliNIP.BlokujNIPprzyFirmie:
                        if (!podmiot.Detaliczny && Presenter.CzyIstniejePodmiotZNIPem(list, podmiot, sprawdzajId))
                        {
                            flaga = Presenter.SprawdzanieNIP.Blokuj;
                            break;
                        }
                        break;
                }
            }
            return flaga;
        }

        /// <summary>
        /// A shorthand that passes sprawdzajId as false. The add path uses it.
        /// </summary>
        private Presenter.SprawdzanieNIP F_DBKontrolaNIP(Forest.Obiekty.Podmiot podmiot)
        {
            return this.F_DBKontrolaNIP(podmiot, false);
        }

        /// <summary>
        /// A shorthand for the edit path, also with sprawdzajId false.
        /// </summary>
        private Presenter.SprawdzanieNIP F_DBKontrolaNIP(Forest.Obiekty.Podmiot podmiot, Forest.Obiekty.Podmiot podmiotStary)
        {
            return this.F_DBKontrolaNIP(podmiot, podmiotStary, false);
        }

        

        /// <summary>
        /// Saves an edited client and returns false only when the NIP check blocks the save or the
        /// user declines the confirmation. The return value does not reflect the outcome of the
        /// F_zwrocDane call, which is ignored.
        /// </summary>
        public bool F_DBpoprawKontrahenta(Forest.Obiekty.Podmiot podmiotStary, Forest.Obiekty.Podmiot podmiotNowy)
        {
            // podmiotStary is passed so that the client's own record is left out of the duplicate
            // search.
            Presenter.SprawdzanieNIP sprawdzanieNip = this.F_DBKontrolaNIP(podmiotNowy, podmiotStary);
            bool flag = false;
            // flag becomes true only for NieSprawdzaj, or for Kontroluj when the dialog returns
            // Tak. With Blokuj, the error dialog is shown and flag stays false.
            switch (sprawdzanieNip)
            {
                case Presenter.SprawdzanieNIP.Blokuj:
                    this.F_wyswietlDialogBledu(Presenter.TypBleduEnum.Informacja, Komunikaty.s45);
                    break;
                case Presenter.SprawdzanieNIP.Kontroluj:
                    PotwierdzenieDialog.RezultatEnum rezultatEnum = this.F_wyswietlDialogPotwierdzenia(Komunikaty.s46);
                    if (rezultatEnum == PotwierdzenieDialog.RezultatEnum.Tak)
                    {
                        flag = true;
                        break;
                    }
                    break;
                case Presenter.SprawdzanieNIP.NieSprawdzaj:
                    flag = true;
                    break;
            }
            if (!flag)
                return false;
            // The logic call runs before the cached list is touched, so the cache is changed only
            // after the call returns without throwing.
            this.F_zwrocDane(Presenter.MetodyLogikiEnum.poprawKontrahenta, new List<object>()
            {
        (object) podmiotNowy
            }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Contains and Remove use the list's own equality for Podmiot, so the old entry is
            // removed only if it matches podmiotStary under that equality.
            if (Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow.Contains(podmiotStary))
                Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow.Remove(podmiotStary);
            // If any remaining entry already has podmiotNowy's Id, the method returns without
            // adding, and that existing object stays in the cache as it is. Example: when old and
            // new both have Id 7 and the old one was removed, no Id 7 is left, so podmiotNowy is
            // appended.
            foreach (Forest.Obiekty.Podmiot podmiot in Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow)
            {
                if (podmiot.Id == podmiotNowy.Id)
                    return true;
            }
            Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow.Add(podmiotNowy);
            return true;
        }

        /// <summary>
        /// Adds a new client through the same gate-and-save sequence as the edit method, but the
        /// duplicate search covers every stored client.
        /// </summary>
        public bool F_DBdodajKontrahenta(Forest.Obiekty.Podmiot podmiot)
        {
            // No client is excluded here, because a new record has no stored copy that could match
            // itself.
            Presenter.SprawdzanieNIP sprawdzanieNip = this.F_DBKontrolaNIP(podmiot);
            bool flag = false;
            switch (sprawdzanieNip)
            {
                case Presenter.SprawdzanieNIP.Blokuj:
                    this.F_wyswietlDialogBledu(Presenter.TypBleduEnum.Informacja, Komunikaty.s45);
                    break;
                case Presenter.SprawdzanieNIP.Kontroluj:
                    PotwierdzenieDialog.RezultatEnum rezultatEnum = this.F_wyswietlDialogPotwierdzenia(Komunikaty.s46);
                    if (rezultatEnum == PotwierdzenieDialog.RezultatEnum.Tak)
                    {
                        flag = true;
                        break;
                    }
                    break;
                case Presenter.SprawdzanieNIP.NieSprawdzaj:
                    flag = true;
                    break;
            }
            if (!flag)
                return false;
            // The save is requested under the wprowadzKontrahenta key. The result is discarded,
            // and true is returned below whenever the gate passed.
            this.F_zwrocDane(Presenter.MetodyLogikiEnum.wprowadzKontrahenta, new List<object>()
            {
        (object) podmiot
            }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
            // The Id check stops a second entry from being cached when the list already holds a
            // client with this Id. In that case the cached object is not replaced by podmiot.
            foreach (Forest.Obiekty.Podmiot podmiot1 in Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow)
            {
                if (podmiot1.Id == podmiot.Id)
                    return true;
            }
            Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow.Add(podmiot);
            return true;
        }

        /// <summary>
        /// The third gate-and-save method. It differs from the add method only in passing
        /// sprawdzajId as true and in using the zmienKontrahenta key.
        /// </summary>
        public bool F_DBZmienKontrahenta(Forest.Obiekty.Podmiot podmiot)
        {
            // No client is excluded from the search here. Whatever sprawdzajId changes happens
            // inside CzyIstniejePodmiotZNIPem.
            Presenter.SprawdzanieNIP sprawdzanieNip = this.F_DBKontrolaNIP(podmiot, true);
            bool flag = false;
            switch (sprawdzanieNip)
            {
                case Presenter.SprawdzanieNIP.Blokuj:
                    this.F_wyswietlDialogBledu(Presenter.TypBleduEnum.Informacja, Komunikaty.s45);
                    break;
                case Presenter.SprawdzanieNIP.Kontroluj:
                    PotwierdzenieDialog.RezultatEnum rezultatEnum = this.F_wyswietlDialogPotwierdzenia(Komunikaty.s46);
                    if (rezultatEnum == PotwierdzenieDialog.RezultatEnum.Tak)
                    {
                        flag = true;
                        break;
                    }
                    break;
                case Presenter.SprawdzanieNIP.NieSprawdzaj:
                    flag = true;
                    break;
            }
            if (!flag)
                return false;
            this.F_zwrocDane(Presenter.MetodyLogikiEnum.zmienKontrahenta, new List<object>()
            {
        (object) podmiot
            }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
            // As in the add method, a cached entry with the same Id is left in place, and podmiot
            // is added only when no such entry exists.
            foreach (Forest.Obiekty.Podmiot podmiot1 in Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow)
            {
                if (podmiot1.Id == podmiot.Id)
                    return true;
            }
            Forest.Obiekty.Kontekst.KontekstInstance.ListaPodmiotow.Add(podmiot);
            return true;
        }

        /// <summary>
        /// The methods from here on pass a fixed key and a boxed argument list to F_zwrocDane and
        /// cast element 0. If the returned list is empty, indexing it throws. If the element has a
        /// different type, the cast throws InvalidCastException.
        /// </summary>
        public System.Drawing.Bitmap F_DBzwrocZdjecieTowaru(int? idTowaru)
        {
            return (System.Drawing.Bitmap)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zdjecieTowaru, new List<object>()
      {
        (object) idTowaru
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        /// <summary>
        /// The three TrybWyszukiwania getters differ only in the MetodyLogikiEnum key they send.
        /// </summary>
        public List<TrybWyszukiwania> F_DBzwrocTrybyWyszukiwaniaTowarow()
        {
            return (List<Forest.Obiekty.TrybWyszukiwania>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocTrybyWyszukiwaniaTowarow, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public List<TrybWyszukiwania> F_DBzwrocFiltryTowarow()
        {
            return (List<Forest.Obiekty.TrybWyszukiwania>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocFiltryTowarowe, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public List<TrybWyszukiwania> F_DBzwrocTrybyWyszukiwaniaKlientow()
        {
            return (List<Forest.Obiekty.TrybWyszukiwania>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocTrybyWyszukiwaniaKlientow, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        /// <summary>
        /// These void loaders only trigger the logic call and hand nothing back to the caller.
        /// </summary>
        public void F_DBpobierzWszystkieUprawnienia()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzWszystkieUprawnienia, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBpobierzZapytaniaSQL()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzZapytaniaSQL, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBpobierzParametrySystemu()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzParametrySystemu, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBpobierzFormyPlatnosci()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzFormyPlatnosci, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Unlike the methods around it, this one passes a fixed 1000 as the last argument of
        /// F_zwrocDane instead of m_domyslnyCzasBezwladnosciDialoguPobierania. The arguments go in
        /// as wymuszajPobieranieZBazy followed by programId, and that order is the one the logic
        /// side receives.
        /// </summary>
        public List<Forest.Obiekty.Towar> F_pobierzTowaryZCenamiZProgramu(bool wymuszajPobieranieZBazy, int programId)
        {
            return (List<Forest.Obiekty.Towar>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzTowaryZCenamiZProgramu, new List<object>()
      {
        (object) wymuszajPobieranieZBazy,
        (object) programId
          }, 1000)[0];
        }

        /// <summary>
        /// The three nominal-list methods send their data under different keys. The cash-settlement
        /// variant also sends the approving user, remarks and a nullable till Id, in that order.
        /// </summary>
        public void F_DBwprowadzBilansOtwarcia(List<Forest.Obiekty.Nominal> listaNominalow)
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.bilansOtwarciaNominaly, new List<object>()
      {
        (object) listaNominalow
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBwprowadzRozliczenieKasowe(List<Forest.Obiekty.Nominal> listaNominalow, Forest.Obiekty.Uzytkownik zatwierdzajacy, string uwagi, int? idKasy)
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobranieKasowe, new List<object>()
      {
        (object) listaNominalow,
        (object) zatwierdzajacy,
        (object) uwagi,
        (object) idKasy
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBwprowadzBilansZamkniecia(List<Forest.Obiekty.Nominal> listaNominalow)
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.bilansZamknieciaNominaly, new List<object>()
      {
        (object) listaNominalow
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBpobierzDzialyIKategorieTowarow()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.dzialyIKategorie, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public List<int> F_DBzwrocTowaryZKategorii(Forest.Obiekty.Kategoria kategoria)
        {
            return (List<int>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocTowaryZKategorii, new List<object>()
      {
        (object) kategoria
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        /// <summary>
        /// Calls m_logikaBiznesowa directly rather than through F_zwrocDane. The Wynik it reports
        /// through its out parameter is not examined.
        /// </summary>
        public List<int> F_DBzwrocTowaryZFiltra(TrybWyszukiwania filtr)
        {
            Wynik w;
            return this.m_logikaBiznesowa.F_zwrocTowaryZFiltra(filtr, out w);
        }

        public List<WzorzecTekstowy> F_DBzwrocWzorceWydrukow()
        {
            return (List<Forest.Obiekty.WzorzecTekstowy>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocWzorceWydrukow, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public List<GrupaTowaru> F_DBpobierzGrupyTowarow()
        {
            return (List<GrupaTowaru>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.grupyTowarow, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public void F_DBpobierzGrupyKontrahentow()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocGrupyKontrahentow, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBzalogujOtwarcieSzuflady()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.zalogujOtwarcieSzuflady, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public bool F_DBczyFormyPlatnosciAktualne()
        {
            return (bool)this.F_zwrocDane(Presenter.MetodyLogikiEnum.czyFormyPlatnosciAktualne, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public void F_DBnaprawDokumenty()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.naprawDokumenty, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public bool F_DBczyCennikiAktualne()
        {
            return (bool)this.F_zwrocDane(Presenter.MetodyLogikiEnum.czyCennikiAktualne, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public bool F_DBczyParagonPowiazanyZFDetaliczna(int paragonId)
        {
            return (bool)this.F_zwrocDane(Presenter.MetodyLogikiEnum.czyParagonPowiazanyZFDetaliczna, new List<object>()
      {
        (object) paragonId
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public List<PredefiniowanaIlosc> F_DBzwrocPredefiniowaneIlosci()
        {
            return (List<Forest.Obiekty.PredefiniowanaIlosc>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.ilosci, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public void F_DBpobierzDaneWojewodztw()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocDaneWojewodztw, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBpobierzDanePromocji()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocDanePromocji, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Marks a document as fiscalised both locally and through the logic layer. czyPoprzedni
        /// selects OstatnioZapisanyDokument when true and BiezacyDokument when false.
        /// </summary>
        public void F_DBustawDokumentNaZafiskalizowany(bool czyPoprzedni = false)
        {
            // The chosen document must be non-null, because its Typ is read before any check.
            Dokument.TypDokumentuEnum typDokumentuEnum = czyPoprzedni ? Forest.Obiekty.Kontekst.KontekstInstance.OstatnioZapisanyDokument.Typ : Forest.Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Typ;
            // Only the VatDetaliczny and Detaliczny types go further. For any other type the
            // method returns without a local change or a logic call.
            if (typDokumentuEnum != Dokument.TypDokumentuEnum.VatDetaliczny && typDokumentuEnum != Dokument.TypDokumentuEnum.Detaliczny)
                return;
            // The local StanFiskalizacji is set before the logic call. If F_zwrocDane throws, the
            // in-memory document stays marked.
            if (czyPoprzedni)
                Forest.Obiekty.Kontekst.KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
            else
                Forest.Obiekty.Kontekst.KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
            // Only the boolean is sent, not the document itself, so the logic side receives no
            // document reference from this method.
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.ustawDokumentNaZafiskalizowany, new List<object>()
      {
        (object) czyPoprzedni
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// After the logic call, the given document becomes OstatnioZapisanyDokument. A later
        /// F_DBustawDokumentNaZafiskalizowany(true) then acts on this document.
        /// </summary>
        public void F_DBustawDokumentNaZakonczony(Dokument dokument)
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.ustawDokumentNaZakonczony, new List<object>()
      {
        (object) dokument
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania);
            Forest.Obiekty.Kontekst.KontekstInstance.OstatnioZapisanyDokument = dokument;
        }

        public void F_DBanulujBiezacyDokument()
        {
            List<object> metodyLogikiEnum = this.F_zwrocDane(Presenter.MetodyLogikiEnum.anulujBiezacyDokument, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public DrukarkaFiskalnaUstawienia F_DBzwrocUstawieniaDrukarkiFiskalnej()
        {
            return (DrukarkaFiskalnaUstawienia)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocUstawieniaDrukarkiFiskalnej, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public WagaUstawienia F_DBzwrocUstawieniaWagi()
        {
            return (WagaUstawienia)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocUstawieniaWagi, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public CzytnikRSUstawienia F_DBzwrocUstawieniaCzytnikaRS()
        {
            return (CzytnikRSUstawienia)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocUstawieniaCzytnikaRS, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public WyswietlaczUstawienia F_DBzwrocUstawieniaWyswietlacza()
        {
            return (WyswietlaczUstawienia)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocUstawieniaWyswietlacza, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public DrukarkaTekstowaUstawienia F_DBzwrocUstawieniaDrukarkiTekstowej()
        {
            return (DrukarkaTekstowaUstawienia)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocUstawieniaDrukarkiTekstowej, new List<object>(), this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        public List<Forest.Obiekty.Towar> F_DBpobierzTowaryZBiezacymiCenami(bool wymuszajPobieranieZBazy)
        {
            return (List<Forest.Obiekty.Towar>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.pobierzTowaryZBiezacymiCenami, new List<object>()
      {
        (object) wymuszajPobieranieZBazy
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        /// <summary>
        /// Returns the result as text. A result that is not a string turns into null through the as
        /// cast.
        /// </summary>
        public string F_DBzwrocPrzewidywanyStanKasy(int idSesji)
        {
            string str = this.F_zwrocDane(Presenter.MetodyLogikiEnum.przewidywanyStanKasy, new List<object>()
      {
        (object) idSesji
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0] as string;
            // A null or empty result is replaced by a fixed message, so callers always receive a
            // non-empty string.
            if (string.IsNullOrEmpty(str))
                str = "Kasa jest pusta";
            return str;
        }

        public List<Pozycja> F_DBzwrocPozycjeDokumentu(Dokument dokument)
        {
            return (List<Forest.Obiekty.Pozycja>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.zwrocPozycjeDokumentu, new List<object>()
      {
        (object) dokument
      }, this.m_domyslnyCzasBezwladnosciDialoguPobierania)[0];
        }

        /// <summary>
        /// Uses no explicit timestamp and takes the look-back in days from the OkresZwroty system
        /// parameter.
        /// </summary>
        public List<Dokument> F_ZwrocListeParagonow()
        {
            return this.F_ZwrocListeParagonow(new DateTime?(), Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OkresZwroty);
        }

        /// <summary>
        /// When timestamp is given, okres is ignored. When it is null, the cutoff is the current
        /// time minus okres whole days, with the time of day kept. Example: okres 14 at 10:30 gives
        /// 10:30 fourteen days earlier. This call passes 0 as the last F_zwrocDane argument.
        /// </summary>
        public List<Dokument> F_ZwrocListeParagonow(DateTime? timestamp, int okres)
        {
            // A negative okres moves the computed cutoff into the future.
            return (List<Dokument>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.listaParagonow, new List<object>()
      {
        (object) (timestamp ?? DateTime.Now - new TimeSpan(okres, 0, 0, 0, 0))
      }, 0)[0];
        }

        /// <summary>
        /// Same pattern as F_ZwrocListeParagonow, but the look-back comes from the
        /// OkresFakturyDetaliczne parameter.
        /// </summary>
        public List<Dokument> F_ZwrocListeParagonowDlaFakturyDetalicznej()
        {
            return this.F_ZwrocListeParagonowDlaFakturyDetalicznej(new DateTime?(), Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OkresFakturyDetaliczne);
        }

        public List<Dokument> F_ZwrocListeParagonowDlaFakturyDetalicznej(
          DateTime? timestamp,
          int okres)
        {
            // AddDays(-okres) gives the same cutoff as the TimeSpan subtraction used for the
            // returns list. Example: okres 30 means thirty days before now. This call also passes
            // 0 as the last argument and casts element 0 to a document list.
            return (List<Dokument>)this.F_zwrocDane(Presenter.MetodyLogikiEnum.listaParagonowDlaFakturyDetalicznej, new List<object>()
      {
        (object) (timestamp ?? DateTime.Now.AddDays((double) -okres))
      }, 0)[0];
        }
    }
}
