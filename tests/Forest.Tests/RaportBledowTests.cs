using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using RaportBledow;
using Xunit;

namespace Forest.Tests
{
    public class RaportBledowTests
    {
        // Fills the form as the user does and presses "Wyślij"; each message box is answered. Returns how many came up.
        static int Wyslij(Form1.TypOknaEnum typ, string opis, string email)
        {
            int komunikaty = 0;
            Exception blad = null;
            // The form runs on its own thread with its own message loop, so its message boxes can
            // be closed from the timer.
            var watek = new Thread(() =>
            {
                try
                {
                    var okno = new Form1(typ);
                    foreach (var pole in new[] { Tuple.Create("c_opis", opis), Tuple.Create("c_email", email) })
                        ((TextBox)typeof(Form1).GetField(pole.Item1, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(okno)).Text = pole.Item2;
                    // Every 100 ms, each form other than the report form and the sending dialog is
                    // counted as a message and closed.
                    var zegar = new System.Windows.Forms.Timer { Interval = 100 };
                    zegar.Tick += (s, e) =>
                    {
                        var otwarte = Application.OpenForms.Cast<Form>().Where(f => f != okno && !(f is WysylanieDialog)).ToList();
                        foreach (var komunikat in otwarte)
                        {
                            komunikaty++;
                            komunikat.Close();
                        }
                        // Answered: the form stays open (enabled) after a refusal; after sending it closes itself.
                        if (otwarte.Count == 0 && komunikaty > 0 && okno.Enabled)
                            Application.ExitThread();
                    };
                    okno.Shown += (s, e) =>
                    {
                        zegar.Start();
                        // Pressing from Shown means the message loop is already running when the
                        // first message box comes up.
                        typeof(Form1).GetMethod("c_ok_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(okno, new object[] { null, EventArgs.Empty });
                    };
                    Application.Run(okno);
                    zegar.Dispose();
                }
                catch (Exception ex) { blad = ex; }
            });
            // Windows Forms needs a single-threaded apartment.
            watek.SetApartmentState(ApartmentState.STA);
            watek.Start();
            // After 60 s the test fails instead of hanging on a form nobody answers.
            Assert.True(watek.Join(60000));
            // An exception on the form's thread would otherwise be lost; it fails the test here.
            Assert.Null(blad);
            return komunikaty;
        }

        [Fact]
        public void WysylaRaportBleduISugestieZeZrzutem()
        {
            string skrzynka = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The reports go to a fresh folder, so only this run's files are read below.
            Environment.SetEnvironmentVariable("NBB_SKRZYNKA", skrzynka);
            // A log of the program, which the dump collects.
            string logi = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Vendorix", "RaportBledowTest");
            Directory.CreateDirectory(logi);
            File.WriteAllText(Path.Combine(logi, "poslog1.txt"), "NOWE URUCHOMIENIE");
            try
            {
                // Refused before sending: an error report without a description or without an e-mail.
                Assert.Equal(1, Wyslij(Form1.TypOknaEnum.Blad, "", "kasjer@sklep.pl"));
                Assert.Equal(1, Wyslij(Form1.TypOknaEnum.Blad, "Drukarka nie drukuje", ""));
                // Refused reports write nothing, not even the folder.
                Assert.False(Directory.Exists(skrzynka));

                Assert.Equal(1, Wyslij(Form1.TypOknaEnum.Blad, "Drukarka nie drukuje", "kasjer@sklep.pl"));
                Assert.Equal(1, Wyslij(Form1.TypOknaEnum.Sugestia, "Skrót do cennika", "")); // a suggestion needs no e-mail

                // The reports are sorted by path. The expected order below is the order of
                // sending.
                var raporty = Directory.GetFiles(skrzynka).OrderBy(p => p).Select(p =>
                {
                    using (var plik = File.OpenRead(p))
                        return (DaneBledu)new XmlSerializer(typeof(DaneBledu)).Deserialize(plik);
                }).ToArray();
                Assert.Equal(new[] { "Drukarka nie drukuje", "Skrót do cennika" }, raporty.Select(r => r.description));
                Assert.Equal(new[] { "kasjer@sklep.pl", "" }, raporty.Select(r => r.email));
                Assert.All(raporty, r =>
                {
                    Assert.Equal(5082u, r.programid);
                    // The dump is a ZIP of the program's logs.
                    Assert.Equal("PK", Encoding.ASCII.GetString(r.memorydump, 0, 2));
                    // The ZIP entry names use "/" between the folder and the file.
                    Assert.Contains("RaportBledowTest/poslog1.txt", Encoding.UTF8.GetString(r.memorydump));
                });
            }
            finally
            {
                // The variable, the logs and the report folder are removed even when an assertion
                // fails.
                Environment.SetEnvironmentVariable("NBB_SKRZYNKA", null);
                Directory.Delete(logi, true);
                if (Directory.Exists(skrzynka)) Directory.Delete(skrzynka, true);
            }
        }
    }
}
