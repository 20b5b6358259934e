// Stands in for the host system's telemetry client library (ZenleZa.Mox.TelemetryClient): the
// client that the till's telemetry code starts and feeds with records. With the user's consent it
// keeps the session's records (start, licence, end and those sent by the program), passing each to
// the product's manager first; without consent it keeps nothing. There is no telemetry service to
// send to, so Flush only marks the pending records as handed over.
using System;
using System.Collections.Generic;
using ZenleZa.Mox.TelemetryClient.Models;

namespace ZenleZa.Mox.TelemetryClient
{
    /// <summary>
    /// What the client asks of the product: its hooks on the records it sends, and the SQL user
    /// for database telemetry.
    /// </summary>
    public interface ITelemetryManager
    {
        void OnStartSessionSending(TelemetryRecord startSessionRecord);
        void OnLicenceSessionSending(TelemetryRecord licenceSessionRecord);
        void OnEndSessionSending(TelemetryRecord endSessionRecord);
        string ProvideTelemetryUser();
    }

    public interface ISprintTelemetryManager : ITelemetryManager
    {
    }

    public class TelemetryClient
    {
        private readonly ProductFamily m_rodzina;
        private readonly bool m_wlaczona;
        private readonly ITelemetryManager m_manager;
        private readonly List<TelemetryRecord> m_rekordy = new List<TelemetryRecord>();
        private readonly Queue<TelemetryRecord> m_doWyslania = new Queue<TelemetryRecord>();
        private bool m_sesjaOtwarta;

        public TelemetryClient(ProductFamily productFamily, bool telemetryEnabled, bool guiClientEnabled, ITelemetryManager manager)
        {
            m_rodzina = productFamily;
            m_wlaczona = telemetryEnabled;
            m_manager = manager;
        }

        public int HttpRequestTimeoutMS { get; set; }

        public void StartSession()
        {
            if (!m_wlaczona || m_sesjaOtwarta)
                return;
            m_sesjaOtwarta = true;
            TelemetryRecord start = NowyRekord("StartSession");
            m_manager.OnStartSessionSending(start);
            Dodaj(start);
            TelemetryRecord licencja = NowyRekord("LicenceSession");
            m_manager.OnLicenceSessionSending(licencja);
            Dodaj(licencja);
        }

        public void EndSession()
        {
            if (!m_wlaczona || !m_sesjaOtwarta)
                return;
            m_sesjaOtwarta = false;
            TelemetryRecord koniec = NowyRekord("EndSession");
            m_manager.OnEndSessionSending(koniec);
            Dodaj(koniec);
        }

        public void SendTelemetryRecord(TelemetryRecord record)
        {
            if (m_wlaczona && record != null)
                Dodaj(record);
        }

        /// <summary>
        /// Hands over the pending records; returns how many there were.
        /// </summary>
        public int Flush()
        {
            int ile = m_doWyslania.Count;
            m_doWyslania.Clear();
            return ile;
        }

        public IEnumerable<TelemetryRecord> GetAllRecords()
        {
            return m_rekordy.AsReadOnly();
        }

        /// <summary>
        /// Database telemetry: with consent, makes sure the product's read-only SQL user exists.
        /// </summary>
        public void HandleSQLTelemetry()
        {
            if (m_wlaczona)
                m_manager.ProvideTelemetryUser();
        }

        private TelemetryRecord NowyRekord(string nazwa)
        {
            TelemetryRecord r = new TelemetryRecord(nazwa);
            r.AddProperty("ProductFamily", m_rodzina.ToString());
            return r;
        }

        private void Dodaj(TelemetryRecord r)
        {
            m_rekordy.Add(r);
            m_doWyslania.Enqueue(r);
        }
    }
}

namespace ZenleZa.Mox.TelemetryClient.Models
{
    public enum ProductFamily
    {
        Sprint
    }

    public enum ProductId
    {
        SprintClient
    }

    public enum LicensingType
    {
        SprintLicence
    }

    /// <summary>
    /// One telemetry record: a name and its properties.
    /// </summary>
    public class TelemetryRecord
    {
        private readonly Dictionary<string, object> m_wlasciwosci = new Dictionary<string, object>();

        public TelemetryRecord(string name)
        {
            Name = name;
            Time = DateTime.Now;
        }

        public string Name { get; private set; }
        public DateTime Time { get; private set; }
        public IDictionary<string, object> Properties { get { return m_wlasciwosci; } }

        public void AddProperty(string name, object value)
        {
            m_wlasciwosci[name] = value;
        }
    }

    public class ActiveProductInfo
    {
        public ActiveProductInfo(string productName, string productStatus, string productSubType, int activeSessions,
            int? connectedModules, int? activeUsers, object productDetails)
        {
            ProductName = productName;
            ProductStatus = productStatus;
            ProductSubType = productSubType;
            ActiveSessions = activeSessions;
            ConnectedModules = connectedModules;
            ActiveUsers = activeUsers;
            ProductDetails = productDetails;
        }

        public string ProductName { get; private set; }
        public string ProductStatus { get; private set; }
        public string ProductSubType { get; private set; }
        public int ActiveSessions { get; private set; }
        public int? ConnectedModules { get; private set; }
        public int? ActiveUsers { get; private set; }
        public object ProductDetails { get; private set; }
    }

    /// <summary>
    /// A separate authorization for database telemetry (the till gives none).
    /// </summary>
    public class RequestAuthorization
    {
    }
}
