using System;
using System.IO;
using Forest.Common;
using Inwentaryzacja.Inwentaryzator;
using Xunit;

namespace Forest.Tests
{
    public class InwentaryzatorTests
    {
        [Fact]
        public void EksportujeTowaryDoUrzadzeniaIImportujePoliczoneDokumenty()
        {
            Global.Inicjalizuj();
            // The program's data folder holds the parser and the transform, as an installation lays them.
            string katalog = Global.CommonApplicationDataDirectory + @"Inwentaryzator\";
            Directory.CreateDirectory(katalog);
            File.Copy(typeof(Inwentaryzacja.Parser.Dokument).Assembly.Location, katalog + "Inwentaryzacja.Parser.exe", true);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "008_InwentaryzacjaInwentaryzator"))) repo = Path.GetDirectoryName(repo);
            File.Copy(Path.Combine(repo, "008_InwentaryzacjaInwentaryzator", "inwentaryzator.xslt"), katalog + "inwentaryzator.xslt", true);

            // The device's transfer program: "wyslij" takes the goods file, "odbierz" gives the counted one.
            // It maps the backslash paths as Mono does when MONO_IOMAP is set.
            string urzadzenie = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(urzadzenie);
            string program = Path.Combine(urzadzenie, "urzadzenie.sh");
            File.WriteAllText(program, "d=$(dirname \"$0\"); f=\"$2\"; [ -n \"$MONO_IOMAP\" ] && f=$(printf '%s' \"$2\" | tr '\\\\' /)\n" +
                "if [ \"$1\" = wyslij ]; then cp \"$f\" \"$d/towary.txt\"; else cp \"$d/odczyt.csv\" \"$f\"; fi\n");
            try
            {
                Inwentaryzator.EksportujDane(new[] {
                    new DaneTowaru { KodKreskowy = "5901234", Symbol = "TOW-1", Nazwa = "Mleko", Cena = 2.49m },
                    new DaneTowaru { KodKreskowy = "5905678", Symbol = "TOW-2", Nazwa = "Chleb", Cena = 4m } },
                    "/bin/sh", "\"" + program + "\" wyslij \"%plik%\"");
                Assert.Equal(new[] { "5901234;TOW-1;Mleko;2.49", "5905678;TOW-2;Chleb;4" }, File.ReadAllLines(Path.Combine(urzadzenie, "towary.txt")));
                Assert.False(File.Exists(katalog + "DoUrzadzenia.txt"));

                File.WriteAllLines(Path.Combine(urzadzenie, "odczyt.csv"), new[] { "D1,5901234,3,TOW-1", "D2,5905678,1,TOW-2", "D1,5909999,2.5,TOW-3" });
                var dokumenty = Inwentaryzator.ImportujDane("/bin/sh", "\"" + program + "\" odbierz \"%plik%\"");
                Assert.Equal(new[] { "D1", "D2" }, Array.ConvertAll(dokumenty, d => d.Nazwa));
                Assert.Equal(new[] { "TOW-1", "TOW-3" }, Array.ConvertAll(dokumenty[0].Pozycje, p => p.Symbol));
                Assert.Equal(2.5m, dokumenty[0].Pozycje[1].Ilosc);
                Assert.Equal("5905678", dokumenty[1].Pozycje[0].KodKreskowy);
                Assert.False(File.Exists(katalog + "ZUrzadzenia.txt"));

                // A device that gives nothing back ends the import with its own reason inside.
                File.Delete(Path.Combine(urzadzenie, "odczyt.csv"));
                var blad = Assert.Throws<Exception>(() => Inwentaryzator.ImportujDane("/bin/sh", "\"" + program + "\" odbierz \"%plik%\""));
                Assert.Equal("program importujący dane nie zaimportował żadnych danych z urządzenia.", blad.InnerException.Message);
            }
            finally
            {
                Directory.Delete(urzadzenie, true);
                File.Delete(katalog + "Inwentaryzacja.Parser.exe");
                File.Delete(katalog + "inwentaryzator.xslt");
            }
        }
    }
}
