using System;
using System.Reflection;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Obiekty;
using Xunit;

namespace Forest.Tests
{
    [CollectionDefinition("Kasa", DisableParallelization = true)]
    public class KasaKolekcja { }

    /// <summary>
    /// The till's jobs through its own data layer (016 LogikaBiznesowa, KolejkaDB, DBReader over the named
    /// queries) against the SQL Server stand-in, as Presenter calls them past the licence check, in the
    /// database forest_kasa (a copy of forest), so that their shop data stays apart from the other tests.
    /// </summary>
    [Collection("Kasa")]
    public class KasaTests : IClassFixture<SerwerSql>
    {
        static object Sql(string sql, params object[] p)
        {
            using (var c = new SqlConnection(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand(sql, c);
                for (int i = 0; i < p.Length; i++) k.Parameters.AddWithValue("@p" + i, p[i]);
                return k.ExecuteScalar();
            }
        }

        /// <summary>The till's form as the data layer sees it (Kontekst.IPresenter): every call does nothing.</summary>
        class PustyPresenter : System.Runtime.Remoting.Proxies.RealProxy
        {
            public PustyPresenter() : base(typeof(IPresenterInterface)) { }
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage m)
                => new System.Runtime.Remoting.Messaging.ReturnMessage(null, null, 0, null, (System.Runtime.Remoting.Messaging.IMethodCallMessage)m);
        }

        static void Ok(Wynik w) => Assert.True(w.RodzajBledu == Wynik.TypBledu.BezBledu, w.PelnyOpis);

        /// <summary>The start past the licence check (Presenter.F_inicjujAplikacje from step 3), with a shop and a new cashier of the given privileges.</summary>
        static LogikaBiznesowa.LogikaBiznesowa Start(out string login, params string[] uprawnienia)
        {
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest_kasa;User ID=forest;Password=forest";
            login = "k" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Sql("INSERT INTO pdm__podmioty (pdm_akronim, pdm_nazwa) SELECT 'Sklep', 'Sklep' WHERE NOT EXISTS (SELECT 1 FROM pdm_sklepy); " +
                "INSERT INTO pdm_sklepy (skl_nazwa, skl_podmiotid) SELECT 'Sklep', pdm_id FROM pdm__podmioty WHERE NOT EXISTS (SELECT 1 FROM pdm_sklepy) ORDER BY pdm_id DESC LIMIT 1; " +
                "INSERT INTO formy_platnosci (priorytet, nazwa, skrot, typ) SELECT 1, 'Gotówka', 'G', 0 WHERE NOT EXISTS (SELECT 1 FROM formy_platnosci WHERE typ = 0); " +
                "INSERT INTO uprawnienia (nazwa, tytul) SELECT unnest(@p2::text[]), 'test' ON CONFLICT DO NOTHING; INSERT INTO role (nazwa) VALUES (@p0); " +
                "INSERT INTO role_uprawnienia SELECT r.id, u.id FROM role r, uprawnienia u WHERE r.nazwa = @p0 AND u.nazwa = ANY (@p2::text[]); " +
                "INSERT INTO pdm_Uzytkownicy (uzt_Login, uzt_Haslo, uzt_Kod, uzt_RolaId) SELECT @p0, @p1, 'K' || @p0, id FROM role WHERE nazwa = @p0",
                login, Forest.Common.XML.Szyfrator.F_zwrocSkrotMD5("tajne"), "{" + string.Join(",", uprawnienia) + "}");
            var l = new LogikaBiznesowa.LogikaBiznesowa();
            Wynik w;
            l.F_pobierzZapytaniaSQL(out w); Ok(w);
            l.F_naprawDokumenty(out w); Ok(w);
            l.F_pobierzWszystkieUprawnienia(out w); Ok(w);
            l.F_zwrocUstawieniaGT(out w); Ok(w);
            // The parameters read the licence (extra barcodes) and refuse without licence data: the check stays in force,
            // and the run goes on with the parameters' defaults, receipts saved when closed (the writer starts then).
            Assert.Throws<Forest.Licencje.LicencjaException>(() => l.F_pobierzParametrySystemu(out w));
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu = new ParametrySystemu { DomyslnyDokument = Dokument.TypDokumentuEnum.Paragon, ZapisOnLineSprzedazy = false };
            l.F_pobierzDaneSklepu(out w); Ok(w);
            l.F_pobierzDaneStanowiska(out w); Ok(w);
            l.F_pobierzFormyPlatnosci(out w); Ok(w);
            l.F_zwrocDaneWojewodztw(out w); Ok(w);
            l.F_zwrocDanePromocji(out w); Ok(w);
            l.F_zwrocGrupyKontrahentow(out w); Ok(w);
            l.F_pobierzTowaryZBiezacymiCenami(true, out w); Ok(w);
            return l;
        }

        [Fact]
        public void StartLogowanieHaslemIKartaIOdblokowanieInnymUzytkownikiem()
        {
            string login, kierownik;
            Start(out kierownik, "sprzedaż", "sesja:blokada:odblokowanie");
            var l = Start(out login, "sprzedaż");
            Wynik w;
            // The workstation is made on the first start and found on the next.
            Assert.Equal(System.Net.Dns.GetHostEntry("localhost").HostName, Kontekst.KontekstInstance.Stanowisko.NazwaSieciowa);
            Assert.Equal(Sql("SELECT skl_nazwa FROM pdm_sklepy ORDER BY skl_id LIMIT 1"), Kontekst.KontekstInstance.Sklep.NazwaSklepu);

            var kasjer = l.F_zwrocLoginDlaLogowaniaTradycyjnego(login.ToUpper(), "tajne", out w); Ok(w);
            Assert.Equal(login, kasjer.Login);
            Assert.Null(l.F_zwrocLoginDlaLogowaniaTradycyjnego(login, "zle", out w));
            Assert.Equal(kasjer.Id, l.F_zwrocLoginDlaLogowaniaKarty("k" + login, out w).Id);
            Assert.Null(l.F_zwrocLoginDlaLogowaniaKarty(login, out w));
            Assert.True(l.F_czyJestUprawnienie(login, "sprzedaż", false, out w));

            // Unlocking the station: the users who may unlock it (Presenter_Metody.F_odblokuj...).
            var odblokowujacy = l.F_zwrocListeUzytkownikow("sesja:blokada:odblokowanie", true, out w); Ok(w);
            Assert.Contains(odblokowujacy, u => u.Login == kierownik);
            Assert.DoesNotContain(odblokowujacy, u => u.Login == login);
        }

