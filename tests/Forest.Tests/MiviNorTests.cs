using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MiviNor;
using Xunit;

namespace Forest.Tests
{
    /// <summary>
    /// Mono's Windows Forms keep one list of open forms for all threads, so these tests run apart
    /// from every other test (a test that counts open forms would see theirs).
    /// </summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsKolekcja { }

    /// <summary>
    /// The touch controls of part 004, driven as the till's screens drive them (Windows Forms under
    /// Xvfb).
    /// </summary>
    [Collection("WinForms")]
    public class MiviNorTests
    {
        static readonly BindingFlags Ukryte = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        static T Pole<T>(object o, string nazwa) => (T)o.GetType().GetField(nazwa, Ukryte).GetValue(o);

        /// <summary>Raises a protected OnXxx of a control, as a click or a touch on screen does.</summary>
        static void Wywolaj(Control c, string metoda, EventArgs e) =>
            typeof(Control).GetMethod(metoda, Ukryte, null, new[] { e is MouseEventArgs ? typeof(MouseEventArgs) : typeof(EventArgs) }, null).Invoke(c, new object[] { e });

        static MouseEventArgs Lewy => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        static void Wcisnij(object klawiatura, string przycisk) => Wywolaj(Pole<ForestButton>(klawiatura, przycisk), "OnMouseDown", Lewy);

        static Color Piksel(Control c, int x, int y)
        {
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                return Color.FromArgb(bmp.GetPixel(x, y).ToArgb());
            }
        }

        static void Pompuj(int ms)
        {
            for (var koniec = DateTime.Now.AddMilliseconds(ms); DateTime.Now < koniec; Thread.Sleep(10))
                Application.DoEvents();
        }

        internal static void WKulturze(string kultura, Action dzialanie)
        {
            var stara = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(kultura);
            try { dzialanie(); } finally { Thread.CurrentThread.CurrentCulture = stara; }
        }

        [Fact]
        public void PasekSzybkiegoWyboruZaznaczaElementIRysujeStanyPrzycisku()
        {
            using (var forma = new Form())
            {
                var pasek = new ForestQuickBar { Width = 600, KolorTlaElementuKliknietego = Color.Green };
                forma.Controls.Add(pasek);
                forma.Show();
                var zdarzenia = new List<string>();
                pasek.ZaznaczonoElement += (i, w) => zdarzenia.Add(i + ":" + w);
                pasek.F_dodajElement("Paragon", "P", null);
                // The bar shrinks to its buttons after each add; the host gives it room again.
                pasek.Width = 600;
                pasek.F_dodajElement("Faktura", "F", new Bitmap(22, 29));
                var przyciski = Pole<List<ForestButton>>(pasek, "m_przyciski");
                Assert.Equal(2, przyciski.Count);
                Assert.Equal(przyciski[0].Width + przyciski[1].Width + 2, pasek.Width);

                var faktura = przyciski[1];
                Assert.Equal(Color.White.ToArgb(), Piksel(faktura, 5, 5).ToArgb());
                Wywolaj(faktura, "OnMouseDown", Lewy);
                Assert.Equal(Funkcje.F_zwrocKolor(Color.White, -60, -60, -60), Piksel(faktura, 5, 5));
                Wywolaj(faktura, "OnMouseUp", Lewy);
                Wywolaj(faktura, "OnClick", EventArgs.Empty);
                Assert.Equal(new[] { "1:F" }, zdarzenia);
                Assert.Equal(Color.Green, faktura.KolorTla1);
                Assert.Equal(ForestButton.StanPrzyciskuEnum.Zaznaczony, faktura.StanPrzycisku);
                Wywolaj(faktura, "OnMouseLeave", EventArgs.Empty);
                Assert.Equal(Color.Green.ToArgb(), Piksel(faktura, 5, 5).ToArgb());

                // Chosen from code without the event: the old choice goes back to the normal colour.
                pasek.F_wybierzElement("P", false);
                Assert.Single(zdarzenia);
                Assert.Same(przyciski[0], pasek.PrzyciskWybrany);
                Assert.Equal(Color.White, faktura.KolorTla1);

                pasek.F_usunElement("F");
                Assert.Equal(new object[] { "P" }, pasek.Wartosci);
                Assert.Equal(przyciski[0].Width + 1, pasek.Width);
            }
        }

