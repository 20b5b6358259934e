using System.ComponentModel;
using System.Reflection;

namespace Forest.Obiekty.Narzedzia
{
    /// <summary>
    /// Names of the private fields of BrowsableAttribute, ReadOnlyAttribute and DisplayNameAttribute that the settings
    /// objects rewrite to show, hide or lock a row of the property grid. The fields are named
    /// differently in each runtime's class library, so the name is taken from the one in use.
    /// </summary>
    public static class PolaAtrybutow
    {
        private const BindingFlags Flagi = BindingFlags.NonPublic | BindingFlags.Instance;

        public static readonly string Browsable =
            typeof(BrowsableAttribute).GetField("browsable", Flagi) != null ? "browsable" : "<Browsable>k__BackingField";

        public static readonly string IsReadOnly =
            typeof(ReadOnlyAttribute).GetField("isReadOnly", Flagi) != null ? "isReadOnly" : "<IsReadOnly>k__BackingField";

        public static readonly string DisplayName =
            typeof(DisplayNameAttribute).GetField("_displayName", Flagi) != null ? "_displayName" : "<DisplayNameValue>k__BackingField";
    }
}
