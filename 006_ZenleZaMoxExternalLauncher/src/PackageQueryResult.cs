using System;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Represents a result of package availability query.
    /// </summary>
    public sealed class PackageQueryResult
    {
        /// <summary>
        /// Gets package identity.
        /// </summary>
        public ArtifactIdentity Identity { get; private set; }

        /// <summary>
        /// Gets package size.
        /// </summary>
        public long Size { get; private set; }

        /// <summary>
        /// Gets the package manifest.
        /// </summary>
        public Lazy<PackageManifest> Manifest { get; private set; }

        /// <summary>
        /// Gets the package contents.
        /// </summary>
        public Lazy<Package> Contents { get; private set; }

        /// <summary>
        /// Creates new instance of PackageQueryResult.
        /// </summary>
        /// <param name="identity">Identity of package.</param>
        /// <param name="size">Size of package.</param>
        /// <param name="manifest">Package manifest.</param>
        /// <param name="contents">Package contents.</param>
        public PackageQueryResult(ArtifactIdentity identity, long size, Lazy<PackageManifest> manifest, Lazy<Package> contents)
        {
            // Manifest and contents are lazy so a query result can report identity and size
            // without loading the package; nothing here checks the arguments for null.
            this.Identity = identity;
            // Size is stored as given with no range check.
            this.Size = size;
            this.Manifest = manifest;
            this.Contents = contents;
        }
    }
}
