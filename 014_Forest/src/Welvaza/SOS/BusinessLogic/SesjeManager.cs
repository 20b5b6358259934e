/*
 * Handles cash-register sessions by passing calls on to DbAPI, adding the logged-in user's id when
 * a session is opened, closed or closed for a user. ZwrocDaneSesji reloads a session and can keep
 * a difference value the caller has already set. RozliczManko books that difference as a single
 * PLN cash settlement. The packaging (Opakowania) queries turn an optional session into a nullable
 * id for the database calls.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Obiekty.BilansOpakowan;
using SOSDataProvider;

namespace Forest.SOS.BusinessLogic
{
    public class SesjeManager
    {
        private DbAPI m_dbapi;
        private SubiektSprintZarzadzanie m_zarzadzanie;

        public SesjeManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            this.m_zarzadzanie = zarzadzanie;
            this.m_dbapi = dbapi;
        }


        public List<Sesja> ZwrocListeSesji(Uzytkownik uzytkownik, Sesja.StatusSesjiSOS stan, DateTime? dataOd, DateTime? dataDo)
        {
            return m_dbapi.ZwrocListeSesji(uzytkownik, stan, dataOd, dataDo);
        }

        public int NowaSesja(Uzytkownik uzytkownik, StanowiskoUstawienia stanowiskoUstawienia, List<FormaPlatnosci> bilansOtwarcia)
        {
            // The session belongs to uzytkownik, while the logged-in user's id is passed on as the
            // one performing the operation.
            return m_dbapi.OtworzSesje(uzytkownik, stanowiskoUstawienia, bilansOtwarcia, m_zarzadzanie.ZalogowanyUzytkownik.Id);
        }

        public void NaprawSesje(object uzytkownik)
        {
            // The argument is cast to Uzytkownik, so any other type throws InvalidCastException.
            m_dbapi.NaprawSesje((Uzytkownik)uzytkownik);
        }

        public void ZakonczSesje(int idsesji, List<FormaPlatnosci> bilansZamkniecia)
        {
            m_dbapi.ZakonczSesje(idsesji, m_zarzadzanie.ZalogowanyUzytkownik.Id, bilansZamkniecia);
        }

        public Sesja ZwrocDaneSesji(Sesja sesja)
        {
            Sesja s = m_dbapi.ZwrocDaneSesji(sesja.Id);
            // The database copy is returned, but a difference the caller has already set overrides
            // the one loaded from the database.
            if (sesja.BilansRoznicowyUstawiony)
            {
                s.dec_BilansSumaRoznica = sesja.dec_BilansSumaRoznica;
            }
            return s;
        }

        public void ZamknijSesjeUzytkownika(Uzytkownik uzytkownik)
        {
            m_dbapi.ZamknijSesjeUzytkownika(uzytkownik, m_zarzadzanie.ZalogowanyUzytkownik.Id);
        }

        public void RozliczManko(Sesja s, Uzytkownik zamykajacy, int? idKasy)
        {
            // The sign picks the description: negative means "Dopłata" (pay in), while zero or
            // positive means "Wypłata" (pay out).
            decimal bilansMinusRoznica = s.dec_BilansSumaRoznica;

            string opisRozliczenia = string.Empty;

            if (s.Operator != null)
            {
                opisRozliczenia = bilansMinusRoznica < 0 ? string.Format("Dopłata różnicy dla sesji użytkownika {0}", s.Operator.ImieNazwisko) :
                    string.Format("Wypłata różnicy dla sesji użytkownika {0}", s.Operator.ImieNazwisko);
            }
            else
            {
                opisRozliczenia = bilansMinusRoznica < 0 ? "Dopłata różnicy" :
                    "Wypłata różnicy";
            }

            List<FormaPlatnosci> formyPlatnosci = m_dbapi.ZwrocListeFormPlatnosci();
            FormaPlatnosci formaPlatnosci = null;
            // The first PLN cash payment form is used. If none exists, nothing is posted and the
            // method returns silently.
            foreach (FormaPlatnosci fp in formyPlatnosci)
            {
                if (fp.Waluta != null && fp.Waluta.Symbol.Equals("PLN") && fp.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Gotowka)
                {
                    formaPlatnosci = fp;
                    break;
                }
            }

            if (formaPlatnosci != null)
            {
                Nominal n = new Nominal();
                n.FormaPlatnosci = formaPlatnosci;
                // The difference is negated. For example, a difference of -50 gives a Kwota of 50
                // with a multiplier of 1, and a difference of 30 gives -30.
                n.Kwota = -bilansMinusRoznica;
                n.Mnoznik = 1;
                List<Nominal> lista = new List<Nominal>();
                lista.Add(n);

                m_dbapi.F_wprowadzRozliczenieKasowe(s.Id, lista, zamykajacy, opisRozliczenia, idKasy);
            }
            
        }

        public List<OpakowaniaGrupa> Opakowania_GrupowanieTypemDokumentu(Sesja sesja, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            // A null session is passed on as a null id instead of being dereferenced, and the same
            // applies in the three methods below.
            return m_dbapi.Opakowania_ZwrocGrupowaneTypyDokumentow(sesja == null ? null : (int?)sesja.Id, typDokumentu, dataPocz, dataKon, typOperacji);
        }

        public List<OpakowaniaGrupa> Opakowania_GrupowanieTowarami(Sesja sesja, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            return m_dbapi.Opakowania_ZwrocGrupowaneTowary(sesja == null ? null : (int?)sesja.Id, typDokumentu, dataPocz, dataKon, typOperacji);
        }

        public List<PozycjaOpakowania> Opakowania_Pozycje(Sesja sesja, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            return m_dbapi.Opakowania_ZwrocPozycje(sesja == null ? null : (int?)sesja.Id, typDokumentu, dataPocz, dataKon, typOperacji);
        }

        public PodsumowanieBilansu Opakowania_Podsumowanie(Sesja sesja, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon)
        {
            return m_dbapi.Opakowania_ZwrocPodsumowanie(sesja == null ? null : (int?)sesja.Id, typDokumentu, dataPocz, dataKon);
        }
    }
}
