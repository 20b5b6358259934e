using System;
using System.IO;
using System.Xml.Serialization;
using Forest.Common.DB;

namespace Forest.Common.XML
{
    /// <summary>
    /// The connection settings file: one &lt;startup&gt; section with the database settings
    /// (Konfiguracja_startowa.xml, the till's and the sync service's connection files).
    /// </summary>
    [Serializable]
    [XmlRoot("forest")]
    public class ForestXML
    {
        public DBUstawienia startup;

        public ForestXML()
        {
        }

        public ForestXML(DBUstawienia ustawienia)
        {
            startup = ustawienia;
        }

        /// <summary>
        /// Reads the file; a missing or malformed file throws.
        /// </summary>
        public static ForestXML ReadFromXML(string plik)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ForestXML));
            using (StreamReader reader = new StreamReader(plik))
            {
                return (ForestXML)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes the settings to the file, replacing it.
        /// </summary>
        public static void SaveToXML(ForestXML ustawienia, string plik)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ForestXML));
            using (StreamWriter writer = new StreamWriter(plik, false))
            {
                serializer.Serialize(writer, ustawienia);
            }
        }
    }
}
