using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiviNor;
using Xunit;

namespace Forest.Tests
{
    /// <summary>
    /// The MiviNor controls that lean on the till's Kontekst: the fading dialogs, the lists, the
    /// calendar and the balloon, driven with the keys and clicks that the till passes on.
    /// </summary>
    [Collection("WinForms")]
    public class MiviNorDialogiTests
    {
        /// <summary>
        /// Public and non-public instance members, so protected and private ones can be reached
        /// too.
        /// </summary>
        static readonly BindingFlags Ukryte = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// Reads a field by name. A missing name makes GetField return null, and the call then
        /// throws.
        /// </summary>
        static T Pole<T>(object o, string nazwa) => (T)o.GetType().GetField(nazwa, Ukryte).GetValue(o);

        /// <summary>
        /// Calls the protected OnClick, which raises Click without any mouse input.
        /// </summary>
        static void Klik(Control c) => typeof(Control).GetMethod("OnClick", Ukryte, null, new[] { typeof(EventArgs) }, null).Invoke(c, new object[] { EventArgs.Empty });

        /// <summary>
        /// Runs the message loop for about ms milliseconds, so timers such as the fades advance on
        /// this thread.
        /// </summary>
        static void Pompuj(int ms)
        {
            for (var koniec = DateTime.Now.AddMilliseconds(ms); DateTime.Now < koniec; Thread.Sleep(10))
                Application.DoEvents();
        }

        /// <summary>
        /// Elements have values 1 to ile. There are only eight names, so ile above 8 throws.
        /// </summary>
        static List<ForestTaskDialogElement> Platnosci(int ile)
        {
            var nazwy = new[] { "Gotówka", "Karta", "Bon", "Kredyt", "Przelew", "Raty", "Czek", "Voucher" };
            var lista = new List<ForestTaskDialogElement>();
            for (int i = 0; i < ile; i++)
                lista.Add(new ForestTaskDialogElement(i + 1, nazwy[i], string.Empty, null));
            return lista;
        }

        [Fact]
        public void DialogWyboruOpcjiWychodziZCieniaIOddajeWybor()
        {
            bool efekty = KontrolkiUstawienia.EfektyGraficzne;
            // With effects on, the dialog fades in. Opacity is 0 right after F_pokazDialog and 1
            // after 300 ms of messages.
            KontrolkiUstawienia.EfektyGraficzne = true;
            try
            {
                var dialog = new ForestTaskDialog2("Płatność", "Wybierz formę płatności") { Size = new Size(800, 600) };
                dialog.F_ustawOpcjeDoWyboru(Platnosci(3));
                bool wyswietlony = false;
                dialog.Wyswietlony += d => wyswietlony = true;
                dialog.F_pokazDialog();
                Assert.Equal(0d, dialog.Opacity);
                Assert.True(dialog.DialogAktualnieWyswietlony);
                dialog.Show();
                Pompuj(300);
                Assert.Equal(1d, dialog.Opacity);
                Assert.True(wyswietlony);

                // Three Downs over three options end on the last one. Return is handled on key
                // release, and the result is its value, 3.
                dialog.F_obsluzZnakSpecjalnyDown(Keys.Down);
                dialog.F_obsluzZnakSpecjalnyDown(Keys.Down);
                dialog.F_obsluzZnakSpecjalnyDown(Keys.Down);
                dialog.F_obsluzZnakSpecjalnyUp(Keys.Return);
                Assert.Equal(3, dialog.Rezultat);
                Assert.False(dialog.DialogAktualnieWyswietlony);
                Assert.False(dialog.Visible);

                var drugi = new ForestTaskDialog2("Płatność", string.Empty);
                drugi.F_ustawOpcjeDoWyboru(Platnosci(2));
                drugi.F_pokazDialog();
                drugi.Show();
                // OK with no movement returns the first option's value, 1.
                Klik(Pole<ForestButton>(drugi, "c_ok"));
                Assert.Equal(1, drugi.Rezultat);

                var trzeci = new ForestTaskDialog2("Płatność", string.Empty);
                trzeci.F_ustawOpcjeDoWyboru(Platnosci(2));
                trzeci.F_pokazDialog();
                trzeci.Show();
                trzeci.F_obsluzZnakSpecjalnyDown(Keys.Down);
                // Escape leaves Rezultat null even after the selection was moved.
                trzeci.F_obsluzZnakSpecjalnyUp(Keys.Escape);
                Assert.Null(trzeci.Rezultat);
            }
            finally
            {
                KontrolkiUstawienia.EfektyGraficzne = efekty;
            }
        }

