using System.IO;
using System.Linq;
using SOSDataProvider;
using Xunit;

namespace Forest.Tests
{
    public class SkryptyBazyTests
    {
        static string Katalog()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "obiekty"));
            Directory.CreateDirectory(Path.Combine(dir, "aktualizacje"));
            return dir;
        }

        [Fact]
        public void ZalozenieBazyCzytaPartieOddzieloneGoIDanePrzykladoweTylkoNaZyczenie()
        {
            string dir = Katalog();
            File.WriteAllText(Path.Combine(dir, "baza.sql"), "CREATE DATABASE [nazwaBazy]\n");
            // "GO" ends a batch whatever its case. A "--" line before a batch becomes its
            // Komentarz, and "-- obiekt:" gives the object name and the type number.
            File.WriteAllText(Path.Combine(dir, "obiekty", "01_tabele.sql"), "-- towary\nCREATE TABLE t (id int)\nGO\n-- obiekt: v_t 1\nCREATE VIEW v_t AS SELECT id FROM t\ngo\n");
            File.WriteAllText(Path.Combine(dir, "obiekty", "02_przyklad.sql"), "INSERT INTO t VALUES (1)");
            var skrypty = new CreateScripts(dir, 2041, 0, "pos");

            Assert.Equal("CREATE DATABASE [nazwaBazy]", skrypty.ZwrocSkryptTworzacyBaze().Bloki.Single().Zawartosc);
            var obiekty = skrypty.ZwrocSkryptyTworzaceObiektyBazy(false);
            var bloki = obiekty.Single().Bloki;
            Assert.Equal(2, bloki.Count);
            Assert.Equal("towary", bloki[0].Komentarz);
            Assert.Equal("v_t", bloki[1].ModyfikacjaObiekt);
            Assert.Equal(1, bloki[1].ModyfikacjaTyp);
            // Only with true is the sample-data file added, which makes two scripts instead of
            // one.
            Assert.Equal(2, skrypty.ZwrocSkryptyTworzaceObiektyBazy(true).Count);
        }

        [Fact]
        public void AktualizacjaBierzeWersjePowyzejBiezacejDoDocelowejWKolejnosci()
        {
            string dir = Katalog();
            // The names are written out of order, and one of them is not a number.
            foreach (string wersja in new[] { "2040", "2042", "2041", "2043", "stary" })
                File.WriteAllText(Path.Combine(dir, "aktualizacje", wersja + ".sql"), "SELECT " + wersja.Length);

            var skrypty = new CreateScripts(dir, 2042, 2040, "pos").ZwrocSkryptyUpgradujace();

            // With current 2040 and target 2042: 2040 is already applied, 2043 is past the target
            // and "stary" is ignored; the rest are sorted.
            Assert.Equal(new[] { "2041", "2042" }, skrypty.Select(s => s.Tytul).ToArray());
        }
    }
}
