using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Forest.Kontrolki.Final.Bilans;
using Forest.Kontrolki.Final.Inne;
using Forest.Kontrolki.Final.Logowanie;
using Forest.Kontrolki.Final.Sprzedaz;
using Forest.Obiekty;
using Xunit;

namespace Forest.Tests
{
    public class KasaDialogiTests
    {
        /// <summary>Panel logowania, który "rozpoznaje" wskazanego pracownika.</summary>
        class PanelTestowy : IPanelLogowania
        {
            /// <summary>
            /// Whatever is set here is returned as the recognised user, whatever code was read.
            /// </summary>
            public Uzytkownik Rozpoznany;
            /// <summary>
            /// Counts F_wyswietlBladLogowania calls, the only sign here that a login was refused.
            /// </summary>
            public int BledyLogowania;
            public event EventHandler Loguj;
            public string F_zwrocLogin() { return ""; }
            public string F_zwrocHaslo() { return ""; }
            public string F_zwrocKodKarty() { return ""; }
            public string F_zwrocPin() { return ""; }
            /// <summary>
            /// Only Enter raises Loguj.
            /// </summary>
            public void F_obsluzZnakSpecjalnyDown(Keys e) { if (e == Keys.Enter && Loguj != null) Loguj(this, EventArgs.Empty); }
            public void F_obsluzZnakZwykly(char znak) { }
            public void F_przyjmijPracownikow(List<Uzytkownik> pracownicy) { }
            public void F_wyswietlBladLogowania() { BledyLogowania++; }
            public void F_resetuj() { }
            public ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania() { return ParametrySystemu.LogowanieTypEnum.Kod; }
            public void F_obsluzZnakSpecjalnyUp(Keys e) { }
            public void F_obsluzKolkoMyszy(int delta) { }
            public Uzytkownik F_czyDaneLogowaniaPoprawne() { return Rozpoznany; }
        }

        /// <summary>
        /// Feeds the text character by character, as key presses; "\r" acts as Enter.
        /// </summary>
        static void Wpisz(KlawiaturaAlfanumeryczna k, string tekst)
        {
            foreach (char z in tekst) k.F_obsluzZnakZwykly(z);
        }

        [Fact]
        public void IloscZKlawiaturyMaLimitMiejscPoPrzecinkuIBezMinusaAAnulowanieDajeNull()
        {
            // Expected texts use the current culture's separator, so the test holds under any
            // culture.
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            using (var ilosc = new IloscDialog())
            using (var cena = new CenaDialog { MozliweUjemneWartosci = true })
            {
            ilosc.BiezacaWartosc = "";
            ilosc.F_resetuj();
            // The minus is dropped and digits past the third decimal are ignored: "-1.2345" gives
            // 1.234.
            Wpisz(ilosc, "-1.2345\r");
            Assert.Equal("1" + sep + "234", ilosc.Rezultat);
            Assert.Equal(1.234m, ilosc.WprowadzonaIlosc);
            // Shown again, the quantity left in the field is replaced by the first digit typed.
            ilosc.F_resetuj();
            Wpisz(ilosc, "3\r");
            Assert.Equal(3m, ilosc.WprowadzonaIlosc);

            // CenaDialog accepts a minus but only two decimals, and "," is taken as the separator:
            // "-5,129" gives -5.12.
            cena.BiezacaWartosc = "";
            cena.F_resetuj();
            Wpisz(cena, "-5,129");
            Assert.Equal("-5" + sep + "12", cena.BiezacaWartosc);
            // Character 27 is Escape. Cancelling leaves WprowadzonaCena null.
            cena.F_obsluzZnakZwykly((char)27);
            Assert.Null(cena.WprowadzonaCena);
            }
        }

        [Fact]
        public void DologowanieUdajeSieTylkoPracownikowiZUprawnieniem()
        {
            var kierownik = new Uzytkownik { Id = 7, Login = "kierownik" };
            var kasjer = new Uzytkownik { Id = 8, Login = "kasjer" };
            // The panel decides who is recognised; the codes read below do not.
            var panel = new PanelTestowy { Rozpoznany = kasjer };
            using (var dialog = new DologowanieDialog())
            {
            dialog.F_ustawRodzajLogowania(panel);
            // Only kierownik is on the dialog's list of employees.
            dialog.F_przypiszPracownikow(new List<Uzytkownik> { kierownik });
            dialog.F_resetuj();

            dialog.F_wprowadzKodZCzytnika("8");
            Assert.False(dialog.Dologowano);
            // The cashier is recognised but not on the list, which counts as a login error and not
            // an additional login.
            Assert.Equal(1, panel.BledyLogowania);

            panel.Rozpoznany = kierownik;
            dialog.F_wprowadzKodZCzytnika("7");
            Assert.True(dialog.Dologowano);
            }
        }

