/*
 * Turns a data source's bytes into a DataSet. The bytes are decoded to text, passed through the
 * parsing engine, and the resulting XML is read with an inferred schema.
 */
using System.Text;
using Forest.Obiekty;
using Forest.ParserRaportow;
using System.Data;
using System.IO;
using System.Xml;

namespace Forest.Wydruki
{
  public class FabrykaDanychWydruku : IFabrykaDanychWydruku
  {
    public DataSet ZwrocDaneWydruku(IZrodloDanych zrodloDanych, ISilnikParsujacy silnikParsujacy)
    {
      byte[] dane = zrodloDanych.Dane;

      // Encoding.Default depends on the machine, so the same bytes can decode differently on
      // differently configured systems.
      string xmlZrodlowy = System.Text.Encoding.Default.GetString(dane);

      string xmlKoncowy = silnikParsujacy.F_ParsujDokument(xmlZrodlowy);

      using (StringReader stringReader = new StringReader(xmlKoncowy))
      {
        XmlTextReader xmlTextReader = new XmlTextReader(stringReader);
        xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
        // With no resolver, external resources are not fetched while reading. Whitespace-only
        // nodes are dropped.
        xmlTextReader.XmlResolver = null;
        DataSet ds = new DataSet();
        ds.ReadXml(xmlTextReader, XmlReadMode.InferSchema);

        return ds;
      }
    }
  }
}
