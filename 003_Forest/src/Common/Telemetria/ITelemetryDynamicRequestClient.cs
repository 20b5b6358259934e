/*
 * Declares a client contract whose only operation is starting it.
 */
using System.Data.SqlClient;
using Forest.Common.XML;
using Forest.Licencje;
using ZenleZa.Mox.TelemetryClient;
using Forest.Common.DB;

namespace Common.Telemetria
{
    public interface ITelemetryDynamicRequestClient {
        void Start();
    }
}