        [Fact]
        public void KwotaBilansuWpisywanaWPoleFormyPlatnosciACyfryPoEnterIdaDoPaneluLogowania()
        {
            // Kontekst.KontekstInstance is shared by all tests, so the payment forms are restored
            // in finally.
            var formy = Kontekst.KontekstInstance.FormyPlatnosci;
            Kontekst.KontekstInstance.FormyPlatnosci = new List<FormaPlatnosci> { new FormaPlatnosci { Id = 1, Nazwa = "Gotówka" }, new FormaPlatnosci { Id = 2, Nazwa = "Karta" } };
            var panel = new PanelTestowy();
            try
            {
                using (var bilans = new BilansOtwarciaDialog())
                {
                    bilans.F_ustawRodzajLogowania(panel, new List<Uzytkownik>());
                    bilans.F_inicjuj();
                    // Tab reaches the first amount field, the keys edit it (backspace included), Enter goes back to the approver's panel.
                    bilans.F_obsluzZnakSpecjalnyDown(Keys.Tab);
                    // "2050" followed by Backspace leaves 205 in the first amount field.
                    foreach (char z in "2050") bilans.F_obsluzZnakZwykly(z);
                    bilans.F_obsluzZnakSpecjalnyDown(Keys.Back);
                    bilans.F_obsluzZnakSpecjalnyDown(Keys.Enter);
                    // The second Enter reaches the panel, where no one is recognised, which gives
                    // one login error.
                    bilans.F_obsluzZnakSpecjalnyDown(Keys.Enter);
                    // The second payment form is never touched and stays 0.
                    Assert.Equal(new[] { 205m, 0m }, bilans.F_zwrocNominaly().ConvertAll(n => n.Kwota));
                    Assert.Equal(1, panel.BledyLogowania);
                }
            }
            finally { Kontekst.KontekstInstance.FormyPlatnosci = formy; }
        }

        /// <summary>The till's form as the dialogs see it (Kontekst.IPresenter): records the members called.</summary>
        class ZapisujacyPresenter : System.Runtime.Remoting.Proxies.RealProxy
        {
            public readonly List<string> Wywolania = new List<string>();
            public readonly List<object[]> Argumenty = new List<object[]>();
            /// <summary>
            /// A transparent proxy for IPresenterInterface. Calls are only recorded; nothing is
            /// done.
            /// </summary>
            public ZapisujacyPresenter() : base(typeof(IPresenterInterface)) { }
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage m)
            {
                var wywolanie = (System.Runtime.Remoting.Messaging.IMethodCallMessage)m;
                Wywolania.Add(wywolanie.MethodName);
                Argumenty.Add(wywolanie.Args);
                // A value returned is the type's default (a state enum: 0).
                Type typ = ((System.Reflection.MethodInfo)wywolanie.MethodBase).ReturnType;
                // A value-type return must not be null, so Activator.CreateInstance supplies its
                // default (0, false). void and reference types return null.
                return new System.Runtime.Remoting.Messaging.ReturnMessage(typ.IsValueType && typ != typeof(void) ? Activator.CreateInstance(typ) : null, null, 0, null, wywolanie);
            }
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        static IEnumerable<Control> Kontrolki(Control c)
        {
            foreach (Control k in c.Controls) { yield return k; foreach (Control d in Kontrolki(k)) yield return d; }
        }