        [Fact]
        public void ListaStronicujeIFiltruje()
        {
            using (var forma = new Form { ClientSize = new Size(500, 400) })
            {
                var lista = new ForestLista { Size = new Size(400, 300) };
                forma.Controls.Add(lista);
                forma.Show();
                lista.F_ustawKlaseWiersza(typeof(ForestTaskDialogWiersz));
                var zaznaczone = new List<object>();
                lista.ZaznaczonoWiersz += w => zaznaczone.Add(w == null ? null : ((ForestTaskDialogElement)w.ZwrocObiekt()).Wartosc);
                var obiekty = new List<IIdentyfikowalny>(Platnosci(8));
                lista.F_dodajObiekty(obiekty);
                int naStronie = lista.Wiersze.Count;
                // The page size depends on the row height within 300 px. Between 2 and 7 rows
                // means eight items span more than one page.
                Assert.InRange(naStronie, 2, 7);

                lista.F_obsluzZnakSpecjalnyDown(Keys.End);
                Assert.Equal(8, ((ForestTaskDialogElement)lista.F_zwrocBiezacyObiekt()).Wartosc);
                lista.F_obsluzZnakSpecjalnyDown(Keys.Home);
                lista.F_obsluzZnakSpecjalnyDown(Keys.Next);
                // From the first item, Next moves one page on, to item naStronie + 1. Up then
                // steps back to naStronie.
                Assert.Equal(naStronie + 1, ((ForestTaskDialogElement)lista.F_zwrocBiezacyObiekt()).Wartosc);
                lista.F_obsluzZnakSpecjalnyDown(Keys.Up);
                Assert.Equal(naStronie, ((ForestTaskDialogElement)lista.F_zwrocBiezacyObiekt()).Wartosc);

                // Only "Karta" and "Bon" pass; the first one is chosen at once.
                lista.F_filtruj(new List<int?> { obiekty[1].F_zwrocId(), obiekty[2].F_zwrocId() });
                Assert.Equal(2, lista.IloscWylitrowanychObiektow);
                Assert.Equal(2, zaznaczone[zaznaczone.Count - 1]);
                // An empty filter empties the list, and the event reports null.
                lista.F_filtruj(new List<int?>());
                Assert.True(lista.PustaLista);
                Assert.Null(zaznaczone[zaznaczone.Count - 1]);
            }
        }

        [Fact]
        public void KalendarzZmieniaDzienMiesiacIRokZKlawiszy()
        {
            using (var forma = new Form())
            {
                var kalendarz = new ForestKalendarz();
                forma.Controls.Add(kalendarz);
                forma.Show();
                var zmiany = new List<DateTime>();
                kalendarz.ZmianaDaty += (s, d) => zmiany.Add(d);
                // Setting the date raises ZmianaDaty, which is the first recorded change.
                kalendarz.WybranaData = new DateTime(2024, 1, 31);

                kalendarz.F_obsluzZnakSpecjalnyDown(Keys.Space);
                Assert.False(kalendarz.Zwiniety);
                kalendarz.F_obsluzZnakSpecjalnyDown(Keys.Right);
                // Right moves a month on, and 31 January clamps to 29 February in the leap year
                // 2024. February 2024 has no button 30 visible.
                Assert.Equal(new DateTime(2024, 2, 29), kalendarz.WybranaData);
                Klik(Pole<ForestButton>(kalendarz, "bt_15"));
                Assert.Equal(new DateTime(2024, 2, 15), kalendarz.WybranaData);
                Assert.False(Pole<ForestButton>(kalendarz, "bt_30").Visible);

                // An inactive calendar ignores clicks and marks its day buttons inactive, so only
                // three changes are recorded.
                kalendarz.Aktywny = false;
                Klik(Pole<ForestButton>(kalendarz, "bt_Left"));
                Assert.Equal(new DateTime(2024, 2, 15), kalendarz.WybranaData);
                Assert.False(Pole<ForestButton>(kalendarz, "bt_01").Aktywny);
                Assert.Equal(new[] { new DateTime(2024, 1, 31), new DateTime(2024, 2, 29), new DateTime(2024, 2, 15) }, zmiany);
            }
        }