        [Fact]
        public void GrupaPrzyciskowLiczyTylkoPrzyciskiZOpisem()
        {
            using (var forma = new Form())
            {
                var grupa = new ForestGroupButtons { Width = 200 };
                forma.Controls.Add(grupa);
                var wybrane = new List<int>();
                grupa.WybranoPrzycisk += i => wybrane.Add(i);
                // A count set before any labels gives separators only.
                Assert.All(new ForestGroupButtons { IloscPrzyciskow = 2 }.Przyciski, p => Assert.False(p.Enabled));
                grupa.EtykietyPrzyciskow = new[] { "Gotówka", "", "Karta" };
                grupa.IloscPrzyciskow = 3;
                // The empty label is a disabled separator, one pixel high from the next layout on.
                Assert.False(grupa.Przyciski[1].Enabled);
                grupa.Height = 300;
                Assert.Equal(1, grupa.Przyciski[1].Height);

                Wywolaj(grupa.Przyciski[2], "OnMouseDown", Lewy);
                Assert.Equal(new[] { 1 }, wybrane);
                Assert.Equal(grupa.WybranyKolorTla1, grupa.Przyciski[2].KolorTla1);

                grupa.F_wybierzOpcje(0, false);
                Assert.Single(wybrane);
                Assert.Equal(grupa.KolorTla1, grupa.Przyciski[2].KolorTla1);
                Assert.Equal(grupa.WybranyKolorTla1, grupa.Przyciski[0].KolorTla1);
                grupa.F_wybierzOpcje(-1);
                Assert.Equal(grupa.KolorTla1, grupa.Przyciski[0].KolorTla1);

                var menu = new ForestGroupButtonsSOS { Height = 200 };
                forma.Controls.Add(menu);
                menu.WybranoPrzycisk += i => wybrane.Add(10 + i);
                menu.NazwyPrzyciskow = new[] { "Sklepy", "Harmonogram" };
                menu.IloscPrzyciskow = 2;
                Assert.Equal("Harmonogram", menu.Przyciski[1].Text);
                Wywolaj(menu.Przyciski[1], "OnClick", EventArgs.Empty);
                Assert.Equal(11, wybrane[1]);
                Assert.Equal(menu.FontWybranegoElementu, menu.Przyciski[1].Font);
                Assert.Equal(0, menu.Przyciski[1].Margin.Left);
            }
        }

        [Fact]
        public void GrupaPrzyciskowWybieraPrzyciskBezWlasnegoKoloru()
        {
            using (var forma = new Form())
            {
                var grupa = new ForestGroupButtons { Width = 200 };
                forma.Controls.Add(grupa);
                var wybrane = new List<int>();
                grupa.WybranoPrzycisk += i => wybrane.Add(i);
                // Only the first button brings its own colour; the second is added without one.
                grupa.F_dodajElement("Gotówka", "G", Color.Red, Color.Orange, null);
                grupa.F_dodajElement("Karta", "K");
                grupa.F_wybierzOpcje(1);
                Assert.Equal(new[] { 1 }, wybrane);
            }
        }

        [Fact]
        public void KlawiaturaNumerycznaWysylaZnakiIKlawisze()
        {
            WKulturze("pl-PL", () =>
            {
                var klawiatura = new ForestKlawiaturaNumeryczna();
                var znaki = new StringBuilder();
                var klawisze = new List<Keys>();
                klawiatura.NacisnietoZnak += z => znaki.Append(z);
                klawiatura.NacisnietoKlawisz += k => klawisze.Add(k);
                Wcisnij(klawiatura, "c_7");
                Wcisnij(klawiatura, "c_przecinek");
                Wcisnij(klawiatura, "c_5");
                Wcisnij(klawiatura, "c_back");
                Assert.Equal("7,5", znaki.ToString());
                Assert.Equal(Keys.Back, Assert.Single(klawisze));

                klawiatura.PokazujZnakMinus = false;
                Wcisnij(klawiatura, "c_minus");
                Assert.Equal(string.Empty, Pole<ForestButton>(klawiatura, "c_minus").Text);
                klawiatura.PokazujZnakMinus = true;
                klawiatura.PokazujZnakMinus = true;
                Wcisnij(klawiatura, "c_minus");
                Assert.Equal("7,5-", znaki.ToString());
            });
        }

