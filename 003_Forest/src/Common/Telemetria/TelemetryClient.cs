/*
 * Wraps the library telemetry client behind a singleton per derived type. Instance builds T on
 * first access under a lock. The subclass constructor stores the manager and a Lazy that creates
 * the underlying client only when the first session, record or SQL call needs it.
 * POSTelemetryClient reads the user's consent from system parameters once and then caches it.
 */
using ZenleZa.Mox.TelemetryClient;
using ZenleZa.Mox.TelemetryClient.Models;
using System;
using System.Collections.Generic;

namespace Common.Telemetria
{
    public abstract class TelemetryClient<T> : ITelemetryDynamicRequestClient, IDisposable
        where T : TelemetryClient<T>, new()
    {
        private static readonly object padlock = new object();
        private static T _instance;
        /// <summary>
        /// Static fields of a generic class exist once per T. Each run of the T constructor
        /// overwrites them.
        /// </summary>
        protected static Lazy<TelemetryClient> _telemetry;
        protected static SprintTelemetryManager sprintTelemetryManager;

        public static T Instance
        {
            get
            {
                lock (padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                    return _instance;
                }
            }
        }

        public abstract bool TelemetryEnabled { get; }

        private void SetTelemetryStateAndLimits(TelemetryClient telemetry)
        {
            telemetry.HttpRequestTimeoutMS = 100000; // 100 sekund
        }

        protected bool GuiClientEnabled => false;

        public void StartSession() => _telemetry.Value.StartSession();
        public void EndSession() => _telemetry.Value.EndSession();
        public void AddRecord(TelemetryRecord record) => _telemetry.Value.SendTelemetryRecord(record);
        public void Flush() => _telemetry.Value.Flush();
        public IEnumerable<TelemetryRecord> GetAllRecords() => _telemetry.Value.GetAllRecords();
        /// <summary>
        /// After the session ends, the singleton is cleared. The next Instance access builds a new
        /// T, whose constructor replaces the Lazy and the manager.
        /// </summary>
        public void Dispose()
        {
            EndSession();
            _instance = null;
        }

        public void Start()
        {
            _telemetry.Value.HandleSQLTelemetry();
        }
    }

    public class POSTelemetryClient : TelemetryClient<POSTelemetryClient>
    {
        public POSTelemetryClient()
        {
            sprintTelemetryManager = new POSTelemetryManager();

            _telemetry = new Lazy<TelemetryClient>(
                () =>
                {
                    // TelemetryEnabled is read when the Lazy first creates the client, not when
                    // this constructor runs.
                    return new TelemetryClient(
                        ProductFamily.Sprint,
                        TelemetryEnabled,
                        GuiClientEnabled,
                        sprintTelemetryManager);
                }
            );
        }

        private bool? _telemetryEnabled = null;

        public override bool TelemetryEnabled
        {
            get
            {
                if (!_telemetryEnabled.HasValue)
                {
                    try
                    {
                        // A missing consent value counts as false, and so does any exception while
                        // reading settings. The result is cached for the life of this instance.
                        _telemetryEnabled = Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZgodaNaWysylanieInformacji.GetValueOrDefault();
                    }
                    catch
                    {
                        _telemetryEnabled = false;
                    }
                }

                return _telemetryEnabled.Value;
            }
        }
    }
}
