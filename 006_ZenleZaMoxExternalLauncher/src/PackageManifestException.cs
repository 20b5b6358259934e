/*
 * Defines an exception whose constructors take either a caller's message or a default message from
 * resources, and can wrap a cause.
 */
namespace ZenleZa.Mox.ExternalLauncher
{
    using System;

    [Serializable]
    internal sealed class PackageManifestException : Exception
    {
        internal PackageManifestException() : base(ExternalWorkflowResources.PackageManifestExceptionMessage)
        {
        }

        internal PackageManifestException(string message) : base(message)
        {
        }

        /// <summary>
        /// Uses the default resource message but keeps the triggering exception as the inner cause.
        /// </summary>
        internal PackageManifestException(Exception innerException) : base(ExternalWorkflowResources.PackageManifestExceptionMessage, innerException)
        {
        }

        internal PackageManifestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
