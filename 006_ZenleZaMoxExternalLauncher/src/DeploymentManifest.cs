using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZenleZa.Mox.ExternalLauncher.Tools;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// What a product's deployment consists of: its name and the packages that make it up. The
    /// product database keeps it as XML:
    /// &lt;Deployment Product="Nexo" Name="..."&gt;&lt;Package Identity="Name-1.0.0.0" /&gt;...&lt;/Deployment&gt;.
    /// </summary>
    public sealed class DeploymentManifest
    {
        public DeploymentManifest(string product, string deploymentName, IEnumerable<ArtifactIdentity> allPackages)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            // Checked before storing because the name becomes a folder name; Product may be empty
            // but not null.
            if (!IsDeploymentNameValid(deploymentName)) throw new ArgumentOutOfRangeException(nameof(deploymentName));
            if (allPackages == null) throw new ArgumentNullException(nameof(allPackages));

            Product = product;
            DeploymentName = deploymentName;
            // The sequence is stored as given, not copied.
            AllPackages = allPackages;
        }

        public string Product { get; }

        public string DeploymentName { get; }

        public IEnumerable<ArtifactIdentity> AllPackages { get; }

        /// <summary>
        /// The deployment name is a folder name under the product's folder.
        /// </summary>
        public static bool IsDeploymentNameValid(string deploymentName)
            => !String.IsNullOrEmpty(deploymentName) && deploymentName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;

        internal static DeploymentManifest FromXElement(XElement element)
        {
            // Every ArgumentException raised while reading, including the constructor's checks,
            // comes out as ExternalWorkflowException.
            try
            {
                // Compared by local name with no XML namespace.
                if (element.Name != "Deployment") throw new ArgumentOutOfRangeException(nameof(element));

                var packages = new List<ArtifactIdentity>();
                // No Package elements gives a manifest with no packages; duplicates are kept.
                foreach (var package in element.Elements("Package"))
                {
                    if (!ArtifactIdentity.TryParse(XmlHelpers.GetAttributeValue(package, "Identity", true), out ArtifactIdentity identity))
                        throw new ArgumentOutOfRangeException(nameof(element));
                    packages.Add(identity);
                }

                return new DeploymentManifest(XmlHelpers.GetAttributeValue(element, "Product", true),
                    XmlHelpers.GetAttributeValue(element, "Name", true), packages);
            }
            catch (ArgumentException ex)
            {
                throw new ExternalWorkflowException(ExternalWorkflowResources.DeploymentManifestExceptionMessage, ex);
            }
        }
    }
}