        [Fact]
        public void ZmianaOtwarcieZKwotaWplataWyplataPrzewidywanaGotowkaIZamkniecie()
        {
            string login;
            var l = Start(out login, "sprzedaż");
            Wynik w;
            Kontekst.KontekstInstance.BiezacyPracownik = l.F_zwrocLoginDlaLogowaniaTradycyjnego(login, "tajne", out w);
            Assert.False(l.F_zwrocStanSesji(login, out w).SesjaOtwarta);
            l.F_otworzSesje(out w); Ok(w);
            int sesja = Kontekst.KontekstInstance.SesjaId;
            Assert.True(l.F_logujSieDoSesji(out w));
            Assert.Equal(sesja, Kontekst.KontekstInstance.SesjaId);
            // The open shift is found again (as at the next login after a restart) as the user's own, at this station.
            Assert.Equal(Sesja.TypSesjiOtwartejEnum.SesjaUzytkownika, l.F_zwrocStanSesji(login, out w).TypSesjiOtwartej);
            Assert.Equal(Kontekst.KontekstInstance.Stanowisko.StanowiskoId.ToString(), Sql("SELECT stanowisko FROM sesje WHERE id = @p0", sesja));

            var gotowka = Kontekst.KontekstInstance.FormyPlatnosci.Find(f => f.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Gotówka);
            Func<decimal, List<Nominal>> kwota = k => new List<Nominal> { new Nominal { FormaPlatnosci = gotowka, Mnoznik = 1, Kwota = k } };
            l.F_bilansOtwarciaNominaly(kwota(100m), out w); Ok(w);
            // A cash-in is a negative take-out, a pay-out a positive one.
            l.F_wprowadzRozliczenieKasowe(kwota(-30m), Kontekst.KontekstInstance.BiezacyPracownik, "wpłata", out w); Ok(w);
            l.F_wprowadzRozliczenieKasowe(kwota(10m), Kontekst.KontekstInstance.BiezacyPracownik, "wypłata", out w); Ok(w);
            Assert.Contains("120.00", l.F_zwrocPrzewidywanyStanKasy(sesja, out w)); Ok(w);

            // The shop's mode for shifts kept at the till (Luzny) is the one whose closing asks for the balance and ends the shift
            // (Presenter.F_zakonczSesje), not the one whose shifts the back office closes (the till opens the drawer and leaves it open).
            Assert.NotEqual(ParametrySystemu.TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownika, ParametrySystemu.TrybPracyZmianowejEnum.Luzny);
            l.F_bilansZamknieciaNominaly(kwota(120m), out w); Ok(w);
            var koniec = l.F_zwrocBilansKoncowy(out w); Ok(w);
            Assert.Equal(120m, Assert.Single(koniec).KwotaWGlownej);
            l.F_wylogujZSesji(out w); Ok(w);
            l.F_zakonczSesje(out w); Ok(w);
            Assert.False(l.F_zwrocStanSesji(login, out w).SesjaOtwarta);
        }

        [Fact]
        public void StanowiskoZWagaWyswietlaczemIDrukarkaTekstowaWczytujeIchUstawienia()
        {
            string login;
            var l = Start(out login, "sprzedaż");
            Wynik w;
            int pos = Kontekst.KontekstInstance.Stanowisko.StanowiskoId;
            Sql("INSERT INTO wagi (stanowisko_id, port, rodzaj, komendawazenia) VALUES (@p0, 'COM7', 1, 'W'); " +
                "INSERT INTO wyswietlacze (nazwa, port) VALUES ('Wyświetlacz', 'COM8'); " +
                "INSERT INTO kody_sterujace (nazwa, reseton) VALUES ('Epson', 'R'); " +
                "INSERT INTO drukarki_tekstowe (nazwa, drukarka, stronakodowa, znakisterujace, liczbawierszynastronie) SELECT 'Tekstowa', 'lp', 'Strona kodowa Mazovia', max(id), 60 FROM kody_sterujace; " +
                "UPDATE pdm_stanowiska SET pos_wyswietlaczid = (SELECT max(id) FROM wyswietlacze), pos_drukarkatekstowaid = (SELECT max(id) FROM drukarki_tekstowe) WHERE pos_id = @p0", pos);
            try
            {
                l.F_pobierzDaneStanowiska(out w); Ok(w);
                Assert.Equal("COM7", l.F_zwrocUstawieniaWagi(out w).Port); Ok(w);
                Assert.Equal("COM8", l.F_zwrocUstawieniaWyswietlacza(out w).Port); Ok(w);
                var drukarka = l.F_zwrocUstawieniaDrukarkiTekstowej(out w); Ok(w);
                Assert.Equal(60, drukarka.LiczbaWierszyNaStronie);
                Assert.Equal("R", drukarka.KodySterujace.ResetOn);
            }
            finally
            {
                Sql("UPDATE pdm_stanowiska SET pos_wyswietlaczid = NULL, pos_drukarkatekstowaid = NULL WHERE pos_id = @p0; DELETE FROM wagi WHERE stanowisko_id = @p0 AND rodzaj = 1", pos);
            }
        }

