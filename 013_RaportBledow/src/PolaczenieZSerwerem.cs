using System.IO;
using System.Xml.Serialization;
using NBBClient;

namespace RaportBledow
{
    /// <summary>
    /// The connection with the report server: a report goes to it as an XML document through the
    /// server's client library.
    /// </summary>
    public class PolaczenieZSerwerem
    {
        public Response F_wyslijDaneBledu(DaneBledu daneBledu)
        {
            using (var xml = new MemoryStream())
            {
                new XmlSerializer(typeof(DaneBledu)).Serialize(xml, daneBledu);
                return new Client().Send(xml.ToArray());
            }
        }
    }
}