        [Fact]
        public void KlawiaturaAlfanumerycznaPiszeDuzaLitereRazIZnakiShifta()
        {
            var klawiatura = new ForestKlawiaturaAlfanumeryczna();
            var znaki = new StringBuilder();
            klawiatura.NacisnietoZnak += z => znaki.Append(z);
            Wcisnij(klawiatura, "c_a");
            Wywolaj(Pole<ForestButton>(klawiatura, "c_duze"), "OnClick", EventArgs.Empty);
            Assert.Equal("Ł", Pole<ForestButton>(klawiatura, "c_ll").Text);
            Wcisnij(klawiatura, "c_ll");
            Wcisnij(klawiatura, "c_oo");
            Assert.Equal("ł", Pole<ForestButton>(klawiatura, "c_ll").Text);

            Wywolaj(Pole<ForestButton>(klawiatura, "c_shift"), "OnClick", EventArgs.Empty);
            Wcisnij(klawiatura, "c_1g");
            Wcisnij(klawiatura, "c_kropka");
            klawiatura.F_obsluzZnakSpecjalnyUp(Keys.ShiftKey);
            Wcisnij(klawiatura, "c_1g");
            klawiatura.F_obsluzZnakZwykly('x');
            Assert.Equal("aŁó!>1x", znaki.ToString());
        }

        [Fact]
        public void PoleLiczbowePrzyjmujeTylkoPoprawneKwoty()
        {
            WKulturze("pl-PL", () =>
            {
                var pole = new ForestNumericValidatedTextBox();
                var zmiany = new List<decimal>();
                pole.ZmianaWartosci += w => zmiany.Add(w);
                pole.Text = "1 234,5";
                Assert.True(pole.TekstPoprawny);
                Assert.Equal(1234.5m, pole.Wartosc);
                Assert.Equal(1234.5m.ToString("N2", CultureInfo.CurrentCulture), pole.Text);

                // Three decimals, a sign without MozliweUjemne, ten integer digits: refused,
                // and the value stays.
                foreach (var zly in new[] { "1,234", "-5", "1234567890" })
                {
                    pole.Text = zly;
                    Assert.False(pole.TekstPoprawny);
                    Assert.Equal(1234.5m, pole.Wartosc);
                }
                pole.MozliweUjemne = true;
                pole.Text = "5-";
                Assert.Equal(-5m, pole.Wartosc);
                Assert.Equal(new[] { 1234.5m, -5m }, zmiany);

                // An amount that the denominations cannot make is shown red.
                pole.TekstKolor = Color.Black;
                pole.Nominaly = new List<decimal> { 2m, 5m };
                pole.Text = "3";
                Assert.Equal(Color.FromArgb(254, 16, 15), pole.TekstKolor);
                pole.Text = "9";
                Assert.Equal(Color.Black, pole.TekstKolor);
            });
        }

        [Fact]
        public void ListaRozwijanaZWyszukiwaniemWybieraPoLiterzeIAnuluje()
        {
            using (var forma = new Form { ClientSize = new Size(400, 400) })
            {
                var lista = new ForestComboBoxWyszukiwanie();
                forma.Controls.Add(lista);
                forma.Show();
                var zdarzenia = new List<string>();
                lista.ZaznaczonoElement += (i, w) => zdarzenia.Add(i + ":" + w);
                lista.F_dodajElement("Gotówka", 1, new Bitmap(40, 30));
                lista.F_dodajElement("Karta", 2, new Bitmap(40, 30));
                lista.F_dodajElement("Bon", 3, new Bitmap(40, 30));
                lista.F_dodajElement("Bon towarowy", 4, new Bitmap(40, 30));

                lista.F_rozwin();
                for (int i = 0; i < 30 && !lista.Rozwiniety; i++) Pompuj(100);
                Assert.True(lista.Rozwiniety);
                lista.F_obsluzZnakZwykly('b');
                lista.F_obsluzZnakZwykly('b');
                lista.F_obsluzZnakSpecjalny(Keys.Enter);
                Assert.False(lista.Rozwiniety);
                // Closed, the control is as high as its picture box (48), not as the row's bitmap.
                Assert.Equal(48, lista.Height);

                lista.F_rozwin();
                lista.F_obsluzZnakSpecjalny(Keys.PageUp);
                lista.F_obsluzZnakSpecjalny(Keys.Escape);
                lista.F_rozwin();
                lista.F_obsluzZnakSpecjalny(Keys.Up);
                lista.F_obsluzZnakSpecjalny(Keys.Tab);
                Assert.Equal(new[] { "0:1", "3:4", "-1:", "2:3" }, zdarzenia);
            }
        }

