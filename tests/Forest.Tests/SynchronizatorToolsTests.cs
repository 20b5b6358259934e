using System.Reflection;
using Xunit;

namespace Forest.Tests
{
    public class SynchronizatorToolsTests
    {
        private static int Uruchom(params string[] args)
        {
            var program = Assembly.Load("Synchronizator.Tools").GetType("Synchronizator.Tools.Program");
            var main = program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return (int)main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void BrakParametrowToKod6()
        {
            Assert.Equal(6, Uruchom());
            Assert.Equal(6, Uruchom("start", "127.0.0.1", "nie-port", "false", "blad.txt"));
        }

        [Fact]
        public void HasloKontaZPlikuTymczasowego()
        {
            // The controller passes the account's password in the temp file, not on the command line.
            string plik = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(plik, "tajne");
            Uruchom("stop", "127.0.0.1", "true", plik, "admin", "");
            var haslo = Assembly.Load("Synchronizator.Tools").GetType("Synchronizator.Tools.Program").GetField("haslo", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.Equal("tajne", haslo.GetValue(null));
            System.IO.File.Delete(plik);
        }
    }
}
