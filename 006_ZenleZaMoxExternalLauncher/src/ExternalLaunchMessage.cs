using System;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// What an external tool needs to start a product: its deployment's folders and the connections
    /// of its product and distribution databases.
    /// </summary>
    [Serializable]
    public sealed class ExternalLaunchMessage
    {
        public string BinariesDirectory { get; set; }
        public string ConfigDirectory { get; set; }
        public string WorkingDirectory { get; set; }
        public string DeploymentName { get; set; }
        public string Product { get; set; }
        public string LauncherLocation { get; set; }
        public string LaunchScenarioName { get; set; }
        public string StartupFile { get; set; }

        public string ProductDatabaseServerName { get; set; }
        public string ProductDatabaseName { get; set; }
        public bool ProductDatabaseIntegratedSecurity { get; set; }
        public string ProductDatabaseLoginName { get; set; }
        public string ProductDatabaseLoginPassword { get; set; }
        public string ProductDatabaseImpersonatedUserName { get; set; }
        public bool ProductDatabaseEncryptedConnection { get; set; }

        public string DistributionDatabaseServerName { get; set; }
        public string DistributionDatabaseName { get; set; }
        public bool DistributionDatabaseIntegratedSecurity { get; set; }
        public string DistributionDatabaseLoginName { get; set; }
        public string DistributionDatabaseLoginPassword { get; set; }
        public string DistributionDatabaseImpersonatedUserName { get; set; }
        public bool DistributionDatabaseEncryptedConnection { get; set; }
    }

    /// <summary>
    /// A product cannot be launched: its database, its objects or its local deployment are missing,
    /// or the database failed (then the SqlException is the inner exception).
    /// </summary>
    [Serializable]
    public sealed class ExternalWorkflowException : Exception
    {
        public ExternalWorkflowException(string message)
            : base(message)
        { }

        public ExternalWorkflowException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
