/*
 * Models a package manifest and converts it to and from XML. It holds the package identity, a tree
 * of file and directory entries, launch scenarios, deploy actions, dependencies, and optional
 * server requirements. The constructors check that the tree, the scenarios and the dependencies
 * have no duplicate names. FromXElement reads a "Package" element, drops content items and
 * dependencies it cannot parse, and turns other parse failures into PackageManifestException.
 * ToXElement writes the element and attribute names that FromXElement reads, and omits the
 * optional server attributes when they hold their defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Represents a package manifest.
    /// </summary>
    [DebuggerDisplay("{Identity} (PackageManifest)")]
    public sealed class PackageManifest
    {
        private readonly ArtifactIdentity _identity;
        /// <summary>
        /// The sequences are stored as passed, not copied, so a lazy sequence is enumerated again
        /// each time it is read, including by the constructor's checks.
        /// </summary>
        private readonly IEnumerable<PackageContentItem> _contents;
        private readonly IEnumerable<LaunchScenario> _launchScenarios;
        private readonly IEnumerable<DeployAction> _deployActions;
        private readonly IEnumerable<PackageDependency> _dependencies;
        /// <summary>
        /// Null means no minimum; ToXElement then leaves out the attribute, and FromXElement gives
        /// null back for an absent or unparsable value.
        /// </summary>
        private readonly Version _minimumServerVersion;
        private readonly bool _requiresServerFullTextSupport;
        private readonly String _displayName;
        private readonly String _versionDisplayName;

        /// <summary>
        /// File name of the source manifest within a package.
        /// </summary>
        public const string SourceManifestName = "source.manifest.xml";
        internal const string TargetManifestName = "manifest.xml";
        /// <summary>
        /// Extension of files containing source packages. This format is used when publishing.
        /// </summary>
        public const string FileNameExtension = ".mpkg";

        /// <summary>
        /// All checks run before any field is set. The null checks for the display names come after
        /// the duplicate checks, so a call with both faults reports the duplicate.
        /// </summary>
        public PackageManifest(
            ArtifactIdentity identity, IEnumerable<PackageContentItem> contents,
            IEnumerable<LaunchScenario> launchScenarios, IEnumerable<DeployAction> deployActions,
            IEnumerable<PackageDependency> dependencies, Version minimumServerVersion, bool requiresServerFullTextSupport,
            String displayName, String versionDisplayName)
        {
            if (identity == null) throw new ArgumentNullException("identity");
            if (contents == null) throw new ArgumentNullException("contents");
            if (launchScenarios == null) throw new ArgumentNullException("launchScenarios");
            if (deployActions == null) throw new ArgumentNullException("deployActions");
            if (dependencies == null) throw new ArgumentNullException("dependencies");
            // Distinct keeps the first of each name in its original order, so the sequences match
            // only when no two items share a name, ignoring case. For example, "a.txt" and "A.TXT"
            // give a shorter Distinct sequence, and the constructor throws.
            if (!contents.SequenceEqual(contents.Distinct(PackageContentItem.NameEqualityComparer))) throw new ArgumentOutOfRangeException("contents");
            // Scenario names are compared by ordinal comparison, ignoring case, using the same
            // keep-first approach as the content check.
            if (!launchScenarios.Select(s => s.Name).SequenceEqual(launchScenarios.Select(s => s.Name).Distinct(StringComparer.OrdinalIgnoreCase))) throw new ArgumentOutOfRangeException("launchScenarios");
            // This check relies on PackageDependency's own equality, since no comparer is passed.
            if (!dependencies.SequenceEqual(dependencies.Distinct())) throw new ArgumentOutOfRangeException("dependencies");
            if (displayName == null) throw new ArgumentNullException("displayName");
            if (versionDisplayName == null) throw new ArgumentNullException("versionDisplayName");

            _identity = identity;
            _contents = contents;
            _launchScenarios = launchScenarios;
            _deployActions = deployActions;
            _dependencies = dependencies;
            _minimumServerVersion = minimumServerVersion;
            _requiresServerFullTextSupport = requiresServerFullTextSupport;
            _displayName = displayName;
            _versionDisplayName = versionDisplayName;
        }

        /// <summary>
        /// Identity.
        /// </summary>
        public ArtifactIdentity Identity { get { return _identity; } }
        /// <summary>
        /// File name of a package.
        /// </summary>
        public String PackageFileName { get { return (_identity?.ToString() + FileNameExtension); } }
        /// <summary>
        /// Gets the package content.
        /// </summary>
        internal IEnumerable<PackageContentItem> Contents { get { return _contents; } }
        /// <summary>
        /// Walks the tree depth first and yields every directory path, ending in the separator,
        /// before the paths inside it. With a "bin" directory holding "a.dll" and '/', it yields
        /// "bin/" then "bin/a.dll". A null prefix adds nothing to the name.
        /// </summary>
        internal static IEnumerable<String> GetPaths(PackageContentItem item, char separator, String prefix = null)
        {
            String thisPath = (prefix + item.Name);
            PackageDirectoryItem dir = item as PackageDirectoryItem;
            if (dir != null)
            {
                thisPath += separator;
                yield return thisPath;
                foreach (PackageContentItem d in dir.Contents)
                    foreach (String e in GetPaths(d, separator, thisPath))
                        yield return e;
            }
            else yield return thisPath;
        }
        /// <summary>
        /// Gets launch scenarios.
        /// </summary>
        public IEnumerable<LaunchScenario> LaunchScenarios { get { return _launchScenarios; } }
        /// <summary>
        /// Gets deploy actions.
        /// </summary>
        public IEnumerable<DeployAction> DeployActions { get { return _deployActions; } }
        /// <summary>
        /// Gets the package dependencies.
        /// </summary>
        public IEnumerable<PackageDependency> Dependencies { get { return _dependencies; } }
        /// <summary>
        /// Gets the minimum required server version.
        /// </summary>
        public Version MinimumServerVersion { get { return _minimumServerVersion; } }
        /// <summary>
        /// Gets whether the packages requires server full-text support.
        /// </summary>
        public bool RequiresServerFullTextSupport { get { return _requiresServerFullTextSupport; } }
        /// <summary>
        /// Display name of the package.
        /// </summary>
        public String DisplayName { get { return _displayName; } }
        /// <summary>
        /// String to display next to version number.
        /// </summary>
        public String VersionDisplayName { get { return _versionDisplayName; } }
        /// <summary>
        /// The Dependency element is built inline here because FromXElement parses it inline too;
        /// it uses the same Kind and Specification attributes.
        /// </summary>
        public XElement ToXElement()
        {
            XElement element = new XElement("Package",
                new XAttribute("Identity", Identity),
                new XAttribute("DisplayName", DisplayName),
                new XAttribute("VersionDisplayName", VersionDisplayName),
                    new XElement("Contents", _contents.Select(c => c.ToXElement()).ToArray()),
                    new XElement("LaunchScenarios", _launchScenarios.Select(s => s.ToXElement()).ToArray()),
                    new XElement("DeployActions", _deployActions.Select(a => a.ToXElement()).ToArray()),
                    new XElement("Dependencies", _dependencies.Select(d => new XElement("Dependency",
                        new XAttribute("Kind", d.Kind),
                        new XAttribute("Specification", d.Specification)))));
            // The attribute is left out when null, which FromXElement reads back as null.
            if (_minimumServerVersion != null)
                element.Add(new XAttribute("MinimumServerVersion", _minimumServerVersion.ToString()));
            // The attribute is written only when true; an absent attribute reads back as false.
            if (_requiresServerFullTextSupport)
                element.Add(new XAttribute("RequiresServerFullTextSupport", _requiresServerFullTextSupport));
            return element;
        }
        internal static PackageManifest FromXElement(XElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            // A root element with any other name is rejected before any attribute is read.
            if (element.Name != "Package") throw new PackageManifestException();

            try
            {
                ArtifactIdentity identity;
                // The display names default to empty rather than null, so a manifest without these
                // attributes still passes the constructor's null checks.
                String displayName = "";
                String versionDisplayName = "";

                // A missing Identity attribute causes a NullReferenceException here, which the
                // catch below turns into PackageManifestException.
                if (!ArtifactIdentity.TryParse(element.Attribute("Identity").Value, out identity))
                    throw new PackageManifestException();

                XAttribute displayNameAttr = element.Attribute("DisplayName");
                if (displayNameAttr != null)
                    displayName = displayNameAttr.Value;

                XAttribute verDisplayNameAttr = element.Attribute("VersionDisplayName");
                if (verDisplayNameAttr != null)
                    versionDisplayName = verDisplayNameAttr.Value;

                // The Contents element is required, so a missing one causes a
                // NullReferenceException, while the other three sections fall back to empty.
                // Content items that fail to parse come back null and are filtered out. Launch
                // scenarios and deploy actions are not filtered.
                return new PackageManifest(
                    identity,
                    element.Element("Contents").Elements().Select(e => PackageContentItem.FromXElement(e)).Where(i => i != null).ToArray(),
                    element.Element("LaunchScenarios")?.Elements("LaunchScenario").Select(e => LaunchScenario.FromXElement(e)).ToArray() ?? Enumerable.Empty<LaunchScenario>(),
                    element.Element("DeployActions")?.Elements("DeployAction").Select(e => DeployAction.FromXElement(e)).ToArray() ?? Enumerable.Empty<DeployAction>(),
                    element.Element("Dependencies")?.Elements("Dependency").Select(e =>
                    {
                        // A dependency is dropped instead of failing the manifest when either
                        // attribute is missing or cannot be parsed.
                        XAttribute kindAttr = e.Attribute("Kind");
                        XAttribute specificationAttr = e.Attribute("Specification");

                        PackageDependencyKind kind;
                        ArtifactQuerySpecification specification;

                        // The short-circuit order means TryParse is never called on a missing
                        // attribute.
                        if (kindAttr != null && specificationAttr != null && Enum.TryParse(kindAttr.Value, out kind) && ArtifactQuerySpecification.TryParse(specificationAttr.Value, out specification))
                            return new PackageDependency(kind, specification);
                        else
                            return null;
                    }).Where(d => d != null).ToArray() ?? Enumerable.Empty<PackageDependency>(),
                    (element.Attribute("MinimumServerVersion") is XAttribute minVerAttribute && Version.TryParse(minVerAttribute.Value, out Version minServerVersion)) ? minServerVersion : null,
                    (element.Attribute("RequiresServerFullTextSupport") is XAttribute fullTextAttribute && Boolean.TryParse(fullTextAttribute.Value, out bool fullText)) ? fullText : false,
                    displayName,
                    versionDisplayName);
            }
            catch (NullReferenceException ex)
            {
                // Covers a missing required element or attribute that was dereferenced above.
                throw new PackageManifestException(ex);
            }
            catch (ArgumentException ex)
            {
                // This also catches ArgumentOutOfRangeException from the constructor's
                // duplicate-name checks, so duplicates in the XML surface as a manifest error.
                throw new PackageManifestException(ex);
            }
            catch (FormatException ex)
            {
                // Wraps format errors thrown while building the manifest.
                throw new PackageManifestException(ex);
            }
            catch (OverflowException ex)
            {
                // Wraps overflow errors thrown while building the manifest.
                throw new PackageManifestException(ex);
            }
        }
        /// <summary>
        /// Gets version information as it is displayed to the user.
        /// </summary>
        public String FormattedVersion {
            get
            {
                if (String.IsNullOrEmpty(VersionDisplayName))
                    return (Identity.Version.ToString(3) + " (" + Identity.Version.Revision.ToString() + ")");
                else
                    return (Identity.Version.ToString(3) + " " + VersionDisplayName + " (" + Identity.Version.Revision.ToString() + ")");
            }
        }
        /// <summary>
        /// Gets version information as it is displayed to the user (without revision).
        /// </summary>
        public String FormattedVersionShort
        {
            get
            {
                if (String.IsNullOrEmpty(VersionDisplayName))
                    return (Identity.Version.ToString(3));
                else
                    return (Identity.Version.ToString(3) + " " + VersionDisplayName);
            }
        }
    }
    /// <summary>
    /// Represents a package item.
    /// </summary>
    public abstract class PackageContentItem
    {
        /// <summary>
        /// These are the platform's invalid file-name characters, which include '/', so each item
        /// name is a single path segment rather than a nested path.
        /// </summary>
        private static readonly char[] _invalidCharacters = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Orders items by name, ignoring case, by ordinal comparison.
        /// </summary>
        internal static readonly IComparer<PackageContentItem> NameComparer = new Comparer();
        /// <summary>
        /// Used by the duplicate-name checks in both PackageManifest and PackageDirectoryItem.
        /// </summary>
        internal static readonly IEqualityComparer<PackageContentItem> NameEqualityComparer = new EqualityComparer();

        private class Comparer : IComparer<PackageContentItem>
        {
            public int Compare(PackageContentItem x, PackageContentItem y)
            {
                return String.Compare(x._name, y._name, StringComparison.OrdinalIgnoreCase);
            }
        }
        private class EqualityComparer : IEqualityComparer<PackageContentItem>
        {
            public bool Equals(PackageContentItem x, PackageContentItem y)
            {
                return String.Equals(x._name, y._name, StringComparison.OrdinalIgnoreCase);
            }
            public int GetHashCode(PackageContentItem obj)
            {
                // The name is upper-cased before hashing so that names differing only in case get
                // the same hash, matching Equals.
                return obj._name.ToUpperInvariant().GetHashCode();
            }
        }

        private readonly String _name;

        internal abstract XElement ToXElement();
        internal PackageContentItem(String name)
        {
            if (name == null) throw new ArgumentNullException("name");
            // A name holding any invalid file-name character is rejected; an empty name passes
            // this check.
            if (name.Any(c => _invalidCharacters.Contains(c))) throw new ArgumentOutOfRangeException("name");

            _name = name;
        }
        internal String Name { get { return _name; } }
        /// <summary>
        /// Returns null instead of throwing for unknown element names and for malformed items, and
        /// callers filter the nulls out. If a directory's children contain duplicate names, its
        /// constructor throws, and the whole directory is dropped.
        /// </summary>
        internal static PackageContentItem FromXElement(XElement element)
        {
            try
            {
                // A missing Name, Size or Time attribute causes a NullReferenceException.
                // Non-numeric values cause a FormatException, and out-of-range values cause an
                // OverflowException; each leads to null.
                if (element.Name == "File")
                    return new PackageFileItem(
                        element.Attribute("Name").Value,
                        Int64.Parse(element.Attribute("Size").Value),
                        Int64.Parse(element.Attribute("Time").Value));

                // Children are parsed recursively, and any child that fails is dropped without
                // failing this directory.
                if (element.Name == "Directory")
                    return new PackageDirectoryItem(
                        element.Attribute("Name").Value,
                        element.Elements().Select(e => FromXElement(e)).Where(i => i != null).ToArray());

                // Element names other than "File" and "Directory" are skipped.
                return null;
            }
            catch (ArgumentException)
            {
                // Also reached when the name has invalid characters or when Size or Time is
                // negative, since ArgumentOutOfRangeException derives from ArgumentException.
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Represents a file within a package.
    /// </summary>
    public sealed class PackageFileItem : PackageContentItem
    {
        private readonly Int64 _size;
        private readonly Int64 _time;

        internal PackageFileItem(String name, Int64 size, Int64 time)
            : base(name)
        {
            // Both values must be zero or greater. A negative value in the XML makes FromXElement
            // return null for this file.
            if (size < 0L) throw new ArgumentOutOfRangeException("size");
            if (time < 0L) throw new ArgumentOutOfRangeException("time");

            _size = size;
            _time = time;
        }
        internal Int64 Size { get { return _size; } }
        internal Int64 Time { get { return _time; } }
        /// <summary>
        /// Writes the same three attributes that FromXElement parses for a "File" element.
        /// </summary>
        internal override XElement ToXElement()
        {
            return new XElement("File",
                new XAttribute("Name", Name),
                new XAttribute("Size", Size),
                new XAttribute("Time", Time));
        }
    }
    /// <summary>
    /// Represents a directory within a package.
    /// </summary>
    public sealed class PackageDirectoryItem : PackageContentItem
    {
        private readonly IEnumerable<PackageContentItem> _contents;

        internal PackageDirectoryItem(String name, IEnumerable<PackageContentItem> contents)
            : base(name)
        {
            if (contents == null) throw new ArgumentNullException("contents");
            // Applies the same rule as the top-level contents: no two children may share a name,
            // ignoring case.
            if (!contents.SequenceEqual(contents.Distinct(NameEqualityComparer))) throw new ArgumentOutOfRangeException("contents");

            _contents = contents;
        }
        internal IEnumerable<PackageContentItem> Contents { get { return _contents; } }
        /// <summary>
        /// Each child writes its own element, so nested directories become nested Directory
        /// elements in the same order.
        /// </summary>
        internal override XElement ToXElement()
        {
            XElement element = new XElement("Directory",
                new XAttribute("Name", Name));

            foreach (PackageContentItem i in Contents)
                element.Add(i.ToXElement());

            return element;
        }
    }
}
