/*
 * Represents one deployment of a product under a root directory and checks whether its binaries
 * directory matches a set of packages. The constructor validates and stores the identity (product
 * name, deployment name and root directory), and equality and hashing compare that identity
 * ignoring letter case. Check resolves each package in a deployment manifest from the given
 * sources, merges their content trees with DetermineFilesToExtract so that a later package's entry
 * replaces an earlier one of the same name, and compares every resulting directory and file
 * against disk. Launch runs a scenario's actions in the binaries directory, and
 * LocalDeploymentException carries failures with a default resource message.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Collections.Generic;
using System.Linq;

namespace ZenleZa.Mox.ExternalLauncher
{
    public class LocalDeployment
        : IEquatable<LocalDeployment>
    {
        #region Fields

        readonly string _productName;
        readonly string _deploymentName;
        readonly string _deploymentRootDirectory;
        readonly string _zipCacheDirectory;
        /// <summary>
        /// Tolerance for write-time comparisons in Check, in the same units as
        /// DateTime.ToFileTimeUtc (100-nanosecond ticks); zero demands an exact match, and
        /// 20,000,000 would allow two seconds.
        /// </summary>
        readonly long _writeTimeAccuracy;

        /// <summary>
        /// Created on the first AddFilter call, so null means no filter was added and CanExecute
        /// allows everything.
        /// </summary>
        List<IDeployActionFilter> _deployActionFilters;
        List<string> _hardLinkExceptions;

        #endregion

        #region Constructors

        /// <summary>
        /// The product name is normalized before it is validated and stored, so the property
        /// returns the normalized form; the deployment name is validated but stored as given.
        /// </summary>
        internal LocalDeployment(string productName, string deploymentName, string deploymentRootDirectory, string zipCacheDirectory = null, long writeTimeAccuracy = 0)
        {
            #region Argument Validation

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }
            else if (deploymentName == null)
            {
                throw new ArgumentNullException("deploymentName");
            }
            else if (deploymentRootDirectory == null)
            {
                throw new ArgumentNullException("deploymentRootDirectory");
            }

            productName = ArtifactIdentity.NormalizeString(productName);
            // A name that normalizes to an empty string is rejected even though it passed the null
            // check.
            if (productName == String.Empty || !ArtifactIdentity.IsStringValid(productName))
            {
                throw new ArgumentOutOfRangeException("productName");
            }
            else if (!DeploymentManifest.IsDeploymentNameValid(deploymentName))
            {
                throw new ArgumentOutOfRangeException("deploymentName");
            }

            if (!Directory.Exists(deploymentRootDirectory))
            {
                throw new ArgumentOutOfRangeException("deploymentRootDirectory");
            }

            // The zip cache directory is optional, but if one is given it must already exist, just
            // like the root directory.
            if (zipCacheDirectory != null && !Directory.Exists(zipCacheDirectory))
            {
                throw new ArgumentOutOfRangeException("zipCacheDirectory");
            }

            // A negative tolerance would make every write-time comparison in Check fail.
            if (writeTimeAccuracy < 0)
            {
                throw new ArgumentOutOfRangeException("writeTimeAccuracy");
            }

            #endregion

            _productName = productName;
            _deploymentName = deploymentName;
            _deploymentRootDirectory = deploymentRootDirectory;
            _zipCacheDirectory = zipCacheDirectory;
            _writeTimeAccuracy = writeTimeAccuracy;
        }

        #endregion

        #region Public Methods

        public void AddHardLinkException(string fileName)
        {
            // Null and empty names are both rejected; duplicates are accepted and kept.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(String.Empty, "fileName");
            }

            if (_hardLinkExceptions == null)
            {
                _hardLinkExceptions = new List<string>();
            }

            _hardLinkExceptions.Add(fileName);
        }

        public void AddFilter(IDeployActionFilter deployActionFilter)
        {
            if (deployActionFilter == null)
            {
                throw new ArgumentNullException("deployActionFilter");
            }

            if (_deployActionFilters == null)
            {
                _deployActionFilters = new List<IDeployActionFilter>();
            }

            _deployActionFilters.Add(deployActionFilter);
        }

        /// <summary>
        /// Every registered filter must allow the action; the first refusal returns false without
        /// asking the rest, and with no filters the answer is true.
        /// </summary>
        bool CanExecute(DeployAction deployAction)
        {
            if (_deployActionFilters != null)
            {
                foreach (IDeployActionFilter filter in _deployActionFilters)
                {
                    if (!filter.CanExecute(deployAction))
                        return false;
                }
            }

            return true;
        }

        #endregion

        #region Public Properties

        public string ProductName
        {
            get
            {
                return _productName;
            }
        }

        public string DeploymentName
        {
            get
            {
                return _deploymentName;
            }
        }

        internal string DeploymentRootDirectory
        {
            get
            {
                return _deploymentRootDirectory;
            }
        }

        #endregion

        #region Equality

        /// <summary>
        /// Only the three identity strings take part; the cache directory, tolerance, filters and
        /// exceptions are ignored, and case is ignored as well.
        /// </summary>
        public bool Equals(LocalDeployment other)
        {
            if (other == null)
                return false;

            return _productName.Equals(other._productName, StringComparison.OrdinalIgnoreCase)
                && _deploymentName.Equals(other._deploymentName, StringComparison.OrdinalIgnoreCase)
                && _deploymentRootDirectory.Equals(other._deploymentRootDirectory, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LocalDeployment);
        }

        public override int GetHashCode()
        {
            // Each part is upper-cased before hashing so that instances that Equals treats as
            // equal despite different letter case get the same hash code.
            return "ZenleZa.Mox.Launcher.ProductDeployment".GetHashCode()
                ^ _productName.ToUpperInvariant().GetHashCode()
                ^ _deploymentName.ToUpperInvariant().GetHashCode()
                ^ _deploymentRootDirectory.ToUpperInvariant().GetHashCode();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Merges the content lists of several packages by name, like a k-way merge. Each list is
        /// sorted with NameComparer, and the smallest current name across all lists is taken on
        /// each pass. For every distinct name, results receives the winning package plus a snapshot
        /// of the path stack, ordered with the item first and its parent directories after it.
        /// Directories are recursed into with the merged contents of every package that has a
        /// directory of that name.
        /// </summary>
        static void DetermineFilesToExtract(Tuple<PackageManifest, IEnumerable<PackageContentItem>>[] packagesArray, Stack<PackageContentItem> itemStack, List<Tuple<PackageManifest, IEnumerable<PackageContentItem>>> results)
        {
            var enums = new IEnumerator<PackageContentItem>[packagesArray.Length];
            try
            {
                // hasCurrent[i] is true while enumerator i still has a current item.
                var hasCurrent = new bool[packagesArray.Length];
                for (var i = 0; i < packagesArray.Length; i++)
                {
                    // Sorting lets equal names from different packages line up as the current
                    // items at the same time.
                    var enumerator = packagesArray[i].Item2.OrderBy(c => c, PackageContentItem.NameComparer).GetEnumerator();
                    hasCurrent[i] = enumerator.MoveNext();
                    enums[i] = enumerator;
                }

                while (true)
                {
                    PackageContentItem least = null;
                    var leasts = new List<int>(packagesArray.Length);

                    // Scanning from the last index down means leasts[0] is the highest-indexed
                    // package tied for the smallest name. For example, if packages 0 and 2 both
                    // hold "bin" as their current item, leasts becomes [2, 0] and package 2 wins.
                    for (var i = packagesArray.Length - 1; i >= 0; i--)
                    {
                        if (hasCurrent[i])
                        {
                            var candidate = enums[i].Current;
                            if (least == null)
                            {
                                least = candidate;
                                leasts.Clear();
                                leasts.Add(i);
                                continue;
                            }

                            var comparison = PackageContentItem.NameComparer.Compare(candidate, least);
                            if (comparison < 0)
                            {
                                least = candidate;
                                leasts.Clear();
                                leasts.Add(i);
                                continue;
                            }

                            if (comparison == 0)
                            {
                                leasts.Add(i);
                                continue;
                            }
                        }
                    }

                    // No enumerator has a current item left, so every list is exhausted.
                    if (least == null)
                        break;

                    var package = packagesArray[leasts[0]].Item1;

                    itemStack.Push(least);
                    // Stack.ToArray yields the top first, so the snapshot starts with the current
                    // item and ends with the top-level ancestor.
                    results.Add(Tuple.Create(package, (IEnumerable<PackageContentItem>)itemStack.ToArray()));

                    // Recursive calls if it is a directory
                    var pdi = least as PackageDirectoryItem;
                    // Only the winner being a directory causes a recursion; if the winner is a
                    // file, same-named directories in lower packages are not descended into, and
                    // if the winner is a directory, same-named files are dropped.
                    if (pdi != null)
                    {
                        var list = new List<Tuple<PackageManifest, IEnumerable<PackageContentItem>>>(leasts.Count);
                        // The losing tied packages are added in ascending index order and the
                        // winner goes last, so the winner again has the highest index and keeps
                        // precedence at the next level.
                        foreach (var idx in leasts.Skip(1).Reverse())
                        {
                            var leastPdi = enums[idx].Current as PackageDirectoryItem;
                            if (leastPdi != null)
                                list.Add(Tuple.Create(packagesArray[idx].Item1, leastPdi.Contents));
                        }

                        list.Add(Tuple.Create(package, pdi.Contents));

                        DetermineFilesToExtract(list.ToArray(), itemStack, results);
                    }

                    itemStack.Pop();

                    // Every tied enumerator is advanced, not just the winner, so the same name is
                    // never emitted twice.
                    foreach (var index in leasts)
                        hasCurrent[index] = enums[index].MoveNext();
                }
            }
            finally
            {
                // OfType skips the null slots left if an exception occurred while the enumerators
                // were being created, so only the ones actually obtained are disposed.
                foreach (var enumerator in enums.OfType<IDisposable>())
                    enumerator.Dispose();
            }
        }

        public void Launch(LaunchScenario scenario, IEnumerable<KeyValuePair<string, string>> replacements = null, string extraArguments = null)
        {
            if (scenario == null)
            {
                throw new ArgumentNullException(nameof(scenario));
            }

            foreach (var action in scenario.Actions)
            {
                // Actions run in scenario order, each with the binaries directory as its base; an
                // exception from one action stops the rest.
                action.Execute(BinariesDirectory, replacements, extraArguments, null);
            }
        }

        #endregion

        #region Protected Methods
        public string BinariesDirectory => DeploymentPaths.GetBinariesPath(_deploymentRootDirectory);

        public string ConfigDirectory => DeploymentPaths.GetConfigPath(_deploymentRootDirectory);

        public string WorkingDirectory => DeploymentPaths.GetWorkPath(_deploymentRootDirectory);

        /// <summary>
        /// Returns true only if the deployment on disk matches the manifest: the three deployment
        /// directories exist, every package identity can be resolved, and every merged entry exists
        /// under the binaries directory.
        /// </summary>
        internal bool Check(DeploymentManifest deploymentManifest, IPackageSource[] packageSources)
        {
            if (!Directory.Exists(BinariesDirectory)
                || !Directory.Exists(ConfigDirectory)
                || !Directory.Exists(WorkingDirectory))
            {
                return false;
            }

            var packagesToDeploy = new List<PackageManifest>();
            foreach (var identityToDeploy in deploymentManifest.AllPackages)
            {
                PackageManifest packageToDeploy = null;
                // Sources are tried in array order, and the first one returning a manifest for the
                // exact identity is used.
                foreach (var packageSource in packageSources)
                {
                    packageToDeploy = packageSource.Query(ArtifactQuerySpecification.Exact(identityToDeploy), PackageQueryScope.Manifest)
                        .Select(r => r.Manifest.Value)
                        .FirstOrDefault();

                    if (packageToDeploy != null)
                        break;
                }

                if (packageToDeploy == null)
                {
                    return false;
                }

                packagesToDeploy.Add(packageToDeploy);
            }

            var finalTree = new List<Tuple<PackageManifest, IEnumerable<PackageContentItem>>>();
            // Package order follows AllPackages, so for equal names a package listed later
            // overrides one listed earlier.
            DetermineFilesToExtract(
                packagesToDeploy.Select(pm => Tuple.Create(pm, pm.Contents)).ToArray(),
                new Stack<PackageContentItem>(),
                finalTree);


            var pathSeparator = new string(Path.DirectorySeparatorChar, 1);
            var rootPath = this.BinariesDirectory;
            foreach (var rt in finalTree.Select(rt => rt.Item2))
            {
                // The snapshot is reversed to go from root to item, so a stack snapshot of
                // [app.exe, bin] becomes "bin" + separator + "app.exe".
                var path = String.Join(
                    pathSeparator,
                    rt.Reverse().Select(i => i.Name));

                // The first element of a snapshot is the entry itself; an entry that is not a file
                // only has to exist as a directory.
                var file = rt.First() as PackageFileItem;

                if (file == null)
                {
                    if (Directory.Exists(Path.Combine(rootPath, path)))
                        continue;

                    return false;
                }

                var fileInfo = new FileInfo(Path.Combine(rootPath, path));

                // A file matches when it exists, its length equals the manifest size, and its UTC
                // write time in file-time ticks differs from the recorded time by at most the
                // tolerance; any single mismatch makes the whole check return false.
                if (fileInfo.Exists && fileInfo.Length == file.Size && Math.Abs(fileInfo.LastWriteTimeUtc.ToFileTimeUtc() - file.Time) <= _writeTimeAccuracy)
                    continue;

                return false;
            }

            return true;
        }
        #endregion
    }

    [Serializable]
    sealed class LocalDeploymentException : Exception
    {
        #region Constructors

        /// <summary>
        /// Without a message, the default resource text is used; the constructor that takes only an
        /// inner exception uses the same text.
        /// </summary>
        internal LocalDeploymentException()
            : base(ExternalWorkflowResources.ProductDeploymentExceptionMesssage)
        {
        }

        internal LocalDeploymentException(string message)
            : base(message)
        {
        }

        internal LocalDeploymentException(Exception innerException)
            : base(ExternalWorkflowResources.ProductDeploymentExceptionMesssage, innerException)
        {
        }

        internal LocalDeploymentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
