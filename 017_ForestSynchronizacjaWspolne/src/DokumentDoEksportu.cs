using System;
using System.Collections.Generic;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Merges several source documents into one target document. DokumentyForesta records the Id of
    /// every document merged into it.
    /// </summary>
    public class DokumentDoEksportu
    {
        /// <summary>
        /// Dokument, który ma zostać fizycznie zapisany do bazy.
        /// </summary>
        Forest.Obiekty.Dokument m_DokumentDoZapisu;

        /// <summary>
        /// Lista identyfikatorów dokumentów foresta, które zostaną umieszczone w docelowej bazie pod numerem dok. "m_dokumentDoZapisu.Id"
        /// </summary>
        List<Int32> m_dokumentyForesta;

        public Forest.Obiekty.Dokument DokumentDoZapisu
        {
            get { return m_DokumentDoZapisu; }
            set { m_DokumentDoZapisu = value; }
        }

        public List<Int32> DokumentyForesta
        {
            get { return m_dokumentyForesta; }
            set { m_dokumentyForesta = value; }
        }

        /// <summary>
        /// The first source document becomes the target object itself, and its Id is first in the
        /// list. Later merges change this object in place.
        /// </summary>
        public DokumentDoEksportu(Obiekty.Dokument doZapisu)
        {
            m_DokumentDoZapisu = doZapisu;
            m_dokumentyForesta = new List<int>();
            m_dokumentyForesta.Add(doZapisu.Id);
        }

        /// <summary>
        /// Porównuje z m_dokumentDoZapisu dok i kopiuje do niego nieistniejące, połączone ze sobą pozycje. Następnie łączy wartości całkowite dokumentu.
        /// </summary>
        /// <param name="dokNowy"></param>
        public void DolaczDokument(Forest.Obiekty.Dokument dokNowy)
        {
            // łączenie towarów
            foreach (Forest.Obiekty.Pozycja pozNowa in dokNowy.Pozycje)
            {
                // sprawdzanie, czy dany towar istnieje juz w dok. zapisu - identyfikator towaru, cena, rabat
                bool nieIstnieje = true;
                foreach (Forest.Obiekty.Pozycja pozExist in m_DokumentDoZapisu.Pozycje)
                {
                    // Lines match on goods Id, net price and discount percent. The same goods at a
                    // different price or discount stay as a separate line.
                    if (pozExist.Towar.Id == pozNowa.Towar.Id && pozExist.CenaNetto == pozNowa.CenaNetto && pozExist.RabatBazodanowyProcent == pozNowa.RabatBazodanowyProcent)
                    {
                        // towar istnieje, kumulujemy towary
                        pozExist.Ilosc += pozNowa.Ilosc;
                        nieIstnieje = false;
                        break;
                    }
                }
                // jeżeli towar jest nowy, to dopisujemy go
                if (nieIstnieje)
                {
                        // The unmatched line is added by reference. Later merges raise its Ilosc,
                        // which also shows in dokNowy.
                        m_DokumentDoZapisu.Pozycje.Add(pozNowa);
                }
                // One source marked as partly cancelled marks the whole target, and nothing here
                // clears the mark. Because the check sits inside the line loop, a source with no
                // lines never passes it on.
                if (dokNowy.StatusUniewaznienia == Forest.Obiekty.StatusUniewaznienia.CzesciowoAnulowanyWalutowo)
                        m_DokumentDoZapisu.StatusUniewaznienia = Forest.Obiekty.StatusUniewaznienia.CzesciowoAnulowanyWalutowo;
            }

            // łączenie form płatności
            foreach (Forest.Obiekty.FormaPlatnosci formaP1 in dokNowy.FormyPlatnosci)
            {
                // sprawdzanie, czy forma płatności istnieje w docelowym dokumencie
                bool formaIstnieje = false;
                foreach (Forest.Obiekty.FormaPlatnosci formaP2 in m_DokumentDoZapisu.FormyPlatnosci)
                {
                    // Payment forms match on Id only, and their amounts are summed.
                    if (formaP2.Id == formaP1.Id)
                    {
                        formaP2.Kwota += formaP1.Kwota;
                        formaIstnieje = true;
                        break;
                    }
                }
                // jeżeli forma jest nowa, to dopisujemy ją
                if (!formaIstnieje)
                {
                    m_DokumentDoZapisu.FormyPlatnosci.Add(formaP1);
                }
            }

            // The total is added as given and is not recomputed from the merged lines.
            m_DokumentDoZapisu.WartoscCalkowita += dokNowy.WartoscCalkowita;

                m_dokumentyForesta.Add(dokNowy.Id);
        }

        /// <summary>
        /// Scala ze sobą pozycje dokumentów, które mają taki sam towar o tej samej cenie i rabacie. Inne stają się nowymi pozycjami.
        /// </summary>
        /// <param name="dok"></param>
        public static void KumulujPozycje(Forest.Obiekty.Dokument dok)
        {
            // lista nowych pozycji dok.
            List<Forest.Obiekty.Pozycja> nowePozycje = new List<Obiekty.Pozycja>();

            // łączenie towarów
            foreach (Forest.Obiekty.Pozycja pozOryginal in dok.Pozycje)
            {
                bool istnieje = false;
                // sprawdzanie, czy dany towar istnieje juz w dok. zapisu - identyfikator towaru, cena, rabat
                foreach (Forest.Obiekty.Pozycja pozNowa in nowePozycje)
                {
                    // The first line with each goods/price/discount key is kept, and later
                    // quantities are added into it. Example: lines of 2 and 3 of the same key
                    // become one line of 5. The order of first appearance is kept.
                    if (pozNowa.Towar.Id == pozOryginal.Towar.Id && pozNowa.CenaNetto == pozOryginal.CenaNetto && pozNowa.RabatBazodanowyProcent == pozOryginal.RabatBazodanowyProcent)
                    {
                        // towar istnieje, kumulujemy towary
                        pozNowa.Ilosc += pozOryginal.Ilosc;
                        istnieje = true;
                        break;
                    }
                }
                // jeżeli towar jest nowy, to dopisujemy go
                if (!istnieje)
                    nowePozycje.Add(pozOryginal);
            }

            // usunięcie oryginalnych pozycji z dok
            dok.Pozycje.Clear();
            // dodanie nowych pozycji do dok
            foreach (Forest.Obiekty.Pozycja poz in nowePozycje)
                dok.Pozycje.Add(poz);
        }

        public class DataWystawieniaComparer : IComparer<DokumentDoEksportu>
        {
            public int Compare(DokumentDoEksportu x, DokumentDoEksportu y)
            {
                // Orders by the opening date of the target document, which is the first source
                // document merged.
                return x.DokumentDoZapisu.DataOtwarcia.CompareTo(y.DokumentDoZapisu.DataOtwarcia);
                
            }
        }
    }
}
