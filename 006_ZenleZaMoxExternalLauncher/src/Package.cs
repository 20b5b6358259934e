/*
 * Bundles a package's stream source with its manifest text and parsed manifest, all supplied at
 * construction. The manifest properties read through Lazy wrappers that hand back the given
 * values, while GetManifest rebuilds a manifest from the text and reports parse failures as
 * PackageException.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Represents the Mox package.
    /// </summary>
    public sealed class Package
    {
        private readonly Func<Stream> _streamFactory;
        internal readonly Lazy<string> LazyManifestString;
        internal readonly Lazy<PackageManifest> LazyManifest;

        internal Package(Func<Stream> streamFactory, string manifestString, PackageManifest manifest)
        {
            _streamFactory = streamFactory;
            // Mode None adds no locking; the delegates only return captured values.
            LazyManifestString = new Lazy<string>(() => manifestString, LazyThreadSafetyMode.None);
            LazyManifest = new Lazy<PackageManifest>(() => manifest, LazyThreadSafetyMode.None);
        }

        internal string ManifestString => LazyManifestString.Value;

        /// <summary>
        /// Gets the Mox package manifest.
        /// </summary>
        public PackageManifest Manifest => LazyManifest.Value;

        private PackageManifest GetManifest()
        {
            try
            {
                // Parses the text as XML, then maps the root element to a manifest.
                return PackageManifest.FromXElement(XElement.Parse(ManifestString));
            }
            catch (XmlException ex)
            {
                // Malformed XML and invalid manifest content both surface as PackageException,
                // wrapping the cause.
                throw new PackageException(ex);
            }
            catch (PackageManifestException ex)
            {
                throw new PackageException(ex);
            }
        }

        /// <summary>
        /// Creates a <see cref="Stream"/> for reading the package.
        /// </summary>
        public Stream GetPackageStream()
        {
            // Invokes the factory per call; the returned stream is not stored here.
            return _streamFactory();
        }
    }
}
