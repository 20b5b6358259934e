using System;
using System.Xml.Serialization;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// One report per sync run. Each sync area has a status field and a matching info text.
    /// </summary>
    [Serializable()]
    public class SyncRaport : MiviNor.IIdentyfikowalny, IComparable
    {
        /// <summary>
        /// id raportu
        /// </summary>
        private int m_id;
        /// <summary>
        /// data synchronizacji
        /// </summary>
        private DateTime m_dataSynchronizacji;
        /// <summary>
        /// Id zadania synchronizacji
        /// </summary>
        private int m_zadanieSynchronizacjiId;
        /// <summary>
        /// Nazwa zadania synchronizacji
        /// </summary>
        private string m_zadanieSynchronizacjiNazwa;
        /// <summary>
        /// status (czy w ogóle uruchomiona)
        /// </summary>
        private SyncStatusEnum m_status;
        /// <summary>
        /// Dodatkowe info
        /// </summary>
        private string m_Info;
        /// <summary>
        /// Kontrahenci
        /// </summary>
        private SyncStatusEnum m_kh;
        /// <summary>
        /// Towary
        /// </summary>
        private SyncStatusEnum m_tw;
        /// <summary>
        /// Cenniki
        /// </summary>
        private SyncStatusEnum m_cenniki;
        /// <summary>
        /// Slowniki
        /// </summary>
        private SyncStatusEnum m_slowniki;
        /// <summary>
        /// Uzytkownicy
        /// </summary>
        private SyncStatusEnum m_uzytkownicy;
        /// <summary>
        /// Przyjecie towaru
        /// </summary>
        private SyncStatusEnum m_przyjecieTw;
        /// <summary>
        /// Faktury
        /// </summary>
        private SyncStatusEnum m_faktury;
        /// <summary>
        /// Faktury detaliczne
        /// </summary>
        private SyncStatusEnum m_fakturyDetaliczne;
        /// <summary>
        /// Faktury uproszczone
        /// </summary>
        private SyncStatusEnum m_fakturyUproszczone;
        /// <summary>
        /// Paragony
        /// </summary>
        private SyncStatusEnum m_paragony;
        /// <summary>
        /// StanyMagWZ
        /// </summary>
        private SyncStatusEnum m_stanyMagWZ;
        /// <summary>
        /// Zwroty
        /// </summary>
        private SyncStatusEnum m_zwroty;
        /// <summary>
        /// Eksport zwrotów
        /// </summary>
        private SyncStatusEnum m_eksportZwrotow;
        /// <summary>
        /// Zewnetrzne Stany Mag
        /// </summary>
        private SyncStatusEnum m_zewnStanyMag;
        /// <summary>
        /// Inwentaryzacja
        /// </summary>
        private SyncStatusEnum m_inwentaryzacja;
        /// <summary>
        /// Dane podmiotu
        /// </summary>
        private SyncStatusEnum m_danePodmiotu;
        /// <summary>
        /// Przesort
        /// </summary>
        private SyncStatusEnum m_przesort;
        /// <summary>
        /// Dokumenty Kasowe
        /// </summary>
        private SyncStatusEnum m_dokumentyKasowe;
        /// <summary>
        /// Inne stany magazynowe
        /// </summary>
        private SyncStatusEnum m_inneStanyMag;

        /// <summary>
        /// Kontrahenci
        /// </summary>
        private string m_khInfo;
        /// <summary>
        /// Towary
        /// </summary>
        private string m_twInfo;
        /// <summary>
        /// Cenniki
        /// </summary>
        private string m_cennikiInfo;
        /// <summary>
        /// Slowniki
        /// </summary>
        private string m_slownikiInfo;
        /// <summary>
        /// Uzytkownicy
        /// </summary>
        private string m_uzytkownicyInfo;
        /// <summary>
        /// kursy walut
        /// </summary>
        private string m_kursyWalutInfo;
        /// <summary>
        /// Przyjecie towaru
        /// </summary>
        private string m_przyjecieTwInfo;
        /// <summary>
        /// Faktury
        /// </summary>
        private string m_fakturyInfo;
        /// <summary>
        /// Faktury detaliczne
        /// </summary>
        private string m_fakturyDetaliczneInfo;
        /// <summary>
        /// Faktury uproszczone
        /// </summary>
        private string m_fakturyUproszczoneInfo;
        /// <summary>
        /// Paragony
        /// </summary>
        private string m_paragonyInfo;
        /// <summary>
        /// StanyMagWZ
        /// </summary>
        private string m_stanyMagWZInfo;
        /// <summary>
        /// Zwroty
        /// </summary>
        private string m_zwrotyInfo;
        /// <summary>
        /// Eksport zwrotów
        /// </summary>
        private string m_eksportZwrotowInfo;
        /// <summary>
        /// Zewnetrzne Stany Mag
        /// </summary>
        private string m_zewnStanyMagInfo;
        /// <summary>
        /// Inwentaryzacja
        /// </summary>
        private string m_inwentaryzacjaInfo;
        /// <summary>
        /// Dane Podmiotu
        /// </summary>
        private string m_danePodmiotuInfo;
        /// <summary>
        /// Przesort
        /// </summary>
        private string m_przesortInfo;
        /// <summary>
        /// Dokumenty Kasowe
        /// </summary>
        private string m_dokumentyKasoweInfo;
        /// <summary>
        /// Inne stany magazynowe
        /// </summary>
        private string m_inneStanyMagInfo;
        /// <summary>
        /// Operator, którego uprawnienia do eksportu dokumentów sa sprawdzane.
        /// </summary>
        private Forest.Obiekty.Uzytkownik m_zlecajacy;
        /// <summary>
        /// hasło operatora.
        /// </summary>
        private string m_haslo;
        /// <summary>
        /// Data zakonczenia synchronizacji
        /// </summary>
        private DateTime? m_DataZakonczenia;

        /// <summary>
        /// Data wykonania synchronizacji.
        /// </summary>
        public DateTime DataSynchronizacji
        {
            get
            {
                return m_dataSynchronizacji;
            }
            set
            {
                m_dataSynchronizacji = value;
            }
        }
        /// <summary>
        /// Data zakonczenia zadania synchronizacji.
        /// </summary>
        public DateTime? DataZakonczenia
        {
            get { return m_DataZakonczenia; }
            set { m_DataZakonczenia = value; }
        }
        /// <summary>
        /// Operator, którego uprawnienia do eksportu dokumentów sa sprawdzane.
        /// </summary>
        public Forest.Obiekty.Uzytkownik Zlecajacy
        {
            get
            {
                return m_zlecajacy;
            }
            set
            {
                m_zlecajacy = value;
            }
        }

        public string ZlecajacyHaslo
        {
            get
            {
                return m_haslo;
            }
            set
            {
                m_haslo = value;
            }
        }

        /// <summary>
        /// Id raportu
        /// </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// status
        /// </summary>
        public SyncStatusEnum Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// Id zadania synchronizacji
        /// </summary>
        public int ZadanieSynchronizacjiId
        {
            get { return m_zadanieSynchronizacjiId; }
            set { m_zadanieSynchronizacjiId = value; }
        }

        /// <summary>
        /// Nazwa zadania synchronizacji
        /// </summary>
        public string ZadanieSynchronizacjiNazwa
        {
            get { return m_zadanieSynchronizacjiNazwa; }
            set { m_zadanieSynchronizacjiNazwa = value; }
        }

        /// <summary>
        /// Dodatkowe info
        /// </summary>
        public string Info
        {
            get { return m_Info; }
            set { m_Info = value; }
        }

        /// <summary>
        /// Kontrahenci
        /// </summary>
        public SyncStatusEnum Kontrahenci
        {
            get { return m_kh; }
            set { m_kh = value; }
        }


        /// <summary>
        /// Towary
        /// </summary>
        public SyncStatusEnum Towary
        {
            get { return m_tw; }
            set { m_tw = value; }
        }


        /// <summary>
        /// Cenniki
        /// </summary>
        public SyncStatusEnum Cenniki
        {
            get { return m_cenniki; }
            set { m_cenniki = value; }
        }


        /// <summary>
        /// Slowniki
        /// </summary>
        public SyncStatusEnum Slowniki
        {
            get { return m_slowniki; }
            set { m_slowniki = value; }
        }


        /// <summary>
        /// Dane podmiotu
        /// </summary>
        public SyncStatusEnum DanePodmiotu
        {
            get { return m_danePodmiotu; }
            set { m_danePodmiotu = value; }
        }

        /// <summary>
        /// Uzytkownicy
        /// </summary>
        public SyncStatusEnum Uzytkownicy
        {
            get { return m_uzytkownicy; }
            set { m_uzytkownicy = value; }
        }


        /// <summary>
        /// Przyjecie towaru
        /// </summary>
        public SyncStatusEnum PrzyjecieTowaru
        {
            get { return m_przyjecieTw; }
            set { m_przyjecieTw = value; }
        }

        /// <summary>
        /// Paragony
        /// </summary>
        public SyncStatusEnum EksportParagonow
        {
            get { return m_paragony; }
            set { m_paragony = value; }
        }

        /// <summary>
        /// Faktury
        /// </summary>
        public SyncStatusEnum EksportFaktur
        {
            get { return m_faktury; }
            set { m_faktury = value; }
        }

        /// <summary>
        /// Faktury
        /// </summary>
        public SyncStatusEnum EksportFakturDetalicznych
        {
            get { return m_fakturyDetaliczne; }
            set { m_fakturyDetaliczne = value; }
        }

        /// <summary>
        /// Faktury
        /// </summary>
        public SyncStatusEnum EksportFakturUproszczonych
        {
            get { return m_fakturyUproszczone; }
            set { m_fakturyUproszczone = value; }
        }

        /// <summary>
        /// StanyMagWZ
        /// </summary>
        public SyncStatusEnum StanyMagWZ
        {
            get { return m_stanyMagWZ; }
            set { m_stanyMagWZ = value; }
        }

        /// <summary>
        /// Zwroty
        /// </summary>
        public SyncStatusEnum Zwroty
        {
            get { return m_zwroty; }
            set { m_zwroty = value; }
        }

        /// <summary>
        /// Eksport zwrotów
        /// </summary>
        public SyncStatusEnum EksportZwrotow
        {
            get { return m_eksportZwrotow; }
            set { m_eksportZwrotow = value; }
        }

        /// <summary>
        /// Zewnetrzne Stany Mag
        /// </summary>
        public SyncStatusEnum ZewnStanyMag
        {
            get { return m_zewnStanyMag; }
            set { m_zewnStanyMag = value; }
        }

        /// <summary>
        /// Inwentaryzacja
        /// </summary>
        public SyncStatusEnum Inwentaryzacja
        {
            get { return m_inwentaryzacja; }
            set { m_inwentaryzacja = value; }
        }

        /// <summary>
        /// Przesort
        /// </summary>
        public SyncStatusEnum Przesort
        {
            get { return m_przesort; }
            set { m_przesort = value; }
        }

        /// <summary>
        /// Dokumenty Kasowe
        /// </summary>
        public SyncStatusEnum DokumentyKasowe
        {
            get { return m_dokumentyKasowe; }
            set { m_dokumentyKasowe = value; }
        }

        /// <summary>
        /// Inne stany magazynowe
        /// </summary>
        public SyncStatusEnum InneStanyMag
        {
            get { return m_inneStanyMag; }
            set { m_inneStanyMag = value; }
        }

        /// <summary>
        /// Kontrahenci
        /// </summary>
        public string KontrahenciInfo
        {
            get { return m_khInfo; }
            set { m_khInfo = value; }
        }


        /// <summary>
        /// Towary
        /// </summary>
        public string TowaryInfo
        {
            get { return m_twInfo; }
            set { m_twInfo = value; }
        }


        /// <summary>
        /// Cenniki
        /// </summary>
        public string CennikiInfo
        {
            get { return m_cennikiInfo; }
            set { m_cennikiInfo = value; }
        }


        /// <summary>
        /// Slowniki
        /// </summary>
        public string SlownikiInfo
        {
            get { return m_slownikiInfo; }
            set { m_slownikiInfo = value; }
        }

        /// <summary>
        /// Uzytkownicy
        /// </summary>
        public string UzytkownicyInfo
        {
            get { return m_uzytkownicyInfo; }
            set { m_uzytkownicyInfo = value; }
        }

        /// <summary>
        /// Dane Podmiotu
        /// </summary>
        public string DanePodmiotuInfo
        {
            get { return m_danePodmiotuInfo; }
            set { m_danePodmiotuInfo = value; }
        }

        /// <summary>
        /// kursy walut
        /// </summary>
        public string KursyWalutInfo
        {
            // Exchange rates have an info text but no status field.
            get { return m_kursyWalutInfo; }
            set { m_kursyWalutInfo = value; }
        }


        /// <summary>
        /// Przyjęcie towaru
        /// </summary>
        public string PrzyjecieTowaruInfo
        {
            get { return m_przyjecieTwInfo; }
            set { m_przyjecieTwInfo = value; }
        }

        /// <summary>
        /// Paragony
        /// </summary>
        public string EksportParagonowInfo
        {
            get { return m_paragonyInfo; }
            set { m_paragonyInfo = value; }
        }

        /// <summary>
        /// Faktury
        /// </summary>
        public string EksportFakturInfo
        {
            get { return m_fakturyInfo; }
            set { m_fakturyInfo = value; }
        }

        /// <summary>
        /// Faktury detaliczne
        /// </summary>
        public string EksportFakturDetalicznychInfo
        {
            get { return m_fakturyDetaliczneInfo; }
            set { m_fakturyDetaliczneInfo = value; }
        }


        /// <summary>
        /// Faktury uproszczone
        /// </summary>
        public string EksportFakturUproszczonychInfo
        {
            get { return m_fakturyUproszczoneInfo; }
            set { m_fakturyUproszczoneInfo = value; }
        }

        /// <summary>
        /// StanyMagWZ
        /// </summary>
        public string StanyMagWZInfo
        {
            get { return m_stanyMagWZInfo; }
            set { m_stanyMagWZInfo = value; }
        }

        /// <summary>
        /// Zwroty
        /// </summary>
        public string ZwrotyInfo
        {
            get { return m_zwrotyInfo; }
            set { m_zwrotyInfo = value; }
        }

        /// <summary>
        /// Eksport zwrotów
        /// </summary>
        public string EksportZwrotowInfo
        {
            get { return m_eksportZwrotowInfo; }
            set { m_eksportZwrotowInfo = value; }
        }

        /// <summary>
        /// Zewnetrzne stany magazynowe
        /// </summary>
        public string ZewnStanyMagInfo
        {
            get { return m_zewnStanyMagInfo; }
            set { m_zewnStanyMagInfo = value; }
        }

        /// <summary>
        /// Inwentaryzacja
        /// </summary>
        public string InwentaryzacjaInfo
        {
            get { return m_inwentaryzacjaInfo; }
            set { m_inwentaryzacjaInfo = value; }
        }

        /// <summary>
        /// Przesort
        /// </summary>
        public string PrzesortInfo
        {
            get { return m_przesortInfo; }
            set { m_przesortInfo = value; }
        }

        /// <summary>
        /// Dokumenty Kasowe
        /// </summary>
        public string DokumentyKasoweInfo
        {
            get { return m_dokumentyKasoweInfo; }
            set { m_dokumentyKasoweInfo = value; }
        }

        /// <summary>
        /// Inne Stany magazynowe
        /// </summary>
        public string InneStanyMagInfo
        {
            get { return m_inneStanyMagInfo; }
            set { m_inneStanyMagInfo = value; }
        }

        /// <summary>
        /// Tworzy nowy, pusty obiekt raportu synchronizacji
        /// </summary>
        public SyncRaport()
        {
        }

        /// <summary>
        /// Tworzy nowy obiekt rapotu synchronizacji
        /// </summary>
        public SyncRaport(SyncHarmonogram z, SyncStatusEnum status, System.DateTime data, string info)
        {
            // Copies the schedule's id, name and ordering user when the report is created, so
            // later edits to the schedule do not change an existing report.
            m_zadanieSynchronizacjiId = z.Id;
            m_zadanieSynchronizacjiNazwa = z.Nazwa;
            m_status = status;
            m_dataSynchronizacji = data;
            m_Info = info;
            m_zlecajacy = z.Zlecajacy;
            m_haslo = z.ZlecajacyHaslo;
            // Each area starts with status 1 when the schedule enables it and 0 otherwise. This
            // relies on the numeric values of SyncStatusEnum.
            m_cenniki = (SyncStatusEnum)(z.Cenniki ? 1 : 0);
            m_faktury = (SyncStatusEnum)(z.EksportujFaktury ? 1 : 0);
            m_eksportZwrotow = (SyncStatusEnum)(z.EksportujZwroty ? 1 : 0);
            m_paragony = (SyncStatusEnum)(z.EksportujParagony ? 1 : 0);
            m_kh = (SyncStatusEnum)(z.Kontrahenci ? 1 : 0);
            m_przyjecieTw = (SyncStatusEnum)(z.PrzyjeciaTowaru ? 1 : 0);
            m_slowniki = (SyncStatusEnum)(z.Slowniki ? 1 : 0);
            m_tw = (SyncStatusEnum)(z.Towary ? 1 : 0);
            m_uzytkownicy = (SyncStatusEnum)(z.Uzytkownicy ? 1 : 0);
            m_inwentaryzacja = (SyncStatusEnum)(z.Inwentaryzacja ? 1 : 0);
            m_zwroty = (SyncStatusEnum)(z.Zwroty ? 1 : 0);
            m_zewnStanyMag = (SyncStatusEnum)(z.StanyMagazynowe ? 1 : 0);
            m_stanyMagWZ = (SyncStatusEnum)(z.EksportujWZ ? 1 : 0);
            m_danePodmiotu = (SyncStatusEnum)(z.DanePodmiotu ? 1 : 0);
            m_przesort = (SyncStatusEnum)(z.Przesort ? 1 : 0);
            m_fakturyDetaliczne = (SyncStatusEnum)(z.EksportujFakturyDetaliczne ? 1 : 0);
            m_fakturyUproszczone = (SyncStatusEnum)(z.EksportujFakturyUproszczone ? 1 : 0);
            m_dokumentyKasowe = (SyncStatusEnum)(z.EksportujDokumentyKasowe ? 1 : 0);
            m_inneStanyMag = (SyncStatusEnum)(z.InneStanyMagazynowe ? 1 : 0);
        }


        /// <summary>
        /// In this code this always returns null.
        /// </summary>
        public bool? WszystkoOK
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the report Id for IIdentyfikowalny.
        /// </summary>
        public int F_zwrocId()
        {
            return m_id;
        }

        public int CompareTo(object obj)
        {
            // Orders reports by Id. obj must be a SyncRaport, because any other type makes the
            // cast throw InvalidCastException.
            return m_id.CompareTo(((SyncRaport)obj).m_id);
        }
    }
}
