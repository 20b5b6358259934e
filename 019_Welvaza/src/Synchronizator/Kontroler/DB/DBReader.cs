using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using SOSDataProvider;
using Synchronizator.Kontroler.Obiekty;

namespace Synchronizator.Kontroler.DB
{
    /// <summary>
    /// Dostęp menedżera do baz sklepów: każde wywołanie wskazuje sklep, a operacje wykonuje
    /// DbAPI połączone z bazą tego sklepu (jedno na sklep, tworzone przy pierwszym użyciu).
    /// </summary>
    public class DBReader
    {
        private static readonly DBReader s_instancja = new DBReader();
        private readonly Dictionary<string, DbAPI> m_bazy = new Dictionary<string, DbAPI>();

        public static DBReader F_zwrocDBReader()
        {
            return s_instancja;
        }

        private DbAPI F_baza(SklepZUstawieniami sklep)
        {
            lock (m_bazy)
            {
                DbAPI dbapi;
                if (!m_bazy.TryGetValue(sklep.Guid, out dbapi))
                {
                    dbapi = new DbAPI(sklep.DbUstawienia);
                    m_bazy[sklep.Guid] = dbapi;
                }
                return dbapi;
            }
        }

        /// <summary>
        /// Wczytuje nazwane zapytania bazy sklepu do jego ustawień (KontekstKontrolera.DaneSklepow).
        /// </summary>
        public void F_pobierzZapytaniaSql(SklepZUstawieniami sklep)
        {
            ZapytaniaHandler zapytania = KontekstKontrolera.DaneSklepow[sklep.Guid].Zapytania;
            using (SqlConnection polaczenie = new SqlConnection(sklep.DbUstawienia.ConnectionString))
            {
                polaczenie.Open();
                SqlCommand komenda = new SqlCommand("SELECT nazwa, tresc, typ FROM v_ZapytaniaSql", polaczenie);
                using (SqlDataReader reader = komenda.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ZapytanieSQL zapytanie = new ZapytanieSQL();
                        zapytanie.Nazwa = reader["nazwa"].ToString().ToLower();
                        zapytanie.Tresc = reader["tresc"].ToString();
                        int typ = int.Parse(reader["typ"].ToString());
                        zapytanie.TypZapytania = typ == 2 ? CommandType.StoredProcedure : typ == 3 ? CommandType.TableDirect : CommandType.Text;
                        zapytania.F_dodajZapytanie(zapytanie.Nazwa, zapytanie);
                    }
                }
            }
        }

        public ParametrySystemu F_zwrocParametrySystemu(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).ZwrocUstawieniaSystemu();
        }

        public SyncDefinicja F_zwrocParametrySynchronizacji(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).Synchronizacja_Parametry();
        }

        public void F_modyfikujDefinicjeSynchronizacji(SklepZUstawieniami sklep, SyncDefinicja definicja)
        {
            F_baza(sklep).Synchronizacja_Definicja_Modyfikuj(definicja);
        }

        public List<SyncHarmonogram> Synchronizacja_Zadanie_ZwrocListe(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).Synchronizacja_Zadanie_ZwrocListe();
        }

        public int Synchronizacja_Zadanie_Dodaj(SklepZUstawieniami sklep, SyncHarmonogram zadanie)
        {
            return F_baza(sklep).Synchronizacja_Zadanie_Dodaj(zadanie);
        }

        public void Synchronizacja_Zadanie_Modyfikuj(SklepZUstawieniami sklep, SyncHarmonogram zadanie)
        {
            F_baza(sklep).Synchronizacja_Zadanie_Modyfikuj(zadanie);
        }

        public void Synchronizacja_Zadanie_Usun(SklepZUstawieniami sklep, int zadanieId)
        {
            F_baza(sklep).Synchronizacja_Zadanie_Usun(zadanieId);
        }

        /// <summary>
        /// Raporty wykonań zadania, od najnowszego.
        /// </summary>
        public List<SyncRaport> Synchronizacja_Raport_ZwrocListe(SklepZUstawieniami sklep, int harmonogramId)
        {
            return F_baza(sklep).Synchronizacja_Raport_ZwrocListe(null, harmonogramId, null, null, null);
        }

        public List<Magazyn> ZwrocListeMagazynow(SklepZUstawieniami sklep, bool zMagazynemForesta)
        {
            return F_baza(sklep).ZwrocListeMagazynow(zMagazynemForesta);
        }

        public List<Uzytkownik> ZwrocListeUzytkownikow(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).ZwrocListeUzytkownikow(false);
        }

        public List<CechaKontrahenta> ZwrocCechyKontrahentow(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).ZwrocCechyKontrahentow();
        }

        public List<Podmiot> ZwrocListePodmiotow(SklepZUstawieniami sklep)
        {
            return F_baza(sklep).ZwrocListePodmiotow(GrupaKontrahenta.Dowolna, CechaKontrahenta.Dowolna, null, null, null).Values.ToList();
        }
    }
}
