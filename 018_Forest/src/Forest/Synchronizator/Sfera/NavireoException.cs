using System;

namespace Forest.Synchronizator.Sfera
{
    /// <summary>
    /// An error of the Navireo trade system met while connecting to it or reading its licences,
    /// carried with a message for the user.
    /// </summary>
    [Serializable]
    public class NavireoException : Exception
    {
        public NavireoException(string message) : base(message) { }

        public NavireoException(string message, Exception innerException) : base(message, innerException) { }
    }
}
