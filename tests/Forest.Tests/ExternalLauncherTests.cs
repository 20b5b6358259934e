using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Xunit;
using ZenleZa.Mox.ExternalLauncher;

namespace Forest.Tests
{
    public class ExternalLauncherTests
    {
        // A scenario as a package manifest carries it (LaunchScenario.FromXElement is internal).
        static LaunchScenario Scenariusz(string xml)
            => (LaunchScenario)typeof(LaunchScenario).GetMethod("FromXElement", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { XElement.Parse(xml) });

        [Fact]
        public void ZnajdujeKatalogiWdrozeniaIUruchamiaScenariusz()
        {
            // A random temp folder means each run starts with no deployments. The finally block
            // deletes it.
            string katalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(katalog);
            try
            {
                var wdrozenia = new LocalDeployments(katalog, null);
                // The product name is trimmed, so " Nexo " and "Nexo" return the same deployment
                // object.
                var wdrozenie = wdrozenia.GetOrAdd(" Nexo ", "Sklep1");
                Assert.Same(wdrozenie, wdrozenia.GetOrAdd("Nexo", "Sklep1"));
                // Binaries live at <root>/<product>/<deployment>/Bin.
                Assert.Equal(Path.Combine(katalog, "Nexo", "Sklep1", "Bin"), wdrozenie.BinariesDirectory);
                // The deployments folder lies three levels above the binaries (as the till and the manager find it).
                Assert.Equal(katalog, new DirectoryInfo(wdrozenie.BinariesDirectory).Parent.Parent.Parent.FullName);
                // The action's output file lands in the binaries folder, so the folder must exist
                // before launching.
                Directory.CreateDirectory(wdrozenie.BinariesDirectory);

                var scenariusz = Scenariusz("<LaunchScenario Name='Start' CanUpdate='true'>" +
                    "<LaunchAction ExePath='/bin/sh' CommandLineArguments='-c \"echo {Produkt} &gt; wynik.txt\"' WaitForExit='true' AbortOnError='true' /></LaunchScenario>");
                Assert.True(scenariusz.CanUpdate);
                // "{Produkt}" in the arguments is replaced by the product name, so the shell runs
                // "echo Nexo".
                wdrozenie.Launch(scenariusz, new[] { new KeyValuePair<string, string>("{Produkt}", wdrozenie.ProductName) });
                Assert.Equal("Nexo", File.ReadAllText(Path.Combine(wdrozenie.BinariesDirectory, "wynik.txt")).Trim());

                // A failing action stops the scenario with the resources' message; a missing program is named.
                var blad = Assert.ThrowsAny<Exception>(() => wdrozenie.Launch(Scenariusz(
                    "<LaunchScenario Name='Blad'><LaunchAction ExePath='/bin/sh' CommandLineArguments='-c \"exit 3\"' WaitForExit='true' AbortOnError='true' /></LaunchScenario>")));
                Assert.Equal("LocalDeploymentException", blad.GetType().Name);
                Assert.Equal("An error occurred duting product deployment", blad.Message); // from the resources
                // This action sets neither WaitForExit nor AbortOnError, yet a missing program
                // still throws.
                blad = Assert.ThrowsAny<Exception>(() => wdrozenie.Launch(Scenariusz("<LaunchScenario Name='Brak'><LaunchAction ExePath='brak.exe' /></LaunchScenario>")));
                Assert.Contains("brak.exe", blad.Message);
            }
            finally { Directory.Delete(katalog, true); }
        }
    }
}
