/*
 * XML-serializable data holder: Boolowa becomes an attribute, the other properties elements.
 */
using System;
using System.Xml.Serialization;

namespace Forest
{
    public class Cosik
    {
        public int Krap { get; set; }

        [XmlAttribute]
        public Boolean Boolowa { get; set; }

        public Boolean? Fajna { get; set; }
    }
}
