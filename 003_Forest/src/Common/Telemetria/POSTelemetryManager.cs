/*
 * Supplies the POS values the telemetry base class needs: the connection string and database name
 * from the Forest settings singleton, the current employee's Id as user, and "POS" as sub-product.
 */
using ZenleZa.Mox.TelemetryClient;
using ZenleZa.Mox.TelemetryClient.Models;

namespace Common.Telemetria
{
    public class POSTelemetryManager : SprintTelemetryManager
    {
        public override string ConnectionString => Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString;
        public override string DatabaseName => Forest.Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia.NazwaBazy;
        public override string UserId => Forest.Obiekty.Kontekst.KontekstInstance.BiezacyPracownik.Id.ToString();
        public override string SubProductName => "POS";
    }
}