        /// <summary>A cashier logged in to a new shift, and a new good (code kod, 4.00 gross at 23%) and customer (card "C" + kod).</summary>
        static LogikaBiznesowa.LogikaBiznesowa Zmiana(out string kod)
        {
            string login;
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest_kasa;User ID=forest;Password=forest";
            kod = "59" + DateTime.Now.Ticks % 100000000000;
            Sql("INSERT INTO cenniki (nazwa) SELECT 'Detaliczny' WHERE NOT EXISTS (SELECT 1 FROM fst_parametry WHERE prm_cennikglowny IS NOT NULL); " +
                "UPDATE fst_parametry SET prm_cennikglowny = (SELECT max(id) FROM cenniki) WHERE prm_cennikglowny IS NULL; " +
                "INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES ('t23', '23%', 23) ON CONFLICT DO NOTHING; " +
                "INSERT INTO twr__Towary (twr_Symbol, twr_Nazwa, twr_Kod, twr_Stan, twr_VatId) SELECT @p0, 'Chleb', @p0, 10, id FROM stawki_vat WHERE symbol = 't23'; " +
                "INSERT INTO ceny (cennik_id, towar_id, netto, brutto) SELECT prm_cennikglowny, currval('twr__towary_twr_id_seq'), 3.25, 4 FROM fst_parametry; " +
                "INSERT INTO pdm__podmioty (pdm_akronim, pdm_nazwa, pdm_kodkarty) VALUES ('Nowak', 'Jan Nowak', 'C' || @p0)", kod);
            var l = Start(out login, "sprzedaż");
            Wynik w;
            Kontekst.KontekstInstance.BiezacyPracownik = l.F_zwrocLoginDlaLogowaniaTradycyjnego(login, "tajne", out w);
            l.F_otworzSesje(out w); Ok(w);
            l.F_logujSieDoSesji(out w); Ok(w);
            Kontekst.IPresenter = (IPresenterInterface)new PustyPresenter().GetTransparentProxy();
            return l;
        }

        /// <summary>The document's header and lines written as KolejkaDB's writer writes them.</summary>
        static Forest.BazaDanych.DBReader ZapiszNaglowekIPozycje(Dokument dok)
        {
            Wynik w;
            var db = new Forest.BazaDanych.DBReader();
            db.F_pobierzZapytaniaSql(out w); Ok(w);
            dok.Id = db.F_zwrocNoweId("dok__Dokumenty", out w); Ok(w);
            db.F_zapiszDokument(dok.Id, Kontekst.KontekstInstance.SesjaId, Kontekst.KontekstInstance.BiezacyPracownik.Id, Kontekst.KontekstInstance.Sklep.IdSklepu, -1, out w); Ok(w);
            foreach (var p in dok.Pozycje) { db.F_zapiszPozycje(dok.Id, false, p, out w); Ok(w); }
            dok.StanZapisu = Dokument.StanZapisuDokumentuEnum.PozycjeNieZapisane;
            return db;
        }

        [Fact]
        public void SprzedazTowarPoKodzieStornoRabatKlientPlatnoscIZapis()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;