        /// <summary>Clicks the window's button of this text, as a user does (the window is not shown, so through OnClick).</summary>
        static void Kliknij(Control okno, string tekst)
        {
            // Find returns the first match. An unknown text gives null, and the Invoke below then
            // throws.
            Button przycisk = (Button)new List<Control>(Kontrolki(okno)).Find(k => k is Button && k.Text == tekst);
            // OnClick is protected. Calling it directly raises Click on a window that is not
            // shown.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(przycisk, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void InformacjeOProgramieZglaszajaBladRaportemBledow()
        {
            var presenter = new ZapisujacyPresenter();
            // Kontekst.IPresenter is shared, so the previous presenter is put back in finally.
            var poprzedni = Kontekst.IPresenter;
            Kontekst.IPresenter = (IPresenterInterface)presenter.GetTransparentProxy();
            try
            {
                using (var about = new AboutDialog())
                {
                    Kliknij(about, "Zgłoś błąd");
                    Assert.Equal(new[] { "F_raportujBlad" }, presenter.Wywolania);
                }
            }
            finally { Kontekst.IPresenter = poprzedni; }
        }

        [Fact]
        public void NadplataZapisujeReszteJakoUjemnaPlatnoscWFormieReszty()
        {
            var presenter = new ZapisujacyPresenter();
            var poprzedni = Kontekst.IPresenter;
            // The change form and the current document are shared too, and are restored in
            // finally.
            var reszty = Kontekst.KontekstInstance.DomyslnaFormaReszty;
            var biezacy = Kontekst.KontekstInstance.BiezacyDokument;
            Kontekst.IPresenter = (IPresenterInterface)presenter.GetTransparentProxy();
            try
            {
                var gotowka = new FormaPlatnosci { Id = 1, Nazwa = "Gotówka", Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Gotowka, Waluta = new Waluta("PLN", null, 1) };
                Kontekst.KontekstInstance.DomyslnaFormaReszty = gotowka;
                using (var sprzedaz = new SprzedazDialog())
                {
                    // 20 handed over for 16.89: the change, 3.11, is a negative payment in the change form; an exact split adds none.
                    var dokument = new Dokument { WartoscCalkowita = 16.89m };
                    Kontekst.KontekstInstance.BiezacyDokument = dokument;
                    sprzedaz.F_zaplac(gotowka, 20m);
                    // 20 - 16.89 = 3.11, stored as -3.11. SumaWplat counts only the 20 paid.
                    Assert.Equal(new[] { 20m, -3.11m }, dokument.FormyPlatnosci.ConvertAll(f => f.Kwota));
                    Assert.Equal(20m, dokument.SumaWplat);
                    dokument = new Dokument { WartoscCalkowita = 4.5m };
                    Kontekst.KontekstInstance.BiezacyDokument = dokument;
                    // 2 + 2.5 = 4.5 exactly, so no change row is added.
                    sprzedaz.F_zaplac(gotowka, 2m);
                    sprzedaz.F_zaplac(new FormaPlatnosci { Id = 2, Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Karta }, 2.5m);
                    Assert.Equal(new[] { 2m, 2.5m }, dokument.FormyPlatnosci.ConvertAll(f => f.Kwota));
                }
            }
            finally { Kontekst.IPresenter = poprzedni; Kontekst.KontekstInstance.DomyslnaFormaReszty = reszty; Kontekst.KontekstInstance.BiezacyDokument = biezacy; }
        }

        [Fact]
        public void ZamknijProgramNaLogowaniuZamykaKaseBezSprawdzaniaZmiany()
        {
            var presenter = new ZapisujacyPresenter();
            var poprzedni = Kontekst.IPresenter;
            Kontekst.IPresenter = (IPresenterInterface)presenter.GetTransparentProxy();
            try
            {
                using (var logowanie = new LogowanieDialog())
                {
                    Kliknij(logowanie, "Zamknij program");
                    // No one is logged in: the till closes at once, past the checks for leaving a shift.
                    Assert.Equal(new[] { "F_zamknijAplikacje" }, presenter.Wywolania);
                    // F_zamknijAplikacje receives false here.
                    Assert.Equal(new object[] { false }, presenter.Argumenty[0]);
                }
            }
            finally { Kontekst.IPresenter = poprzedni; }
        }

        [Fact]
        public void BilansZatwierdzonyZamykaSieIPokazujeZnowuPrzyNastepnejZmianie()
        {
            var szef = new Uzytkownik { Id = 1, Login = "szef" };
            var presenter = new ZapisujacyPresenter();
            var poprzedni = Kontekst.IPresenter;
            Kontekst.IPresenter = (IPresenterInterface)presenter.GetTransparentProxy();
            try
            {
                using (var bilans = new BilansOtwarciaDialog())
                {
                    // Counts Closing events, one per approval.
                    int zamkniecia = 0;
                    bilans.Closing += d => zamkniecia++;
                    bilans.F_ustawRodzajLogowania(new PanelTestowy { Rozpoznany = szef }, new List<Uzytkownik> { szef });
                    // The presenter shows it without ShowDialog (F_wyswietlBilans), at each new shift of the run.
                    for (int i = 1; i <= 2; i++)
                    {
                        bilans.Show();
                        bilans.F_wprowadzKodZCzytnika("1");
                        // Each pass closes the dialog once more: 1, then 2.
                        Assert.Equal(i, zamkniecia);
                        Assert.False(bilans.Visible);
                    }
                    // Two such presenter calls per approval, over two passes: 2 × 2 = 4.
                    Assert.Equal(4, presenter.Wywolania.FindAll(w => w.StartsWith("F_wprowadzBilansPoczatkowy") || w.StartsWith("F_zakonczBilansPoczatkowy")).Count);
                }
            }
            finally { Kontekst.IPresenter = poprzedni; }
        }

        [Fact]
        public void BilansNieJestZatwierdzanyPrzezNieuprawnionego()
        {
            // The recognised user has id 3, but only id 1 may approve.
            var panel = new PanelTestowy { Rozpoznany = new Uzytkownik { Id = 3, Login = "obcy" } };
            using (var bilans = new BilansOtwarciaDialog())
            {
            bilans.F_ustawRodzajLogowania(panel, new List<Uzytkownik> { new Uzytkownik { Id = 1, Login = "szef" } });

            bilans.F_wprowadzKodZCzytnika("3");

            // No approver is set, and the refusal shows as one login error.
            Assert.Null(bilans.Zatwierdzajacy);
            Assert.Equal(1, panel.BledyLogowania);
            }
        }
    }
}
