using System;
using System.Collections.Generic;
using System.IO;
using ZenleZa.Mox.ExternalLauncher.Tools;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// The deployments on this computer: each lives in &lt;deployments&gt;\&lt;product&gt;\&lt;deployment&gt;,
    /// with its Bin, Config and Work folders below (so the deployments folder lies three levels above
    /// the binaries).
    /// </summary>
    public sealed class LocalDeployments
    {
        private readonly string _deploymentsDirectory;
        private readonly string _zipCacheDirectory;
        private readonly Dictionary<string, LocalDeployment> _deployments = new Dictionary<string, LocalDeployment>(StringComparer.OrdinalIgnoreCase);

        public LocalDeployments(string deploymentsDirectory, string zipCacheDirectory)
        {
            _deploymentsDirectory = deploymentsDirectory ?? throw new ArgumentNullException(nameof(deploymentsDirectory));
            _zipCacheDirectory = zipCacheDirectory;
        }

        public string GetDeploymentDirectory(string productName, string deploymentName)
            => Path.Combine(_deploymentsDirectory, ArtifactIdentity.NormalizeString(productName), deploymentName);

        /// <summary>
        /// Returns the deployment, creating its folder when it is not there yet. The same instance
        /// comes back for the same names.
        /// </summary>
        public LocalDeployment GetOrAdd(string productName, string deploymentName)
        {
            var directory = GetDeploymentDirectory(productName, deploymentName);
            lock (_deployments)
            {
                if (!_deployments.TryGetValue(directory, out LocalDeployment deployment))
                {
                    Directory.CreateDirectory(directory);
                    deployment = new LocalDeployment(productName, deploymentName, directory, _zipCacheDirectory);
                    _deployments.Add(directory, deployment);
                }
                return deployment;
            }
        }
    }

    /// <summary>
    /// The folders of one deployment, below its root folder.
    /// </summary>
    public static class DeploymentPaths
    {
        public static string GetBinariesPath(string deploymentRootDirectory) => Path.Combine(deploymentRootDirectory, "Bin");

        public static string GetConfigPath(string deploymentRootDirectory) => Path.Combine(deploymentRootDirectory, "Config");

        public static string GetWorkPath(string deploymentRootDirectory) => Path.Combine(deploymentRootDirectory, "Work");
    }

    /// <summary>
    /// Where the deployments of this computer live when the caller names no folder: the
    /// DeploymentsDirectory value of the launcher's registry key, else the common application data
    /// folder.
    /// </summary>
    public static class DeploymentsDirectoryHelper
    {
        public static string ActualDeploymentsDirectory
            => RegistryHelper.ReadString("DeploymentsDirectory", null,
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZenleZa", "Deployments"));
    }

    /// <summary>
    /// When a deploy action runs: the code names BinariesChanged, the value of an action that does
    /// not say; the zero value is the one that an unreadable value falls back to.
    /// </summary>
    public enum DeployActionFrequency
    {
        Always,
        BinariesChanged
    }

    /// <summary>
    /// Decides whether a deployment may run a deploy action.
    /// </summary>
    public interface IDeployActionFilter
    {
        bool CanExecute(DeployAction deployAction);
    }
}
