/*
 * Finds, on first use, the drive that holds a directory and reports that drive's file system
 * format and type. The lookup compares the directory's full path root with each drive name. When
 * no drive matches, or access is denied and logged, the properties fall back to an empty string or
 * DriveType.Unknown instead of failing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ZenleZa.Mox.ExternalLauncher.Tools.Logging;

namespace ZenleZa.Mox.ExternalLauncher
{
    class DriveInfoWrapper
    {
        private readonly Lazy<DriveInfo> _drive;
        private readonly string _directory;
        private readonly ILog _log;

        internal DriveInfoWrapper(string directory, ILog log = null)
        {
            _directory = directory;
            // LazyThreadSafetyMode.None defers the drive search until a property is first read and
            // caches its result, but the wrapper must not be read from several threads at once.
            _drive = new Lazy<DriveInfo>(GetDrive, LazyThreadSafetyMode.None);
            _log = log;
        }

        private DriveInfo GetDrive()
        {
            try
            {
                // GetFullPath turns a relative directory into an absolute one so its root, such as
                // "C:\", has the same shape as DriveInfo.Name; the comparison ignores case.
                var expectedRoot = Path.GetPathRoot(Path.GetFullPath(_directory));

                // Returns null when no drive name matches the root, for example for a UNC share
                // root, so callers of Value must handle a null drive.
                return DriveInfo.GetDrives().FirstOrDefault(i => string.Equals(i.Name, expectedRoot, System.StringComparison.OrdinalIgnoreCase));
            }
            catch (UnauthorizedAccessException e)
            {
                _log?.LogException(e);
                return null;
            }
        }

        internal string DriveFormat
        {
            get
            {
                try
                {
                    // A null drive gives an empty string, and so does a denied read of the format,
                    // which is also logged.
                    return _drive.Value?.DriveFormat ?? string.Empty;
                }
                catch (UnauthorizedAccessException e)
                {
                    _log?.LogException(e);
                    return string.Empty;
                }
            }
        }

        internal DriveType DriveType
        {
            get
            {
                try
                {
                    // A null drive and a denied read both give DriveType.Unknown.
                    return _drive.Value?.DriveType ?? DriveType.Unknown;
                }
                catch (UnauthorizedAccessException e)
                {
                    _log?.LogException(e);
                    return DriveType.Unknown;
                }
            }
        }
    }
}