        [Fact]
        public void DymekPojawiaSiePodKontrolkaIZnikaPoKlawiszu()
        {
            using (var forma = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(800, 600) })
            {
                var panel = new Panel { Location = new Point(100, 50), Size = new Size(300, 200) };
                var pole = new Panel { Location = new Point(20, 30), Size = new Size(100, 25) };
                panel.Controls.Add(pole);
                forma.Controls.Add(panel);
                forma.Show();
                var dymek = new ForestDymek();
                int rozwiniecia = 0;
                dymek.RozwinDymek += () => rozwiniecia++;
                dymek.F_pokazDymek(forma, new Point(0, 0), pole, "Nieprawidłowa ilość", string.Empty, false, new Point(5, 0));
                // The balloon sits below the control, shifted by the offset: x = 100 + 20 + 5 =
                // 125, y = 50 + 30 + 25 = 105.
                Assert.Equal(new Point(125, 105), dymek.Location);
                Assert.True(dymek.Visible);
                Assert.Equal(1, rozwiniecia);
                Pompuj(300);
                Assert.Equal(1d, dymek.Opacity);

                // Showing the balloon again while it is visible does not raise RozwinDymek a
                // second time.
                dymek.F_pokazDymek(forma, new Point(0, 0), pole, "Drugi", string.Empty, false, null);
                Assert.Equal(1, rozwiniecia);
                // Any key pressed on the balloon hides it.
                typeof(Control).GetMethod("OnKeyDown", Ukryte).Invoke(dymek, new object[] { new KeyEventArgs(Keys.A) });
                Assert.False(dymek.Visible);
                dymek.Dispose();
            }
        }

        [Fact]
        public void ListaDotykowaCofaStroneBezZaznaczonegoWiersza()
        {
            using (var forma = new Form { ClientSize = new Size(600, 700) })
            {
                var lista = new ForestListaDotyk { Size = new Size(480, 400) };
                forma.Controls.Add(lista);
                forma.Show();
                lista.F_ustawKlaseWiersza(typeof(ForestTaskDialogWiersz));
                lista.F_dodajObiekty(new List<IIdentyfikowalny>(Platnosci(8)));
                Assert.InRange(Pole<List<ForestWierszListy>>(lista, "m_wiersze").Count, 1, 7);
                // No row is selected after adding; a page on and a page back keep it so.
                Assert.Null(lista.F_zwrocBiezacyObiekt());
                lista.F_obsluzZnakSpecjalnyDown(Keys.Next);
                lista.F_obsluzZnakSpecjalnyDown(Keys.Prior);
                Assert.Null(lista.F_zwrocBiezacyObiekt());
            }
        }

        [Fact]
        public void ListaDotykowaPrzewijaGestemPalca()
        {
            using (var forma = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(600, 700) })
            {
                var lista = new ForestListaDotyk { Size = new Size(480, 400) };
                forma.Controls.Add(lista);
                forma.Show();
                lista.F_ustawKlaseWiersza(typeof(ForestTaskDialogWiersz));
                lista.F_dodajObiekty(new List<IIdentyfikowalny>(Platnosci(8)));
                lista.GestWlaczony = true;
                Pompuj(50);
                var wiersz = Pole<List<ForestWierszListy>>(lista, "m_wiersze")[0];
                var palec = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                var start = forma.PointToScreen(new Point(200, 100));

                // The finger holds a row and slides 150 px down: the list moves on by rows.
                Cursor.Position = start;
                wiersz.GetType().GetMethod("UruchomZdarzeniePrzytrzymaniaKlawiszaMyszy", Ukryte).Invoke(wiersz, new object[] { wiersz, palec });
                Cursor.Position = new Point(start.X, start.Y + 150);
                Pompuj(400);
                wiersz.GetType().GetMethod("UruchomZdarzeniePuszczeniaKlawiszaMyszy", Ukryte).Invoke(wiersz, new object[] { wiersz, palec });
                Pompuj(50);
                int po = (int)((ForestTaskDialogElement)lista.F_zwrocBiezacyObiekt()).Wartosc;
                // The list has moved on to a later row. After a further 200 ms the current row is
                // unchanged, so the motion has stopped.
                Assert.InRange(po, 2, 8);
                Pompuj(200);
                Assert.Equal(po, ((ForestTaskDialogElement)lista.F_zwrocBiezacyObiekt()).Wartosc);
            }
        }
    }
}
