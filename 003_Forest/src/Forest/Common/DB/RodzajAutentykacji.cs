using System.Windows.Forms;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Forest.Common.DB
{
    /// <summary>
    /// Okreœla wartoœæ logowania u¿ytkowników
    /// </summary>
    public enum RodzajAutentykacji
    {
        /// <summary>
        /// Logowanie wykorzystuj¹ce konta Windows.
        /// </summary>
        windows = 0,
        /// <summary>
        /// Wykorzystuje registered logins.
        /// </summary>
        mixed = 1,
        Windows = windows,
        SQLServer = mixed
    }
}
