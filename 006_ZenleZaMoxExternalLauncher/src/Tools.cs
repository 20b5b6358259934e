using System;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ZenleZa.Mox.ExternalLauncher.Tools
{
    /// <summary>
    /// Reads the launcher's settings from HKEY_LOCAL_MACHINE\SOFTWARE\ZenleZa\Mox (or a key below it).
    /// </summary>
    internal static class RegistryHelper
    {
        private const string LauncherKey = @"SOFTWARE\ZenleZa\Mox";

        private static object Read(string name, string subKey)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(subKey == null ? LauncherKey : LauncherKey + @"\" + subKey))
                return key?.GetValue(name);
        }

        /// <summary>
        /// A DWORD counts as true when not zero, a string when it reads "true".
        /// </summary>
        internal static bool ReadBoolean(string name, string subKey, bool defaultValue)
        {
            var value = Read(name, subKey);
            if (value is int number)
                return number != 0;
            if (value is string text)
                return bool.TryParse(text, out bool result) ? result : defaultValue;
            return defaultValue;
        }

        internal static string ReadString(string name, string subKey, string defaultValue)
            => Read(name, subKey) as string ?? defaultValue;
    }

    internal static class XmlHelpers
    {
        /// <summary>
        /// A missing required attribute throws ArgumentOutOfRangeException; a missing optional one
        /// gives null.
        /// </summary>
        internal static string GetAttributeValue(XElement element, string name, bool required)
        {
            var attribute = element.Attribute(name);
            if (attribute == null && required)
                throw new ArgumentOutOfRangeException(nameof(element), name);
            return attribute?.Value;
        }

        /// <summary>
        /// A missing or unreadable optional value gives defaultValue.
        /// </summary>
        internal static bool GetAttributeValue(XElement element, string name, bool required, bool defaultValue)
        {
            var value = GetAttributeValue(element, name, required);
            return value != null && bool.TryParse(value, out bool result) ? result : defaultValue;
        }
    }
}

namespace ZenleZa.Mox.ExternalLauncher.Tools.Logging
{
    /// <summary>
    /// Where the launcher reports errors that it gets over.
    /// </summary>
    public interface ILog
    {
        void LogException(Exception exception);
    }
}
