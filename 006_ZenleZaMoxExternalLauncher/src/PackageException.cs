/*
 * An exception type marked serializable. Its constructors without a message fall back to the
 * PackageExceptionMessage resource, and every constructor is internal.
 */
using System;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Wyjątek w trakcie operacji wykonywanych na komponencie.
    /// </summary>
    [Serializable]
    public sealed class PackageException : Exception
    {
        internal PackageException()
            : base(ExternalWorkflowResources.PackageExceptionMessage)
        { }

        internal PackageException(String message)
            : base(message)
        { }

        internal PackageException(Exception innerException)
            : base(ExternalWorkflowResources.PackageExceptionMessage, innerException)
        { }

        internal PackageException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
