/*
 * Converts data read from the external Moria model into local objects. It maps one warehouse
 * document to a DokumentMagazynowy, checks whether a warehouse may be locked by a shop, looks up
 * the POS warehouse taken over by a shop, and builds local promotions from quick-sale promotions.
 * Each public method opens its own connection through MoriaKonektor.Instance.PolaczZeSfera with
 * the inherited _settings. The document conversion also opens one when it has to look up a PZ for
 * a KDZ-based correction. No state is kept between calls.
 */
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using InsERT.Moria.API;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Promocje;
using InsERT.Moria.Sfera;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;
using log4net;
using Forest.Licencje;
using Unity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using System.Transactions;
using System.Windows.Forms;
using DokumentMagazynowy = Forest.Obiekty.DokumentMagazynowy;
using Magazyn = Forest.Obiekty.Magazyn;
using Podmiot = Forest.Obiekty.Podmiot;
using KategoriaDokumentu = Forest.Obiekty.KategoriaDokumentu;
using Uzytkownik = Forest.Obiekty.Uzytkownik;
using Promocja = Forest.Obiekty.Promocja;

namespace Forest.Synchronizator
{
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        /// <summary>
        /// Sets Typ from the runtime subtype of the Moria document, then fills the counterparty or
        /// other warehouse, the number fields, category, author, linked document id and sync
        /// status. Typ is read again by the later steps, so it must be set first. Any other
        /// subtype, or a PZ whose symbol is neither "PZ" nor "PV", leaves Typ at its default value.
        /// </summary>
        private DokumentMagazynowy KonwertujDokumentMagazynowy(InsERT.Moria.ModelDanych.DokumentMagazynowy dokumentMoria)
        {
            DokumentMagazynowy dokument = new DokumentMagazynowy();
            if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentPZ)
            {
                // A PZ splits by its configuration symbol: "PZ" becomes ZwiekszenieZFZ when it
                // came from a trade document and ZwiekszenieBMP otherwise, while "PV" becomes
                // ZwiekszenieZWSP.
                switch (dokumentMoria.Konfiguracja.Symbol)
                {
                    case "PZ":
                        dokument.Typ = dokumentMoria.PowstalZHandlowego ? DokumentMagazynowyEnum.ZwiekszenieZFZ : DokumentMagazynowyEnum.ZwiekszenieBMP;
                        break;
                    case "PV":
                        dokument.Typ = DokumentMagazynowyEnum.ZwiekszenieZWSP;
                        break;
                }
            }
            else if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentKPZ)
            {
                dokument.Typ = DokumentMagazynowyEnum.ZwiekszenieKPZ;
            }
            else if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentPW)
            {
                dokument.Typ = DokumentMagazynowyEnum.ZwiekszenieDostawyPW;
            }
            else if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentRW)
            {
                dokument.Typ = DokumentMagazynowyEnum.ZmniejszenieDostawyRW;
            }
            else if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentMMP)
            {
                dokument.Typ = DokumentMagazynowyEnum.MiedzymagazynowePrzychod;
            }
            else if (dokumentMoria is InsERT.Moria.ModelDanych.DokumentMMW)
            {
                dokument.Typ = DokumentMagazynowyEnum.MiedzymagazynowyRozchod;
            }
            dokument.DataUtworzenia = dokumentMoria.DataWprowadzenia;
            // For an inter-warehouse receipt, the other warehouse is the warehouse of its paired
            // MMW. For an issue, it is the MMW's target warehouse.
            if (dokument.Typ == DokumentMagazynowyEnum.MiedzymagazynowePrzychod)
            {
                InsERT.Moria.ModelDanych.DokumentMMP dokumentMMP = dokumentMoria as InsERT.Moria.ModelDanych.DokumentMMP;
                dokument.MagazynZrodlowyDocelowy = new Magazyn();
                if (dokumentMMP.DokumentMMW.MagazynId.HasValue)
                    dokument.MagazynZrodlowyDocelowy.Id = dokumentMMP.DokumentMMW.MagazynId.Value;
                else // jeżeli id jest nullem to przypisuje nieprawidłowe id
                    dokument.MagazynZrodlowyDocelowy.Id = -1;
            }
            else if (dokument.Typ == DokumentMagazynowyEnum.MiedzymagazynowyRozchod)
            {
                InsERT.Moria.ModelDanych.DokumentMMW dokumentMMW = dokumentMoria as InsERT.Moria.ModelDanych.DokumentMMW;
                dokument.MagazynZrodlowyDocelowy = new Magazyn();
                dokument.MagazynZrodlowyDocelowy.Id = dokumentMMW.MagazynDocelowyId;
            }
            else if (dokument.Typ != DokumentMagazynowyEnum.ZwiekszenieDostawyPW &&
              dokument.Typ != DokumentMagazynowyEnum.ZmniejszenieDostawyRW)
            {
                dokument.Dostawca = new Podmiot();
                dokument.Dostawca.Id = dokumentMoria.Podmiot != null ? dokumentMoria.Podmiot.Id : -1;
            }
            // A KPZ fills the issue-side id and number fields, and every other type fills the
            // receipt side. The numeric Nr field is set only when the document number has a value.
            if (dokument.Typ == DokumentMagazynowyEnum.ZwiekszenieKPZ)
            {
                dokument.IdZewnetrzneRozchod = dokumentMoria.Id;
                dokument.NumerRozchod = dokumentMoria.NumerWewnetrzny.PelnaSygnatura;
                if (dokumentMoria.NumerWewnetrzny.Numer != null)
                    dokument.NrRozchod = dokumentMoria.NumerWewnetrzny.Numer.Value;
            }
            else
            {
                dokument.IdZewnetrznePrzychod = dokumentMoria.Id;
                dokument.NumerPrzychod = dokumentMoria.NumerWewnetrzny.PelnaSygnatura;
                if (dokumentMoria.NumerWewnetrzny.Numer != null)
                    dokument.NrPrzychod = dokumentMoria.NumerWewnetrzny.Numer.Value;
            }
            dokument.Uwagi = dokumentMoria.Uwagi;
            // A missing category maps to KategoriaDokumentu.Brak. Otherwise only the category id
            // is carried over, and its name is left null.
            if (dokumentMoria.KategoriaDokumentu != null)
            {
                dokument.Kategoria = new KategoriaDokumentu(dokumentMoria.KategoriaDokumentu.Id, null);
            }
            else
            {
                dokument.Kategoria = KategoriaDokumentu.Brak;
            }
            // Only the issuer text from Wystawil is kept, stored in the Imie field of a new
            // Uzytkownik.
            dokument.Utworzyl = new Uzytkownik();
            dokument.Utworzyl.Imie = dokumentMoria.Wystawil;

            // DoDokId is resolved in order. For a KPZ, the corrected document comes first. Failing
            // that, a linked KDZ that does not correct a nonexistent document is used. For any
            // other type, the linked document is used. When none applies, DoDokId stays unset.
            InsERT.Moria.ModelDanych.DokumentKPZ dokKPZ = dokumentMoria as InsERT.Moria.ModelDanych.DokumentKPZ;
            // Aktualnie przesyłana tab dokumentMPPKorygowany w tabeli Dokumenty_MPP2 ma nieprawidłową referencję IdDok2. Wskazuje na nieistniejący KDZ. SynchronizatorProgram wywalałby się.
            if (dokKPZ != null)
            {
                if (dokKPZ.DokumentKorygowany != null)
                {
                    dokument.DoDokId = dokKPZ.DokumentKorygowany.Id;
                }
                else if (dokKPZ.DokumentPowiazany != null)
                {
                    InsERT.Moria.ModelDanych.DokumentKDZ dokKDZ = dokKPZ.DokumentPowiazany as InsERT.Moria.ModelDanych.DokumentKDZ;
                    if (dokKDZ != null && !dokKDZ.DoNieistniejacego)
                    {
                        // The KDZ leads to the PZ whose linked document is the one the KDZ
                        // corrects. For example, if the KDZ corrects document 15, the first PZ
                        // with DokumentPowiazany.Id == 15 supplies DoDokId. This uses a separate
                        // no-tracking query.
                        var idDz = dokKDZ.DokumentKorygowany.Id;
                        var dokument_ = Sfera.MoriaKonektor.Instance.PolaczZeSfera(base._settings).GetNamedObject<IDokumentRepository>("NoTracking").StoreQuery().FirstOrDefault(d => d is DokumentPZ && d.DokumentPowiazany != null && d.DokumentPowiazany.Id == idDz) as DokumentPZ;
                        if (dokument_ != null)
                            dokument.DoDokId = dokument_.Id;
                    }
                }
            }
            else if (dokumentMoria.DokumentPowiazany != null)
            {
                dokument.DoDokId = dokumentMoria.DokumentPowiazany.Id;
            }
            dokument.Wlasny = false;
            // These six types are approved automatically. MMP, KPZ and a document whose Typ stayed
            // at its default wait for approval.
            if (dokument.Typ == DokumentMagazynowyEnum.ZwiekszenieDostawyPW ||
                dokument.Typ == DokumentMagazynowyEnum.ZmniejszenieDostawyRW ||
                dokument.Typ == DokumentMagazynowyEnum.MiedzymagazynowyRozchod ||
                dokument.Typ == DokumentMagazynowyEnum.ZwiekszenieZWSP ||
                dokument.Typ == DokumentMagazynowyEnum.ZwiekszenieBMP ||
                dokument.Typ == DokumentMagazynowyEnum.ZwiekszenieZFZ)
            {
                dokument.Status = DokumentMagazynowy.SyncStatusEnum.ZatwierdzenieAutomatyczne;
            }
            else
            {
                dokument.Status = DokumentMagazynowy.SyncStatusEnum.DoZatwierdzenia;
            }
            return dokument;
        }

        /// <summary>
        /// Returns false when no warehouse has the given id. A POS warehouse may be locked only by
        /// the shop whose identifier matches it. A non-POS warehouse may be locked by any shop.
        /// </summary>
        public override bool CzyMoznaZablokowacMagazyn(int idMagazynu, Guid idSklepu)
        {
            var magazyn = Sfera.MoriaKonektor.Instance.PolaczZeSfera(base._settings).GetObject<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Dane.Wszystkie().FirstOrDefault(m => m.Id == idMagazynu);
            if (magazyn == null)
                return false;
            if (magazyn.POS)
            {
                return magazyn.IdentyfikatorPOS == idSklepu;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns the id, POS name and POS address of the first POS warehouse linked to the shop.
        /// When there is none, it returns a null id and two empty strings.
        /// </summary>
        public override Tuple<int?, String, String> PobierzIdPrzejetegoMagazynu(Guid idSklepu)
        {
            var magazyn = Sfera.MoriaKonektor.Instance.PolaczZeSfera(base._settings).GetObject<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Dane.Wszystkie().FirstOrDefault(m => m.IdentyfikatorPOS == idSklepu && (m.POS == true));
            if (magazyn == null)
                return new Tuple<int?, String, String>(null, "", "");
            else
                return new Tuple<int?, String, String>(magazyn.Id, magazyn.NazwaPOS, magazyn.AdresPOS);
        }

        /// <summary>
        /// wynik is set to Brak here and not changed by this method. Each promotion is read through
        /// its selection criteria: validity period, subject, assortment and price level.
        /// </summary>
        public override List<Promocja> F_pobierzDaneNowychPromocji(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            UnityAdapter connection = Sfera.MoriaKonektor.Instance.PolaczZeSfera(base._settings);
            InsERT.Moria.Promocje.IPromocje promocje = connection.GetObject<InsERT.Moria.Promocje.IPromocje>();
            IDzialSprzedazyRepository dzialSprzedazyRepository = connection.GetNamedObject<IDzialSprzedazyRepository>("NoTracking");
            ICechaAsortymentuRepository cechaAsortymentuRepository = connection.GetNamedObject<ICechaAsortymentuRepository>("NoTracking");
            List<InsERT.Moria.ModelDanych.Promocja> promocjeMoria = promocje.Dane.Wszystkie().ToList<InsERT.Moria.ModelDanych.Promocja>();
            List<Promocja> promocjeMox = new List<Promocja>();
            foreach (var promocjaMoria in promocjeMoria)
            {
                // Only quick-sale promotions that have not been ended are converted. A promotion
                // that was never activated is still returned, but marked Nieaktywna.
                if (!promocjaMoria.PromocjaDoSzybkiejSprzedazy) continue;
                if (promocjaMoria.ZakonczonaPrzez != null) continue;
                Promocja promocjaMox = new Promocja();
                promocjaMox.Id = promocjaMoria.Id;
                promocjaMox.Nazwa = promocjaMoria.Nazwa;
                // The percentage is kept by Moria as a fraction and scaled to percent, so 0.15
                // becomes 15.
                promocjaMox.Rabat = promocjaMoria.Wartosc.Procent.Wartosc * 100;
                promocjaMox.Nieaktywna = promocjaMoria.AktywowanaPrzez == null;
                promocjaMox.CzyDowolnaGrKh = false;
                promocjaMox.CzyDowolnaGrTw = false;

                // The validity dates come from the schedule of the period-of-validity criterion.
                // The promotion counts as time-limited when either date is present.
                InsERT.Moria.ModelDanych.Harmonogram harmonogram = promocjaMoria.KryteriaWyboru.FirstOrDefault(kr => kr.PluginKryteriumWyboru != null && kr.PluginKryteriumWyboru == FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruOkresObowiazywania).ParametrOkresuObowiazywania.HarmonogramWaznosci;
                promocjaMox.DataOd = harmonogram.DataPoczatkowa;
                promocjaMox.DataDo = harmonogram.DataKoncowa;
                promocjaMox.OgraniczonaCzasowo = promocjaMox.DataOd != null || promocjaMox.DataDo != null;
                promocjaMox.Interwal = harmonogram.RodzajHarmonogramu + 1;
                // CalyDzien, Robocze and CoIle are fixed values, not read from the schedule.
                promocjaMox.CalyDzien = true;
                promocjaMox.Robocze = false;
                promocjaMox.CoIle = 1;

                // The weekday and month values are copied as the raw numbers of the schedule's
                // flags.
                promocjaMox.DniTygodnia = (int)harmonogram.DniTygodnia;
                // Both 0 and the all-bits value (-1) give DzienMiesiaca = -1. Any other value is
                // shifted right by one bit, so a raw 8 becomes 4 and a raw 2 becomes 1.
                if (harmonogram.DniMiesiaca != 0 && harmonogram.DniMiesiaca != (DniMiesiaca)(-1))
                {
                    promocjaMox.DzienMiesiaca = (int)(((uint)harmonogram.DniMiesiaca) >> 1);
                }
                else
                {
                    promocjaMox.DzienMiesiaca = -1;
                }
                promocjaMox.DefinicjaZlozona = false;
                promocjaMox.Miesiac = (int)harmonogram.Miesiace;
                // With an end date, RodzajPowtorzen is 3 and the repetitions end on DataDo.
                // Without one, RodzajPowtorzen is 1 and KoniecPowtorzen is not set.
                if (promocjaMox.DataDo != null)
                {
                    promocjaMox.RodzajPowtorzen = 3;
                    promocjaMox.KoniecPowtorzen = promocjaMox.DataDo;
                }
                else
                {
                    promocjaMox.RodzajPowtorzen = 1;
                }

                var kryteriumPodmiot = promocjaMoria.KryteriaWyboru.FirstOrDefault(kr => kr.PluginKryteriumWyboru != null && kr.PluginKryteriumWyboru == FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruPodmiotu);
                // Customer groups and individual customers are taken as id lists from the subject
                // criterion.
                promocjaMox.ListaGrKh.AddRange(kryteriumPodmiot.ParametrWyboruPodmiotu.Grupy.Select(gr => gr.Id));
                promocjaMox.ListaKh.AddRange(kryteriumPodmiot.ParametrWyboruPodmiotu.Podmioty.Select(pd => pd.Id));

                var kryteriumTowar = promocjaMoria.KryteriaWyboru.FirstOrDefault(kr => kr.PluginKryteriumWyboru != null && kr.PluginKryteriumWyboru == FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruAsortymentu);
                promocjaMox.ListaGrTw.AddRange(kryteriumTowar.ParametrWyboruAsortymentu.Grupy.Select(g => g.Id));
                // The HashSet makes a product reached through a sales department, a feature and
                // the direct list count only once. Department and feature members in the recycle
                // bin are skipped. The direct list is added unfiltered. Each department and each
                // feature runs its own query.
                HashSet<int> towaryUwzgledniajacDzialy = new HashSet<int>();
                foreach (var dzial in kryteriumTowar.ParametrWyboruAsortymentu.DzialySprzedazy)
                {
                    towaryUwzgledniajacDzialy.AddRange(dzialSprzedazyRepository.StoreQuery().Where(dz => dz.Id == dzial.Id).SelectMany(dz => dz.Asortymenty.Where(a => !a.IsInRecycleBin).Select(a => a.Id)).ToArray());

                }
                foreach (var cecha in kryteriumTowar.ParametrWyboruAsortymentu.Cechy)
                {
                    towaryUwzgledniajacDzialy.AddRange(cechaAsortymentuRepository.StoreQuery().Where(c => c.Id == cecha.Id).SelectMany(c => c.Asortymenty.Where(a => !a.IsInRecycleBin).Select(a => a.Id)).ToArray());
                }
                towaryUwzgledniajacDzialy.AddRange(kryteriumTowar.ParametrWyboruAsortymentu.Asortymenty.Select(a => a.Id));
                promocjaMox.ListaTw.AddRange(towaryUwzgledniajacDzialy);

                var kryteriumPoziomCen = promocjaMoria.KryteriaWyboru.FirstOrDefault(kr => kr.PluginKryteriumWyboru != null && kr.PluginKryteriumWyboru == FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruPoziomCen);
                // A promotion without a price-level criterion holds for every price list: its
                // levels stay unset, and so do the price-list ids and name (no price-list limit).
                ICollection<InsERT.Moria.ModelDanych.PoziomCen> poziomyCenDlaTowaru = kryteriumPoziomCen?.ParametrPoziomuCen.PoziomyCen;
                if (poziomyCenDlaTowaru != null)
                {
                    promocjaMox.ListaIdCennikow = poziomyCenDlaTowaru.Select(pc => pc.Id).ToList();
                    // Every name is followed by ", ", so price levels "A" and "B" give "A, B, ",
                    // with a trailing separator.
                    promocjaMox.CennikNazwa = poziomyCenDlaTowaru.Select(pc => pc.Nazwa).Aggregate("", (i, j) => i + j + ", ");
                }
                // These flags are recomputed after the lists are filled, replacing the false set
                // earlier. "Any customer" holds only when both customer lists are empty, and "any
                // product" only when both product lists are empty.
                promocjaMox.CzyDowolnaGrKh = promocjaMox.ListaGrKh.Count == 0 && promocjaMox.ListaKh.Count == 0;
                promocjaMox.CzyDowolnaGrTw = promocjaMox.ListaGrTw.Count == 0 && promocjaMox.ListaTw.Count == 0;
                promocjeMox.Add(promocjaMox);
            }
            return promocjeMox;
        }
    }
}
