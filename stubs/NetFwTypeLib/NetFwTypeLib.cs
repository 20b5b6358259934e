// Stands in for the Windows Firewall COM library (NetFwTypeLib): the types through which the code
// adds and removes a program's exception in the current profile. The objects themselves are made
// by Windows from their ProgIDs (HNetCfg.FwMgr, HNetCfg.FwAuthorizedApplication); these classes
// keep the exceptions of the current profile in memory.
using System;
using System.Collections;
using System.Collections.Generic;

namespace NetFwTypeLib
{
    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL = 0,
        NET_FW_SCOPE_LOCAL_SUBNET = 1,
        NET_FW_SCOPE_CUSTOM = 2,
        NET_FW_SCOPE_MAX = 3
    }

    public interface INetFwAuthorizedApplication
    {
        string Name { get; set; }
        string ProcessImageFileName { get; set; }
        bool Enabled { get; set; }
        string RemoteAddresses { get; set; }
        NET_FW_SCOPE_ Scope { get; set; }
    }

    public interface INetFwAuthorizedApplications : IEnumerable
    {
        int Count { get; }
        void Add(INetFwAuthorizedApplication app);
        void Remove(string imageFileName);
        INetFwAuthorizedApplication Item(string imageFileName);
    }

    public interface INetFwProfile
    {
        INetFwAuthorizedApplications AuthorizedApplications { get; }
    }

    public interface INetFwPolicy
    {
        INetFwProfile CurrentProfile { get; }
    }

    public interface INetFwMgr
    {
        INetFwPolicy LocalPolicy { get; }
    }

    public class NetFwAuthorizedApplication : INetFwAuthorizedApplication
    {
        public string Name { get; set; }
        public string ProcessImageFileName { get; set; }
        public bool Enabled { get; set; }
        public string RemoteAddresses { get; set; }
        public NET_FW_SCOPE_ Scope { get; set; }
    }

    /// <summary>
    /// The exceptions of a profile, keyed by program path (adding the same program again replaces it).
    /// </summary>
    public class NetFwAuthorizedApplications : INetFwAuthorizedApplications
    {
        private readonly Dictionary<string, INetFwAuthorizedApplication> m_aplikacje =
            new Dictionary<string, INetFwAuthorizedApplication>(StringComparer.OrdinalIgnoreCase);

        public int Count { get { return m_aplikacje.Count; } }

        public void Add(INetFwAuthorizedApplication app)
        {
            m_aplikacje[app.ProcessImageFileName] = app;
        }

        public void Remove(string imageFileName)
        {
            m_aplikacje.Remove(imageFileName);
        }

        public INetFwAuthorizedApplication Item(string imageFileName)
        {
            INetFwAuthorizedApplication app;
            if (!m_aplikacje.TryGetValue(imageFileName, out app))
                throw new System.IO.FileNotFoundException(imageFileName);
            return app;
        }

        public IEnumerator GetEnumerator()
        {
            return m_aplikacje.Values.GetEnumerator();
        }
    }

    public class NetFwProfile : INetFwProfile
    {
        private readonly NetFwAuthorizedApplications m_aplikacje = new NetFwAuthorizedApplications();
        public INetFwAuthorizedApplications AuthorizedApplications { get { return m_aplikacje; } }
    }

    public class NetFwPolicy : INetFwPolicy
    {
        private static readonly NetFwProfile s_profil = new NetFwProfile();
        public INetFwProfile CurrentProfile { get { return s_profil; } }
    }

    public class NetFwMgr : INetFwMgr
    {
        private readonly NetFwPolicy m_polityka = new NetFwPolicy();
        public INetFwPolicy LocalPolicy { get { return m_polityka; } }
    }
}
