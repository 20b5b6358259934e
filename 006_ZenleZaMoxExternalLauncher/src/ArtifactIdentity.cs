using System;
using System.Linq;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Identity of an artifact (a product or a package): a name and a version, written "Name-Version",
    /// e.g. "Nexo.Sfera-1.2.3.4". A package file is named after it.
    /// </summary>
    public sealed class ArtifactIdentity
    {
        public ArtifactIdentity(string name, Version version)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (version == null) throw new ArgumentNullException(nameof(version));
            name = NormalizeString(name);
            if (name == String.Empty || !IsStringValid(name)) throw new ArgumentOutOfRangeException(nameof(name));

            Name = name;
            Version = version;
        }

        public string Name { get; }

        public Version Version { get; }

        /// <summary>
        /// The form in which names are compared and stored: without surrounding white space.
        /// </summary>
        public static string NormalizeString(string value) => value?.Trim();

        /// <summary>
        /// A name may hold letters, digits, dots and underscores only, so it can stand in a folder
        /// name and before the "-" of an identity. The empty name passes; callers that need a name
        /// reject it themselves.
        /// </summary>
        public static bool IsStringValid(string value)
            => value != null && value.All(c => Char.IsLetterOrDigit(c) || c == '.' || c == '_');

        public static bool TryParse(string value, out ArtifactIdentity identity)
        {
            identity = null;
            var separator = value == null ? -1 : value.LastIndexOf('-');
            if (separator <= 0) return false;

            var name = NormalizeString(value.Substring(0, separator));
            if (name == String.Empty || !IsStringValid(name) || !Version.TryParse(value.Substring(separator + 1), out Version version))
                return false;

            identity = new ArtifactIdentity(name, version);
            return true;
        }

        public override string ToString() => Name + "-" + Version;
    }

    /// <summary>
    /// Which artifact a query or a dependency asks for: a name and the exact version, written as an
    /// identity.
    /// </summary>
    public sealed class ArtifactQuerySpecification : IEquatable<ArtifactQuerySpecification>
    {
        private ArtifactQuerySpecification(string name, Version version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public Version Version { get; }

        public static ArtifactQuerySpecification Exact(ArtifactIdentity identity)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));
            return new ArtifactQuerySpecification(identity.Name, identity.Version);
        }

        public static bool TryParse(string value, out ArtifactQuerySpecification specification)
        {
            specification = ArtifactIdentity.TryParse(value, out ArtifactIdentity identity) ? Exact(identity) : null;
            return specification != null;
        }

        /// <summary>
        /// Names compare without regard to case, as the deployments do.
        /// </summary>
        public bool IsSatisfiedBy(ArtifactIdentity identity)
            => identity != null && String.Equals(Name, identity.Name, StringComparison.OrdinalIgnoreCase) && Version == identity.Version;

        public bool Equals(ArtifactQuerySpecification other)
            => other != null && String.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) && Version == other.Version;

        public override bool Equals(object obj) => Equals(obj as ArtifactQuerySpecification);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode() ^ Version.GetHashCode();

        public override string ToString() => Name + "-" + Version;
    }

    /// <summary>
    /// Kind of a package dependency: the code reads and writes it by name only.
    /// </summary>
    public enum PackageDependencyKind
    {
        Required
    }
}
