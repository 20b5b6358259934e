/*
 * Checks an XML file against a single XSD schema by reading the whole document through a
 * validating reader. It returns false at the first schema violation.
 */
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System;

namespace Common.XML
{
    public static class XsdWalidator
    {
        public static bool WalidujXml(String sciezkaXml, String sciezkaXsd)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            using (Stream readerStream = new FileStream(sciezkaXsd, FileMode.Open, FileAccess.Read))
            {
                settings.Schemas.Add(XmlSchema.Read(readerStream, null));
            }
            settings.ValidationType = ValidationType.Schema;

            using (XmlReader reader = XmlReader.Create(sciezkaXml, settings))
            {
                try
                {
                    while (reader.Read()) ;
                    return true;
                }
                catch (XmlSchemaValidationException)
                {
                    // Only schema validation errors turn into false. Malformed XML or a missing
                    // file still throws to the caller.
                    return false;
                }
            }
        }
    }
}
