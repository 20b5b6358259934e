/*
 * Immutable value pairing a PackageDependencyKind with an ArtifactQuerySpecification, checked on
 * construction and compared by value.
 */
using ZenleZa.Mox.ExternalLauncher.Tools;
using System;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Zależność komponentu.
    /// </summary>
    public sealed class PackageDependency : IEquatable<PackageDependency>
    {
        private readonly PackageDependencyKind _kind;
        private readonly ArtifactQuerySpecification _specification;

        public PackageDependency(PackageDependencyKind kind, ArtifactQuerySpecification specification)
        {
            // Rejects kind values not declared in the enum, such as one cast from an out-of-range
            // integer.
            if (!Enum.IsDefined(typeof(PackageDependencyKind), kind))
                throw new ArgumentOutOfRangeException("kind");

            if (specification == null)
                throw new ArgumentNullException("specification");

            // A specification whose Name is null is rejected as out of range rather than as a null
            // argument.
            if (specification.Name == null)
                throw new ArgumentOutOfRangeException("specification");

            _kind = kind;
            _specification = specification;
        }

        /// <summary>
        /// Rodzaj zależności.
        /// </summary>
        public PackageDependencyKind Kind
        {
            get { return _kind; }
        }

        /// <summary>
        /// Specyfikacja określająca wymaganą wersję artefaktu.
        /// </summary>
        public ArtifactQuerySpecification Specification
        {
            get { return _specification; }
        }

        public bool Equals(PackageDependency other)
        {
            // Specification equality is delegated to ArtifactQuerySpecification.Equals.
            return other != null && _kind == other._kind && _specification.Equals(other._specification);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PackageDependency);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, XORed with a type-name constant.
            return "PackageDependency".GetHashCode() ^ _kind.GetHashCode() ^ _specification.GetHashCode();
        }
    }
}
