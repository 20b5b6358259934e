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
    }
}