            l.F_stworzNowyDokument();
            var towar = l.F_zwrocTowarOKodzie(kod);
            Assert.Equal(4m, towar.Ceny.CenaBrutto);
            l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 2, -1, -1, null, null, ""));
            var p2 = l.F_stworzPozycje(towar, 1, -1, -1, 0.1m, null, "");
            l.F_dodajPozycjeNaDokument(p2);
            var dok = Kontekst.KontekstInstance.BiezacyDokument;
            Assert.Equal(11.6m, dok.SumaBrutto);
            // Voiding a line adds its negative (Presenter.F_stornujPozycje, then F_fiskalizujPozycje).
            l.F_dodajPozycjeNaDokument(l.F_anulujPozycje(p2));
            Assert.Equal(8m, dok.SumaBrutto);
            Kontekst.KontekstInstance.ListaPodmiotow = l.F_zwrocKlientow(false, out w); Ok(w);
            dok.Kontrahent = l.F_zwrocKlienta("c" + kod, out w); Ok(w);
            Assert.Equal("Jan Nowak", dok.Kontrahent.Nazwa);

            // The save as KolejkaDB's writer makes it (its thread waits on document states: see the report).
            var db = ZapiszNaglowekIPozycje(dok);
            dok.F_podsumujDokument();
            db.F_zapiszWartosciStawekVat(dok, out w); Ok(w);
            db.F_zapiszPodsumowanieDokumentu(dok, out w); Ok(w);
            string numer;
            db.F_zapiszTypIOdbiorceIOpisDokumentu(dok.Id, dok.F_zwrocTypDokumentu(), dok.Powiazany, dok.Uwagi, dok.Kontrahent, null, dok.CzyUproszczona, out numer, out w); Ok(w);
            var gotowka = Kontekst.KontekstInstance.FormyPlatnosci.Find(f => f.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Gotówka);
            gotowka.Kwota = 8m;
            db.F_zapiszPlatnosci(dok.Id, new List<FormaPlatnosci> { gotowka }, out w); Ok(w);
            l.F_ustawDokumentNaZakonczony(dok, out w); Ok(w);
            Assert.Matches(@"^PA \d+/\d{4}$", numer);
            Assert.Equal(numer + " 1 6.50 1.50 8.00 8.00 " + dok.Kontrahent.Id, Sql("SELECT dok_nrpelny || ' ' || dok_stan || ' ' || dok_wartoscnetto || ' ' || dok_wartoscvat || ' ' || " +
                "dok_wartoscbrutto || ' ' || (SELECT sum(kwota) FROM platnosci WHERE dokument_id = dok_id) || ' ' || dok_podmiotid FROM dok__dokumenty WHERE dok_id = @p0", dok.Id));

            // A return: the day's receipts, then the receipt's lines left to return (the voided line nets out).
            var paragon = l.F_ZwrocListeParagonow(DateTime.Today, out w).Find(d => d.Id == dok.Id); Ok(w);
            Assert.Equal("Jan Nowak", paragon.Kontrahent.Nazwa);
            using (var wybor = new Forest.Kontrolki.Final.Inne.WyborDialog())
            {
                // The return's list of receipts (Paragon) shows each by its number.
                wybor.F_ustawDane("Wybierz paragon", new[] { paragon });
                var lista = (System.Windows.Forms.ListBox)typeof(Forest.Kontrolki.Final.Inne.WyborDialog).GetField("c_lista", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wybor);
                Assert.StartsWith(numer + " ", lista.GetItemText(lista.Items[0]));
            }
            using (var zwrotDialog = new Forest.Kontrolki.Final.Sprzedaz.ZwrotDialog())
            {
                // The return dialog's strip (the chosen receipt) holds a line of its font inside its padding: Mono draws no part line.
                var komunikat = (System.Windows.Forms.Label)typeof(Forest.Kontrolki.Final.ProstyDialog).GetField("c_komunikat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(zwrotDialog);
                Assert.InRange(komunikat.Font.Height, 1, komunikat.Height - komunikat.Padding.Vertical);
            }
            var doZwrotu = l.F_zwrocPozycjeDokumentu(paragon, out w); Ok(w);
            Assert.Equal(2m, Assert.Single(doZwrotu, p => p.Ilosc != 0).Ilosc);

            // A new customer entered at the till, made the receipt's buyer; the receipt is then offered for a retail invoice.
            var nowy = new Podmiot { Nazwa = "Anna Kowal", Akronim = "Kowal", KodKarty = "N" + kod };
            nowy.Adres.Wojewodztwo = new Wojewodztwo();
            l.F_wprowadzKontrahenta(nowy, out w); Ok(w);
            Kontekst.KontekstInstance.ListaPodmiotow = l.F_zwrocKlientow(false, out w); Ok(w);
            Assert.Equal(nowy.Id, l.F_zwrocKlienta("n" + kod, out w).Id);
            l.F_aktualizujOdbiorceDokumentu(dok.Id, nowy.Id, out w); Ok(w);
            paragon = l.F_ZwrocListeParagonowDlaFakturyDetalicznej(DateTime.Today, out w).Find(d => d.Id == dok.Id); Ok(w);
            Assert.Equal("Anna Kowal", paragon.Kontrahent.Nazwa);
        }

        [Fact]
        public void AnulowanieParagonuPorzucenieOdzyskiwanegoISzuflada()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;
            Func<Dokument> nowy = () =>
            {
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocTowarOKodzie(kod), 1, -1, -1, null, null, ""));
                ZapiszNaglowekIPozycje(Kontekst.KontekstInstance.BiezacyDokument);
                return Kontekst.KontekstInstance.BiezacyDokument;
            };
            Func<Dokument, object> jest = d => Sql("SELECT count(*) FROM dok__dokumenty WHERE dok_id = @p0", d.Id);
            var anulowany = nowy();
            l.F_anulujBiezacyDokument(out w); Ok(w);
            Assert.Equal(Dokument.StanOtwarciaDokumentuEnum.Anulowany, anulowany.StanOtwarciaDokumentu);
            Assert.Equal(0, jest(anulowany));

            // An unfinished document found at the start and not taken up (Presenter: F_AnulujOdzyskiwanieDokumentu).
            var porzucony = nowy();
            l.F_AnulujOdzyskiwanieDokumentu(porzucony.Id, out w); Ok(w);
            Assert.Equal(0, jest(porzucony));

            l.F_zalogujOtwarcieSzuflady(out w); Ok(w);
            Assert.Equal(1, Sql("SELECT count(*)::int FROM otwarcia_szuflady WHERE sesja_id = @p0", Kontekst.KontekstInstance.SesjaId));
        }
        /// <summary>The document saved and closed as KolejkaDB's writer does it, paid in cash; returns its number.</summary>
        static string Zapisz(LogikaBiznesowa.LogikaBiznesowa l, Dokument dok)
        {
            Wynik w;
            string numer;
            var db = ZapiszNaglowekIPozycje(dok);
            dok.F_podsumujDokument();
            db.F_zapiszWartosciStawekVat(dok, out w); Ok(w);
            db.F_zapiszPodsumowanieDokumentu(dok, out w); Ok(w);
            db.F_zapiszTypIOdbiorceIOpisDokumentu(dok.Id, dok.F_zwrocTypDokumentu(), dok.Powiazany, dok.Uwagi, dok.Kontrahent, null, dok.CzyUproszczona, out numer, out w); Ok(w);
            l.F_ustawDokumentNaZakonczony(dok, out w); Ok(w);
            return numer;
        }

        /// <summary>A document of the given type with a line that corrects the receipt's line (Presenter.F_przejdzDoWystawianiaZwrotu /
        /// ...FakturyDetalicznej, then F_dokonajZwrotuPozycjiLubZakupuDetalicznej for one piece).</summary>
        static Dokument Korekta(LogikaBiznesowa.LogikaBiznesowa l, Dokument paragon, Dokument.TypDokumentuEnum typ, Pozycja.TypPozycjiEnum typPozycji)
        {
            Wynik w;
            l.F_stworzNowyDokument();
            var dok = Kontekst.KontekstInstance.BiezacyDokument;
            dok.CzyUproszczona = false;
            dok.Typ = typ;
            dok.Powiazany = paragon;
            l.F_wlaczUstawieniaDlaZwrotuIDetalicznej();
            var zrodlo = Assert.Single(l.F_zwrocPozycjeDokumentu(paragon, out w)); Ok(w);
            var p = l.F_stworzPozycje(zrodlo.Towar, 1, zrodlo.Lp, zrodlo.Id, zrodlo.RabatBazodanowy, zrodlo.CenaBrutto, "");
            p.TypPozycji = typPozycji;
            l.F_dodajPozycjeNaDokument(p);
            return dok;
        }

        /// <summary>A receipt for three of the good, saved, as the return and invoice lists read it back.</summary>
        static Dokument Paragon(LogikaBiznesowa.LogikaBiznesowa l, string kod)
        {
            Wynik w;
            l.F_stworzNowyDokument();
            l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocTowarOKodzie(kod), 3, -1, -1, null, null, ""));
            var sprzedaz = Kontekst.KontekstInstance.BiezacyDokument;
            Zapisz(l, sprzedaz);
            Kontekst.KontekstInstance.ListaPodmiotow = l.F_zwrocKlientow(false, out w); Ok(w);
            var paragon = l.F_ZwrocListeParagonow(DateTime.Today, out w).Find(d => d.Id == sprzedaz.Id); Ok(w);
            return paragon;
        }

        [Fact]
        public void ZwrotPomniejszaIloscDoZwrotuParagonu()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;
            var paragon = Paragon(l, kod);
            var zwrot = Korekta(l, paragon, Dokument.TypDokumentuEnum.FakturaWewnetrzna, Pozycja.TypPozycjiEnum.Zwrot);
            Zapisz(l, zwrot);
            Assert.Equal(paragon.Id, Sql("SELECT dok_dokumentpowiazanyid FROM dok__dokumenty WHERE dok_id = @p0", zwrot.Id));
            Assert.Equal(2m, Assert.Single(l.F_zwrocPozycjeDokumentu(paragon, out w)).Ilosc);
        }

        [Fact]
        public void ZwrotZZapisemOnLineZamykaSie()
        {
            string kod;
            var l = Zmiana(out kod);
            var paragon = Paragon(l, kod);
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = true;
            try
            {
                // The return's writer is stopped for its lines (F_wlaczUstawieniaDlaZwrotuIDetalicznej); Zatwierdź closes it (zapiszPlatnosci).
                var zwrot = Korekta(l, paragon, Dokument.TypDokumentuEnum.FakturaWewnetrzna, Pozycja.TypPozycjiEnum.Zwrot);
                Wynik w = null;
                Assert.True(System.Threading.Tasks.Task.Run(() => l.F_zapiszDokument(out w)).Wait(15000), "zapiszPlatnosci hangs");
                Ok(w);
                Assert.Matches(@"^ZW \d+/\d{4} 1$", (string)Sql("SELECT dok_nrpelny || ' ' || (SELECT count(*) FROM dok_pozycje WHERE poz_dokumentid = dok_id) FROM dok__dokumenty WHERE dok_id = @p0", zwrot.Id));
            }
            finally { Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = false; }
        }

        [Fact]
        public void FakturaDetalicznaDoParagonu()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;
            var paragon = Paragon(l, kod);
            Assert.False(l.F_CzyParagonPowiazanyZFDetaliczna(paragon.Id, out w)); Ok(w);
            var faktura = Korekta(l, paragon, Dokument.TypDokumentuEnum.FakturaDetaliczna, Pozycja.TypPozycjiEnum.ZakupDetaliczny);
            Assert.Matches(@"^FSD? ", Zapisz(l, faktura) ?? "");
            Assert.True(l.F_CzyParagonPowiazanyZFDetaliczna(paragon.Id, out w)); Ok(w);
            Assert.Contains(paragon.Id, l.F_ZwrocListeParagonowDlaKtorychBylaFSDet(out w)); Ok(w);
        }

        [Fact]
        public void PrzelaczenieMiedzyOtwartymiDokumentamiIOdzyskanieNiezakonczonego()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;
            // Several open documents: Multidokumenty, with sales saved and fiscalised off-line (k81).
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.MultiDokumenty = true;
            var towar = l.F_zwrocTowarOKodzie(kod);
            l.F_stworzNowyDokument();
            l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 2, -1, -1, null, null, ""));
            var pierwszy = Kontekst.KontekstInstance.BiezacyDokument;
            l.F_stworzNowyDokument();
            l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 1, -1, -1, null, null, ""));
            var drugi = Kontekst.KontekstInstance.BiezacyDokument;

            // Back to the first (Presenter.F_przelaczBiezacyDokument): its lines go to the writer's queue again, and it is closed alone.
            Kontekst.KontekstInstance.BiezacyDokument = pierwszy;
            l.F_przywrocDokument(pierwszy);
            foreach (var p in pierwszy.Pozycje) l.F_przywrocPozycjeNaDokument(p);
            Assert.All(pierwszy.Pozycje, p => Assert.True(p.PozycjaPrzywracana));
            Zapisz(l, pierwszy);
            Assert.Equal(8m, Sql("SELECT dok_wartoscbrutto FROM dok__dokumenty WHERE dok_id = @p0", pierwszy.Id));
            Assert.Equal(4m, drugi.SumaBrutto);

            // The second left unfinished, then recovered at the next login (Presenter.c_dialogPrzywracania_OdzyskujDane): its row
            // is dropped and its saved lines (good, quantity, discount, price) are made again from the buffered goods on a new document.
            Kontekst.KontekstInstance.BiezacyDokument = drugi;
            ZapiszNaglowekIPozycje(drugi);
            l.F_AnulujOdzyskiwanieDokumentu(drugi.Id, out w); Ok(w);
            l.F_stworzNowyDokument();
            foreach (var p in drugi.Pozycje)
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocZbuforowanyTowarOId(p.Towar.Id.Value), p.Ilosc, -1, -1, p.RabatBazodanowy, p.CenaBrutto, p.Opis));
            var odzyskany = Kontekst.KontekstInstance.BiezacyDokument;
            Zapisz(l, odzyskany);
            Assert.Equal(0, Sql("SELECT count(*) FROM dok__dokumenty WHERE dok_id = @p0", drugi.Id));
            Assert.Equal(4m, Sql("SELECT dok_wartoscbrutto FROM dok__dokumenty WHERE dok_id = @p0", odzyskany.Id));
        }

        [Fact]
        public void PromocjaDanychPrzykladowychObnizaCenyNabialu()
        {
            // A shop made with sample data (ZalozNowaBazeDanych): the till reads its parameters and promotion and sells dairy 10% off.
            ZarzadzanieTests.WNowejBazie(baza =>
            {
                var ustawienia = Forest.Ustawienia.Ustawienia.UstawieniaInstance;
                string poprzednia = ustawienia.ConnectionString;
                var parametry = ustawienia.ParametrySystemu;
                try
                {
                    ustawienia.ConnectionString = baza.ConnectionString;
                    var l = new LogikaBiznesowa.LogikaBiznesowa();
                    Wynik w;
                    l.F_pobierzZapytaniaSQL(out w); Ok(w);
                    l.F_pobierzParametrySystemu(out w); Ok(w);
                    l.F_pobierzDaneStanowiska(out w); Ok(w);
                    l.F_zwrocDanePromocji(out w); Ok(w);
                    l.F_pobierzTowaryZBiezacymiCenami(true, out w); Ok(w);
                    l.F_stworzNowyDokument();
                    Assert.Equal(7.19m, l.F_stworzPozycje(l.F_zwrocTowarOKodzie("5900000000031"), 1, -1, -1, null, null, "").CenaBrutto);
                    Assert.Equal(4.50m, l.F_stworzPozycje(l.F_zwrocTowarOKodzie("5900000000017"), 1, -1, -1, null, null, "").CenaBrutto);
                }
                finally
                {
                    ustawienia.ConnectionString = poprzednia;
                    ustawienia.ParametrySystemu = parametry;
                }
            }, true);
        }

        [Fact]
        public void PlatnoscKartaPowiazanaIKartaBezPowiazaniaSieSumuje()
        {
            // Paid with a card linked to the trade system's form, then with one not linked; the text printout
            // recalculates the payments first (Presenter.F_wydrukujTekstowoBiezacyDokument: WyliczPlatnosci(false, false)).
            var pln = new Waluta("PLN", "złoty", 1m);
            var dok = new Dokument(Dokument.TypDokumentuEnum.Paragon) { Waluta = pln };
            var powiazana = new FormaPlatnosci { Waluta = pln, Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Karta };
            powiazana.FormaPlatnosciZewn = new FormaPlatnosciZewn { Id = 7, Nazwa = "Terminal" };
            powiazana.Kwota = 5m;
            dok.FormyPlatnosci.Add(powiazana);
            dok.FormyPlatnosci.Add(new FormaPlatnosci { Waluta = pln, Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Karta, Kwota = 3m });
            dok.WyliczPlatnosci(false, false);
            Assert.Equal(8m, dok.Karta);
            Assert.Equal(7, dok.PowiazanaKarta);
        }

        [Fact]
        public void KwotaSlownieBezPustejGrupyTysiecy()
        {
            // The amount in words on the invoice (Dokument.SumaBruttoSlownie): an empty thousands group adds no words.
            var dok = new Dokument(Dokument.TypDokumentuEnum.FakturaSprzedazy) { SumaBrutto = 1000003.45m };
            Assert.Equal("jeden milion trzy PLN 45/100", dok.SumaBruttoSlownie);
        }

        [Fact]
        public void PromocjaCoPiecMiesiecyNieObejmujeMiesiacaPozaCyklem()
        {
            // A promotion every 5 months from January 2024 (Jan, Jun, Nov 2024, Apr, Sep 2025...) is not in force in June 2025.
            var ustawienia = Forest.Ustawienia.Ustawienia.UstawieniaInstance;
            var parametry = ustawienia.ParametrySystemu;
            try
            {
                ustawienia.ParametrySystemu = new ParametrySystemu();
                var promocja = new Promocja { CzyDowolnaGrTw = true, CzyDowolnaGrKh = true, OgraniczonaCzasowo = true, Interwal = 3, CoIle = 5,
                    DataOd = new DateTime(2024, 1, 15), Miesiac = -1, DzienMiesiaca = -1, CalyDzien = true };
                var dok = new Dokument(Dokument.TypDokumentuEnum.Paragon);
                Assert.True(promocja.CzyObejmuje(new Towar(), dok, new DateTime(2024, 6, 20)));
                Assert.False(promocja.CzyObejmuje(new Towar(), dok, new DateTime(2025, 6, 20)));
            }
            finally { ustawienia.ParametrySystemu = parametry; }
        }

        [Fact]
        public void PrzelaczenieZZapisemOnLineIZamkniecieDokumentuPrzywroconego()
        {
            string kod;
            var l = Zmiana(out kod);
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = true;
            try
            {
                // Sales saved on-line: each document's writer saves its header and lines as they come (Nowy dok. starts the second).
                var towar = l.F_zwrocTowarOKodzie(kod);
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 2, -1, -1, null, null, ""));
                var pierwszy = Kontekst.KontekstInstance.BiezacyDokument;
                Assert.True(System.Threading.SpinWait.SpinUntil(() => pierwszy.Pozycje.TrueForAll(p => p.StanZapisu == Pozycja.StanZapisuPozycjiEnum.Zapisana), 10000));
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 1, -1, -1, null, null, ""));

                // Back to the first (Presenter.F_przelaczBiezacyDokument), then closed as Płatność closes it (zapiszPlatnosci).
                Kontekst.KontekstInstance.BiezacyDokument = pierwszy;
                l.F_przywrocDokument(pierwszy);
                foreach (var p in pierwszy.Pozycje) l.F_przywrocPozycjeNaDokument(p);
                Wynik w = null;
                Assert.True(System.Threading.Tasks.Task.Run(() => l.F_zapiszDokument(out w)).Wait(15000), "zapiszPlatnosci hangs");
                Ok(w);
                Assert.Equal("8.00 1", Sql("SELECT dok_wartoscbrutto || ' ' || (SELECT count(*) FROM dok_pozycje WHERE poz_dokumentid = dok_id) FROM dok__dokumenty WHERE dok_id = @p0", pierwszy.Id));
            }
            finally { Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = false; }
        }

        [Fact]
        public void ZapisOnLineCzekajacyNaZapisPozycjiDostajeOdpowiedz()
        {
            string kod;
            var l = Zmiana(out kod);
            Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = true;
            try
            {
                // An on-line receipt with its lines saved: the end discount (Presenter.F_wprowadzRabat) asks the idle writer
                // whether all is saved, and is answered at once each time.
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocTowarOKodzie(kod), 2, -1, -1, null, null, ""));
                var dok = Kontekst.KontekstInstance.BiezacyDokument;
                Assert.True(System.Threading.SpinWait.SpinUntil(() => dok.Pozycje.TrueForAll(p => p.StanZapisu == Pozycja.StanZapisuPozycjiEnum.Zapisana), 10000));
                for (int i = 0; i < 5; i++)
                    Assert.True(l.F_czyWszystkiePozycjeZapisane(), "answer " + i);
            }
            finally
            {
                l.F_wlaczUstawieniaDlaZwrotuIDetalicznej();
                Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy = false;
            }
        }

        [Fact]
        public void StanTowaruBezWierszaWBazieToZero()
        {
            string kod;
            var l = Zmiana(out kod);
            Wynik w;
            // A good the shop database no longer holds (still in the till's buffer): its fresh stock
            // (Presenter.F_DBzwrocStanTowaruOId) reads as none.
            Assert.Equal(0m, l.F_zwrocAktualnyStanTowaruOId(int.MaxValue, out w));
            Ok(w);
        }

        /// <summary>Runs in an application domain of its own: the stand-in's service name is one per domain, and the devices test publishes it too.</summary>
        public class Fiskalizacja : MarshalByRefObject
        {
            public string Uruchom()
            {
                string kod;
                var l = Zmiana(out kod);
                var ustawienia = new Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "DFK", DrukujNumerSystemowy = true, AdresSerwisu = Forest.Urzadzenia.ObiektyUstawien.AdresSerwisuFiskalizacji.Parsuj("tcp://127.0.0.1:35431") };
                var serwis = Forest.Stubs.SerwerFiskalizacji.SerwerFiskalizacjiStandIn.Opublikuj(ustawienia.AdresSerwisu, ustawienia);
                Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna = new Forest.Urzadzenia.DrukarkaFiskalna(ustawienia);
                var wynik = l.F_inicjujFiskalizacje() + " " + l.F_otworzSzuflade() + " " + serwis.OtwarciaSzuflady("DFK");
                // A receipt is printed whole when it is closed, the last document again on demand (the presenter's
                // fiskalizujPoprzedniDokument), and the day ends with the daily report.
                var parametry = Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu;
                parametry.FiskalizujParagony = true;
                parametry.FiskalizacjaOnLineSprzedazy = false;
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocTowarOKodzie(kod), 2, -1, -1, null, null, ""));
                var paragon = Kontekst.KontekstInstance.BiezacyDokument;
                Zapisz(l, paragon);
                l.F_fiskalizujDokument(1, false);
                Kontekst.KontekstInstance.OstatnioZapisanyDokument = paragon;
                typeof(LogikaBiznesowa.LogikaBiznesowa).GetMethod("F_fiskalizujPoprzedniDokument", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l, new object[] { 1, false });
                // The presenter stores such a receipt as fiscalised (F_DBustawDokumentNaZafiskalizowany: Detaliczny and VatDetaliczny).
                wynik += " " + paragon.StanOtwarciaDokumentu + " " + string.Join(",", serwis.Wydrukowane("DFK")).Replace(paragon.Id.ToString(), "paragon") + " " + (paragon.Typ == Dokument.TypDokumentuEnum.Detaliczny);
                // On-line sale: each line goes to the printer as it is added, a voided line too, and closing the receipt ends it.
                parametry.FiskalizacjaOnLineSprzedazy = true;
                l.F_stworzNowyDokument();
                var towar = l.F_zwrocTowarOKodzie(kod);
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 2, -1, -1, null, null, ""));
                var p2 = l.F_stworzPozycje(towar, 1, -1, -1, null, null, "");
                l.F_dodajPozycjeNaDokument(p2);
                l.F_dodajPozycjeNaDokument(l.F_anulujPozycje(p2));
                var online = Kontekst.KontekstInstance.BiezacyDokument;
                Zapisz(l, online);
                l.F_fiskalizujDokument(1, false);
                var wydruk = System.IO.File.ReadAllText(Forest.Stubs.SerwerFiskalizacji.SerwerFiskalizacjiStandIn.PlikWydrukow("DFK")).TrimEnd().Split(new[] { "\n\n" }, StringSplitOptions.None);
                // A return, line by line too, is not registered fiscally: the printer prints its receipt and nothing for the return.
                var doZwrotu = Paragon(l, kod);
                l.F_fiskalizujDokument(1, false);
                Zapisz(l, Korekta(l, doZwrotu, Dokument.TypDokumentuEnum.FakturaWewnetrzna, Pozycja.TypPozycjiEnum.Zwrot));
                l.F_fiskalizujDokument(1, false);
                // An on-line receipt cancelled (Ctrl+X), then the drawer: the till takes the printer again.
                Wynik w;
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(towar, 1, -1, -1, null, null, ""));
                l.F_anulujBiezacyDokument(out w);
                wynik += " " + System.Threading.Tasks.Task.Run(() => l.F_otworzSzuflade()).Wait(15000) + " " + serwis.OtwarciaSzuflady("DFK");
                return wynik + " " + online.StanOtwarciaDokumentu + " " + serwis.Wydrukowane("DFK")[2].Equals(online.Id) + " " + wydruk[wydruk.Length - 1].Substring(20).Replace("\n", "|").Replace("y " + online.Id, "y online")
                    + " " + serwis.Wydrukowane("DFK").Count + " " + l.F_wykonajRaportDobowy() + " " + serwis.RaportyDobowe("DFK");
            }
        }

        /// <summary>Two receipts open at once (Multidokumenty), each with its own document discount, in the recovery file.</summary>
        public class OdzyskiwanieRabatow : MarshalByRefObject
        {
            public string Uruchom()
            {
                string kod;
                var l = Zmiana(out kod);
                Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.MultiDokumenty = true;
                var presenter = new Forest.Presenter.Base.Presenter();
                typeof(Forest.Presenter.Base.Presenter).GetField("m_logikaBiznesowa", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, l);
                Kontekst.IPresenter = presenter;
                // The start's paths and connection (Presenter.Uruchamianie), then the recovery.
                Forest.Common.Global.Inicjalizuj();
                Forest.Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia = new DanePolaczenia { NazwaBazy = "forest_kasa" };
                presenter.F_inicjujOdzyskiwanieInformacji();
                // The first at 10%, then a new one (as the recovery starts it) at 5%; then the file as each change writes it.
                presenter.F_rozpocznijNowyDokumentZPrzywracania();
                presenter.F_wprowadzRabatNaDokument(0.1m, false);
                presenter.F_rozpocznijNowyDokumentZPrzywracania();
                presenter.F_wprowadzRabatNaDokument(0.05m, false);
                typeof(Forest.Presenter.Base.Presenter).GetMethod("F_serializujDane", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(presenter, null);
                var plik = System.IO.Path.Combine(Forest.Common.Global.CommonApplicationDataDirectory, "restore", "forest_kasa_" + Kontekst.KontekstInstance.BiezacyPracownik.Login + ".fst");
                var xml = System.Xml.Linq.XDocument.Load(plik);
                System.IO.File.Delete(plik);
                return string.Join(" ", System.Linq.Enumerable.Select(xml.Root.Elements("Dokument"), d => (string)d.Element("Rabat")));
            }
        }

        [Fact]
        public void PlikOdzyskiwaniaZapisujeRabatKazdegoDokumentu()
        {
            var domena = AppDomain.CreateDomain("OdzyskiwanieRabatow", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var f = (OdzyskiwanieRabatow)domena.CreateInstanceAndUnwrap(typeof(OdzyskiwanieRabatow).Assembly.FullName, typeof(OdzyskiwanieRabatow).FullName);
                Assert.Equal(0.1m + " " + 0.05m, f.Uruchom());
            }
            finally { AppDomain.Unload(domena); }
        }

        /// <summary>A plain item code scanned in the "Zmienny - stały" mode (Presenter.F_zakupTowar), in an application domain of its own as above.</summary>
        public class SkanowanieNajpierwZmienny : MarshalByRefObject
        {
            public int Uruchom()
            {
                string kod;
                var l = Zmiana(out kod);
                Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.IdentyfikacjaKoduKreskowego = ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum.NajpierwZmienny;
                var presenter = new Forest.Presenter.Base.Presenter();
                typeof(Forest.Presenter.Base.Presenter).GetField("m_logikaBiznesowa", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, l);
                typeof(Forest.Presenter.Base.Presenter).GetField("c_sprzedazDialog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, new Forest.Kontrolki.Final.Sprzedaz.SprzedazDialog());
                Kontekst.IPresenter = presenter;
                l.F_stworzNowyDokument();
                presenter.F_zakupTowar(kod);
                return Kontekst.KontekstInstance.BiezacyDokument.Pozycje.Count;
            }
        }

        [Fact]
        public void KodTowaruZwyklegoWTrybieNajpierwZmiennySprzedajeTowar()
        {
            var domena = AppDomain.CreateDomain("SkanowanieNajpierwZmienny", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var f = (SkanowanieNajpierwZmienny)domena.CreateInstanceAndUnwrap(typeof(SkanowanieNajpierwZmienny).Assembly.FullName, typeof(SkanowanieNajpierwZmienny).FullName);
                Assert.Equal(1, f.Uruchom());
            }
            finally { AppDomain.Unload(domena); }
        }

        /// <summary>The last saved receipt fiscalised from the till's menu (Ctrl+P, "Zatwierdź"), in an application domain of its own as above.</summary>
        public class FiskalizacjaOstatniego : MarshalByRefObject
        {
            public string Uruchom()
            {
                string kod;
                var l = Zmiana(out kod);
                var ustawienia = new Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "DFO", AdresSerwisu = Forest.Urzadzenia.ObiektyUstawien.AdresSerwisuFiskalizacji.Parsuj("tcp://127.0.0.1:35432") };
                var serwis = Forest.Stubs.SerwerFiskalizacji.SerwerFiskalizacjiStandIn.Opublikuj(ustawienia.AdresSerwisu, ustawienia);
                Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna = new Forest.Urzadzenia.DrukarkaFiskalna(ustawienia);
                l.F_inicjujFiskalizacje();
                var parametry = Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu;
                parametry.FiskalizujParagony = true;
                parametry.FiskalizacjaOnLineSprzedazy = false;
                l.F_stworzNowyDokument();
                l.F_dodajPozycjeNaDokument(l.F_stworzPozycje(l.F_zwrocTowarOKodzie(kod), 1, -1, -1, null, null, ""));
                var paragon = Kontekst.KontekstInstance.BiezacyDokument;
                Zapisz(l, paragon);
                Kontekst.KontekstInstance.OstatnioZapisanyDokument = paragon;
                var presenter = new Forest.Presenter.Base.Presenter();
                typeof(Forest.Presenter.Base.Presenter).GetField("m_logikaBiznesowa", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, l);
                typeof(Forest.Presenter.Base.Presenter).GetMethod("F_fiskalizujOstatnioZapisanyDokument", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(presenter, null);
                return serwis.Wydrukowane("DFO").Count + " " + paragon.StanFiskalizacji;
            }
        }

        [Fact]
        public void FiskalizacjaOstatniegoParagonuZaznaczaGoJakoZafiskalizowany()
        {
            var domena = AppDomain.CreateDomain("FiskalizacjaOstatniego", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var f = (FiskalizacjaOstatniego)domena.CreateInstanceAndUnwrap(typeof(FiskalizacjaOstatniego).Assembly.FullName, typeof(FiskalizacjaOstatniego).FullName);
                Assert.Equal("1 Zafiskalizowany", f.Uruchom());
            }
            finally { AppDomain.Unload(domena); }
        }

        [Fact]
        public void SerwisFiskalizacjiSzufladaParagonPonownyWydrukSprzedazOnLineIRaportDobowy()
        {
            var domena = AppDomain.CreateDomain("Fiskalizacja", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var f = (Fiskalizacja)domena.CreateInstanceAndUnwrap(typeof(Fiskalizacja).Assembly.FullName, typeof(Fiskalizacja).FullName);
                Assert.Equal("OK True 1 Fiskalny paragon,paragon True True 2 Fiskalny True PARAGON FISKALNY|Chleb 2 szt. x 4.00 = 8.00 23%|Chleb 1 szt. x 4.00 = 4.00 23%|" +
                    "STORNO Chleb 1 szt. x 4.00 = 4.00 23%|SUMA PLN 8.00|WPŁATA 8.00 RESZTA 0.00|Nr systemowy online 4 True 1", f.Uruchom());
            }
            finally { AppDomain.Unload(domena); }
        }
    }
}