        [Fact]
        public void WskaznikiPostepuRysujaWartoscIKreca()
        {
            using (var forma = new Form())
            {
                var pasek = new ForestProgressBar { Size = new Size(200, 20), Maximum = 100, Wartosc = 50, KolorTlo = Color.White, Kolor1 = Color.Blue, Kolor2 = Color.Blue };
                var kolo = new ForestProgressBarWheel();
                var strzalka = new ForestProgressBarArrow();
                forma.Controls.AddRange(new Control[] { pasek, kolo, strzalka });
                forma.Show();
                Assert.Equal(Color.Blue.ToArgb(), Piksel(pasek, 90, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), Piksel(pasek, 110, 10).ToArgb());
                // Only whole segments (8 px and a 2-px gap) are drawn: 8 px of value draws none.
                pasek.RodzajPaska = ForestProgressBar.RodzajPaskaEnum.Segmentowy;
                pasek.Wartosc = 4;
                Assert.Equal(Color.White.ToArgb(), Piksel(pasek, 2, 10).ToArgb());
                pasek.Wartosc = 5;
                Assert.Equal(Color.Blue.ToArgb(), Piksel(pasek, 2, 10).ToArgb());

                kolo.Ktory = 13;
                kolo.Animuj = true;
                strzalka.Animuj = true;
                Pompuj(450);
                // The wheel's spokes run 0..14 and wrap; the arrow turns 4 degrees a repaint.
                Assert.InRange(kolo.Ktory, 0, 3);
                Assert.NotEqual(180, Pole<int>(strzalka, "m_kat"));
                strzalka.Animuj = false;
                Assert.Equal(180, Pole<int>(strzalka, "m_kat"));
            }
        }

        [Fact]
        public void FunkcjeObrazkowSzarzaSkalujaIWycinaja()
        {
            var czerwony = new Bitmap(4, 4);
            using (var g = Graphics.FromImage(czerwony)) g.Clear(Color.Red);
            czerwony.SetPixel(0, 0, Color.Transparent);
            var szary = Funkcje.F_wyszarzObraz(czerwony);
            Assert.InRange(szary.GetPixel(2, 2).R, 75, 77);
            Assert.Equal(szary.GetPixel(2, 2).R, szary.GetPixel(2, 2).B);
            Assert.Equal(0, szary.GetPixel(0, 0).A);
            Assert.Null(Funkcje.F_wyszarzObraz(null));

            Assert.Equal(Color.FromArgb(0, 255, 255), Funkcje.F_zwrocKolor(Color.FromArgb(10, 250, 10), -30, 20, 245));
            Assert.Equal(new Size(50, 25), Funkcje.F_zwrocWyskalowanyRozmiar(new Size(200, 100), 50, true));
            Assert.Equal(new Size(200, 100), Funkcje.F_zwrocWyskalowanyRozmiar(new Size(200, 100), 150, false));

            // A photo as read from a file or the database carries its DPI (a new Mono bitmap has 0).
            var duzy = new Bitmap(160, 120);
            duzy.SetResolution(96, 96);
            Assert.Equal(new Size(80, 60), Funkcje.F_skalujMiniature(duzy).Size);
            Assert.Same(czerwony, Funkcje.F_skalujMiniature(czerwony));

            var wycinek = Funkcje.F_wytnijObrazek(czerwony, 4, 4, 2, 2);
            Assert.Equal(Color.Red.ToArgb(), wycinek.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), wycinek.GetPixel(3, 3).ToArgb());
        }

        /// <summary>The property grid's side of a drop-down: ticks Sunday and unticks Friday.</summary>
        class SiatkaWlasciwosci : System.Windows.Forms.Design.IWindowsFormsEditorService, IServiceProvider, System.ComponentModel.ITypeDescriptorContext
        {
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get; set; }
            public object GetService(Type typ) => this;
            public void DropDownControl(Control c) { var l = (CheckedListBox)c; l.SetItemChecked(0, true); l.SetItemChecked(5, false); }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form f) => DialogResult.OK;
            public System.ComponentModel.IContainer Container => null;
            public object Instance => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }

        [Fact]
        public void DniTygodniaHarmonogramuPokazujeIZmieniaSiatkaWlasciwosci()
        {
            // Read off the type: Cykl's constructor reflects on a private field of
            // BrowsableAttribute that Mono's attribute lacks.
            var dni = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Forest.Synchronizacja.Wspolne.Cykl))["DniTygodnia"];
            var wybrane = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Friday };
            Assert.Equal("Monday, Friday", dni.Converter.ConvertToString(wybrane));
            var edytor = (System.Drawing.Design.UITypeEditor)dni.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.DropDown, edytor.GetEditStyle(null));
            var siatka = new SiatkaWlasciwosci { PropertyDescriptor = dni };
            var nowe = edytor.EditValue(siatka, siatka, wybrane);
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Sunday, DayOfWeek.Monday }, nowe);
            Assert.NotSame(wybrane, nowe);
        }
    }
}
