using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Xunit;

// The Windows Forms tests share one message loop's open forms: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Forest.Tests
{
    public class InwentaryzacjaParserTests
    {
        static void Uruchom(params string[] args)
        {
            var program = typeof(Inwentaryzacja.Parser.Dokument).Assembly.GetType("Inwentaryzacja.Parser.Program");
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        [Fact]
        public void CsvZUrzadzeniaStajeSieListaDokumentowWXml()
        {
            var kultura = Thread.CurrentThread.CurrentCulture;
            // Quantities read the same whatever the culture the parser runs in.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string wej = Path.Combine(dir, "in.csv"), wyj = Path.Combine(dir, "out.xml");
                File.WriteAllLines(wej, new[] { "D1,5901234,2.5,TOW-1", "D2,5905678,1,TOW-2", "D1,5909999,3,TOW-3" });
                File.WriteAllText(wyj, "stare");
                Uruchom(wej, wyj);

                var xml = new XmlDocument();
                xml.Load(wyj);
                var dokumenty = xml.SelectNodes("/Lista/Dokument");
                Assert.Equal(2, dokumenty.Count);
                Assert.Equal("D1", dokumenty[0]["Nazwa"].InnerText);
                var pozycje = dokumenty[0].SelectNodes("Pozycje/DaneTowaru");
                Assert.Equal(2, pozycje.Count);
                Assert.Equal("2.5", pozycje[0]["Ilosc"].InnerText);
                Assert.Equal("TOW-3", pozycje[1]["Symbol"].InnerText);
                Assert.Equal("5909999", pozycje[1]["KodKreskowy"].InnerText);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void KrotkiWierszKonczyBezPlikuWyjsciowego()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string wej = Path.Combine(dir, "in.csv"), wyj = Path.Combine(dir, "out.xml");
                File.WriteAllLines(wej, new[] { "D1,5901234" });
                Uruchom(wej, wyj);
                Assert.False(File.Exists(wyj));
                Assert.Equal(1, System.Environment.ExitCode);
            }
            finally { System.Environment.ExitCode = 0; Directory.Delete(dir, true); }
        }
    }
}
