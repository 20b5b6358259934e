using System;
using System.IO;
using System.Xml.Serialization;

namespace Forest.Common.XML
{
    /// <summary>
    /// Reads an object of a given type from an XML file whose root element has a given name.
    /// </summary>
    public class XMLReader
    {
        private readonly bool m_pomijajNieznaneElementy;

        /// <param name="pomijajNieznaneElementy">false: an element or attribute of the file that the
        /// type does not have is an error.</param>
        public XMLReader(bool pomijajNieznaneElementy)
        {
            m_pomijajNieznaneElementy = pomijajNieznaneElementy;
        }

        /// <summary>
        /// Deserializes the file; a missing or malformed file throws.
        /// </summary>
        public object F_zwrocDaneZXML(Type typ, string plik, string korzen, string przestrzenNazw)
        {
            XmlRootAttribute root = new XmlRootAttribute(korzen);
            if (przestrzenNazw != null)
                root.Namespace = przestrzenNazw;
            XmlSerializer serializer = new XmlSerializer(typ, root);
            if (!m_pomijajNieznaneElementy)
            {
                serializer.UnknownElement += (s, e) => { throw new InvalidOperationException("Nieznany element " + e.Element.Name + " w pliku " + plik); };
                serializer.UnknownAttribute += (s, e) => { throw new InvalidOperationException("Nieznany atrybut " + e.Attr.Name + " w pliku " + plik); };
            }
            using (StreamReader reader = new StreamReader(plik))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
