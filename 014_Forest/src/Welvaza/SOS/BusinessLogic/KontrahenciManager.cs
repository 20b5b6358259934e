/*
 * Keeps a filtered, searchable list of contractors (Podmiot) loaded through DbAPI, and fills in
 * one contractor's details and code/card on request. ZwrocListeKontrahentow caches work across
 * calls. It reloads the full dictionary only when the filters change or a refresh is forced, then
 * reruns the id search only when the data was reloaded or the search key or mode changed. The
 * final list is the search's ids matched against that dictionary. The fields starting at
 * m_Wszystkie hold that shared cache and the arguments of the previous call.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using SOSDataProvider;
using Forest.Synchronizacja.Wspolne;

namespace Forest.SOS.BusinessLogic
{
    public class KontrahenciManager
    {
        private DbAPI m_dbapi;
        private SubiektSprintZarzadzanie m_zarzadzanie;

        /// <summary>
        /// Contractors for the last filter set, keyed by id; m_Wybrane is the last returned
        /// selection drawn from it.
        /// </summary>
        private Dictionary<int?, Podmiot> m_Wszystkie;
        private List<Podmiot> m_Wybrane;
        /// <summary>
        /// Arguments of the previous call, compared on the next call to decide what must be
        /// reloaded.
        /// </summary>
        private int? m_grupaId;
        private int? m_cechaId;
        private int? m_cennikId;
        private bool? m_indywidualni;
        private bool? m_formaUproszczona;
        private bool? m_detalicznosc;
        private string m_kluczWyszukiwania;
        private TrybWyszukiwania m_trybWyszukiwania;

        public KontrahenciManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            this.m_zarzadzanie = zarzadzanie;
            this.m_dbapi = dbapi;
        }

        public void SprawdzUprawnieniaDoEksportu()
        {
            string info = null;
            // Throws with the returned info text when the user lacks the KONTRAHENCI_DODAJ_POWIEL
            // permission.
            if(!m_zarzadzanie.SprawdzUprawnieniaZewn(out info, new UprawnienieSystemHandlowy[] { 
                    UprawnienieSystemHandlowy.KONTRAHENCI_DODAJ_POWIEL }))
                throw new Exception("\n" + info);
        }

        public List<Podmiot> ZwrocListeKontrahentow(TrybWyszukiwania trybWyszukiwania, GrupaKontrahenta grupa, CechaKontrahenta cecha, bool? indywidualni, bool? formaUproszczona, bool? detalicznosc, string kluczWyszukiwania, bool odswiezWszystkie)
        {
            try
            {
                bool odswiezono = false;
                // Reload when a refresh is forced, when there is no selection yet (first call or a
                // failed previous call), or when any of the group, feature or three flag filters
                // differ from the previous call.
                if (!(!odswiezWszystkie && m_Wybrane != null && grupa.Id == m_grupaId && cecha.Id == m_cechaId && indywidualni == m_indywidualni && formaUproszczona == m_formaUproszczona && detalicznosc == m_detalicznosc))
                {
                    m_Wszystkie = m_dbapi.ZwrocListePodmiotow(grupa,cecha,indywidualni,formaUproszczona,detalicznosc);
                    odswiezono = true;
                }

                // If nothing changed, the cached m_Wybrane instance is returned untouched.
                if (odswiezono || m_kluczWyszukiwania != kluczWyszukiwania || m_trybWyszukiwania != trybWyszukiwania)
                {
                    List<int?> idPodmiotow = m_dbapi.ZwrocIDPodmiotow(trybWyszukiwania,kluczWyszukiwania);
                    m_Wybrane = new List<Podmiot>();
                    foreach(int? id in idPodmiotow)
                    {
                        // Ids that are not in the filtered dictionary are dropped, so the result
                        // keeps the search order limited to the filter. For example, search ids 3,
                        // 7, 9 with a dictionary holding 3 and 9 give [3, 9].
                        if(m_Wszystkie.ContainsKey(id))
                            m_Wybrane.Add(m_Wszystkie[id]);
                    }
                }

                return m_Wybrane;
            }
            catch
            {
                // A null selection forces a full reload on the next call.
                m_Wybrane = null;
                throw;
            }
            finally
            {
                // Runs on failure too, so the arguments are recorded even when loading threw.
                m_trybWyszukiwania = trybWyszukiwania;
                m_grupaId = grupa.Id;
                m_cechaId = cecha.Id;
                m_indywidualni = indywidualni;
                m_kluczWyszukiwania = kluczWyszukiwania;
                m_formaUproszczona = formaUproszczona;
                m_detalicznosc = detalicznosc;
            }
        }

        public int ZwrocLiczbeKontrahentow()
        {
            return m_dbapi.ZwrocLiczbePodmiotow();
        }

        public void UzupelnijDaneKontrahenta(Podmiot p)
        {
            p.Cechy = m_dbapi.ZwrocCechyKontrahenta(p.Id);
            p.Adres = m_dbapi.ZwrocAdresKontrahenta(p.Id);
            // The image is cast to Bitmap, so any other image type throws InvalidCastException.
            p.Zdjecie = (System.Drawing.Bitmap)m_dbapi.ZwrocZdjecieKontrahenta(p.Id);  
        }

        public void UstawKodOrazKarte(int khId, string numerKarty, string kod)
        {
            m_dbapi.UstawKodIKarteKontrahenta(khId, numerKarty, kod);
        }
    }
}
