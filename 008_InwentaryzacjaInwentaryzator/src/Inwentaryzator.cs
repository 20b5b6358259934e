/*
 * Exchanges product data with a mobile device through external programs and files on disk. Export
 * wraps the given items in one Dokument, serializes it to XML under a "Lista" root, runs it
 * through an XSLT stylesheet into a text file, starts the sending program, waits for it and
 * deletes the file. Import starts the receiving program and waits, then runs a parser executable
 * that turns the received text file into XML, deserializes that XML into Dokument objects and
 * deletes both files. The file names are fixed, so two overlapping calls would use the same files.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Diagnostics;

namespace Inwentaryzacja.Inwentaryzator
{
    public class Inwentaryzator
    {
        /// <summary>
        /// Export and import use the same Inwentaryzator folder, and only the file names tell them
        /// apart. The paths are built by plain concatenation, so the common directory value has to
        /// end with a separator.
        /// </summary>
        private static readonly string eksportPath = Forest.Common.Global.CommonApplicationDataDirectory + @"Inwentaryzator\";
        private static readonly string eksportFile = "DoUrzadzenia.txt";

        private static readonly string importPath = Forest.Common.Global.CommonApplicationDataDirectory + @"Inwentaryzator\";
        private static readonly string importFile = "ZUrzadzenia.txt";

        /// <summary>
        /// The parser executable, the stylesheet and the intermediate XML file all sit in that
        /// folder under fixed names.
        /// </summary>
        private static readonly string parserPath = Forest.Common.Global.CommonApplicationDataDirectory + @"Inwentaryzator\Inwentaryzacja.Parser.exe";
        private static readonly string transformataPath = Forest.Common.Global.CommonApplicationDataDirectory + @"Inwentaryzator\inwentaryzator.xslt";
        private static readonly string xmlPath = Forest.Common.Global.CommonApplicationDataDirectory + @"Inwentaryzator\ZUrzadzenia.xml";

        /// <summary>
        /// Serializuje i eksportuje towary za pomocą wskazanego programu.
        /// </summary>
        /// <param name="towary">Tablica towarów do eksportu</param>
        /// <param name="aplikacjaWysylajaca">Ścieżka do programu eksportującego dane do urządzenia</param>
        /// <param name="parametry">Lista parametrów programu eksportującego dane do urządzenia. Zawiera tokeny %plik% oraz %nazwapliku%.</param>
        public static void EksportujDane(DaneTowaru[] towary, string aplikacjaWysylajaca, string parametry)
        {
            if (String.IsNullOrEmpty(aplikacjaWysylajaca))
                throw new Exception("Niepoprawna nazwa aplikacji eksportującej dane.");

            // At least one token is required, because without one the external program would never
            // learn where the file is.
            if (String.IsNullOrEmpty(parametry) || (!parametry.Contains("%plik%") && !parametry.Contains("%nazwapliku%")))
                throw new Exception(@"Niepoprawnie ustawiona lista parametrów aplikacji eksportującej dane. Lista ta powinna zawierać element ""%plik%"" lub ""%nazwapliku%"".");
                
            try
            {
                string sciezkaPliku = null;
                string parametryAplikacji = null;

                // %plik% takes precedence, so if both tokens are present only %plik% is replaced
                // and %nazwapliku% is passed through literally.
                if (parametry.Contains("%plik%"))
                {
                    // w parametrach została podana pełna ścieżka do pliku eksportu - użytkownik zdecydował, gdzie ma być ten plik
                    sciezkaPliku = String.Format("{0}{1}", eksportPath, eksportFile);
                    parametryAplikacji = parametry.Replace("%plik%", sciezkaPliku);
                }
                else
                {
                    // If aplikacjaWysylajaca is "C:\Tools\send.exe", the file becomes
                    // "C:\Tools\DoUrzadzenia.txt" and the token is replaced by the bare file name.
                    // A path with no backslash gives LastIndexOf -1, so Substring(0, 0) is empty
                    // and the file lands in the current working directory.
                    sciezkaPliku = String.Format("{0}{1}", aplikacjaWysylajaca.Substring(0, aplikacjaWysylajaca.LastIndexOf("\\") + 1), eksportFile);
                    parametryAplikacji = parametry.Replace("%nazwapliku%", eksportFile);
                }

                // The file has to be fully written before the external program starts, so
                // serialization and the XSLT pass run first.
                PrzygotujPlikDoEksportu(SerializujDane(towary), sciezkaPliku);

                // This blocks the caller until the program exits. The exit code is not read, so
                // the file is deleted whatever the program reports.
                Process.Start(aplikacjaWysylajaca, parametryAplikacji).WaitForExit();

                // If any earlier step throws, this line is skipped and the export file stays on
                // disk.
                File.Delete(sciezkaPliku);
            }
            catch (Exception ex)
            {
                // Errors from inside the try are wrapped again under a generic message, and helper
                // errors may already be wrapped once. The two validation errors above are thrown
                // unwrapped.
                throw new Exception("Wystąpił problem przy eksporcie danych", ex);
            }
        }

        /// <summary>
        /// Wykonuje import danych z urządzenia mobilnego.
        /// </summary>
        /// <param name="aplikacjaImportujaca">Ścieżka do programu uruchamiającego import danych z urządzenia</param>
        /// <param name="parametry">Lista parametrów programu importującego dane z urządzenia. Zawiera tokeny %plik% oraz %nazwapliku%.</param>
        /// <returns>Tablica zaimportowanych dokumentów.</returns>
        public static Dokument[] ImportujDane(string aplikacjaImportujaca, string parametry)
        {
            if (String.IsNullOrEmpty(aplikacjaImportujaca))
                throw new Exception("Niepoprawna nazwa aplikacji importującej dane.");

            if (String.IsNullOrEmpty(parametry) || (!parametry.Contains("%plik%") && !parametry.Contains("%nazwapliku%")))
                throw new Exception(@"Niepoprawnie ustawiona lista parametrów aplikacji importującej dane. Lista ta powinna zawierać element ""%plik%"" lub ""%nazwapliku%"".");

            try
            {
                string sciezkaPliku = null;
                string parametryAplikacji = null;

                if (parametry.Contains("%plik%"))
                {
                    // w parametrach została podana pełna ścieżka do pliku importu - użytkownik zdecydował, gdzie plik ma być zapisany
                    sciezkaPliku = String.Format("{0}{1}", importPath, importFile);
                    parametryAplikacji = parametry.Replace("%plik%", sciezkaPliku);
                }
                else
                {
                    // This resolves the file the same way as export: it sits beside the importing
                    // program and is passed to it by bare name.
                    sciezkaPliku = String.Format("{0}{1}", aplikacjaImportujaca.Substring(0, aplikacjaImportujaca.LastIndexOf("\\") + 1), importFile);
                    parametryAplikacji = parametry.Replace("%nazwapliku%", importFile);
                }

                // wykonaj import danych oczekując na odpowiedź - zaimportowany plik
                Process.Start(aplikacjaImportujaca, parametryAplikacji).WaitForExit();

                // The program's exit tells nothing about success, so the presence of the received
                // file is the only sign that data arrived.
                if (File.Exists(sciezkaPliku))
                {
                    // Removing an old XML file ensures that the existence check after the parser
                    // sees only output from this run.
                    if (File.Exists(xmlPath))
                        File.Delete(xmlPath);

                    // The parser gets the input and output paths as two quoted arguments, so paths
                    // with spaces still arrive as single arguments.
                    Process.Start(parserPath, String.Format(@"""{0}"" ""{1}""", sciezkaPliku, xmlPath)).WaitForExit();

                    if (File.Exists(xmlPath))
                    {
                        try
                        {
                            // The finally block runs after deserialization, whether it succeeded
                            // or not, and removes both files. Errors during deletion are swallowed
                            // so they cannot replace the result or the original exception.
                            return DeserializujDane();
                        }
                        catch (Exception ex)
                        {
                            // A deserialization failure is nested twice: here, and again by the
                            // outer catch.
                            throw new Exception("nie udało się zdeserializować danych z XML: " + ex.Message, ex);
                        }
                        finally
                        {
                            try
                            {
                                File.Delete(sciezkaPliku);
                                File.Delete(xmlPath);
                            }
                            catch { }
                        }
                    }
                    else
                        throw new Exception("program parsujący dane z urządzenia nie wygenerował pliku xml.");
                }
                else
                    throw new Exception("program importujący dane nie zaimportował żadnych danych z urządzenia.");

            }
            catch (Exception ex)
            {
                throw new Exception("Wystąpił problem przy imporcie danych", ex);
            }
        }

        /// <summary>
        /// Reads the fixed XML path and expects a "Lista" root with Dokument child elements. This
        /// is the same root name SerializujDane uses, so exported and imported data share one
        /// shape.
        /// </summary>
        private static Dokument[] DeserializujDane()
        {
            using (StreamReader sr = new StreamReader(xmlPath))
            {
                XmlRootAttribute xRoot = new XmlRootAttribute("Lista");
                XmlSerializer xSerializer = new XmlSerializer(typeof(Dokument[]), xRoot);

                using (XmlReader xr = XmlReader.Create(sr))
                {
                    return (Dokument[])xSerializer.Deserialize(xr);
                }
            }
        }

        /// <summary>
        /// Serializes into a string and returns a reader over a separate StringReader built from
        /// writer.ToString(). Closing the writer in finally therefore does not affect the returned
        /// reader.
        /// </summary>
        private static XmlReader SerializujDane(DaneTowaru[] towary)
        {
            StringWriter writer = null;
            try
            {
                writer = new StringWriter();

                XmlRootAttribute xRoot = new XmlRootAttribute("Lista");

                var dokument = new Dokument();
                dokument.Pozycje = towary;
                // Exported data always carries this fixed name.
                dokument.Nazwa = "Eksport towarów";

                Dokument[] lista = new Dokument[] { dokument }; // bo XML nie przyjmie samej pozycji

                XmlSerializer xSerializerDokumenty = new XmlSerializer(typeof(Dokument[]), xRoot);
                xSerializerDokumenty.Serialize(writer, lista);

                writer.Flush();

                // zaimportuj jako XML
                return XmlReader.Create(new StringReader(writer.ToString()));
            }
            catch (Exception ex)
            {
                // Only the message is kept here, and the original exception is not attached as an
                // inner exception.
                throw new Exception("Błąd przy serializacji danych: " + ex.Message);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Transforms the serialized XML with the stylesheet and writes the result to the export
        /// file. ConformanceLevel.Fragment lets the stylesheet emit plain text or several top-level
        /// nodes instead of one rooted document.
        /// </summary>
        private static void PrzygotujPlikDoEksportu(XmlReader xml, string plikDoEksportu)
        {
            if (File.Exists(plikDoEksportu))
                File.Delete(plikDoEksportu);

            using (StreamWriter sw = new StreamWriter(plikDoEksportu))
            {
                XmlWriterSettings ss = new XmlWriterSettings() { ConformanceLevel = ConformanceLevel.Fragment };
                using (XmlWriter writer = XmlWriter.Create(sw, ss))
                {

                    XslCompiledTransform xsl = new XslCompiledTransform();
                    // The stylesheet is read again on every export. A missing file throws here,
                    // outside the inner try, so it gets no "could not load" message and is only
                    // wrapped by the caller.
                    using (StreamReader reader = new StreamReader(transformataPath))
                    {
                        try
                        {
                            xsl.Load(XmlReader.Create(reader));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(String.Format("Nie udało się załadować pliku {0}. \n\n{1}", transformataPath, ex.Message), ex);
                        }
                    }

                    try
                    {
                        // This consumes the reader from SerializujDane, and the flush makes sure
                        // buffered output reaches the file before the writers are disposed.
                        xsl.Transform(xml, writer);
                        writer.Flush();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format("Nie udało się przetransformować danych. \n\n{0}", ex.Message), ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// XmlSerializer maps the two public read-write properties to child elements named after them
    /// and ignores the Serializable attribute. A null Pozycje or Nazwa is left out of the output.
    /// </summary>
    [Serializable]
    public class Dokument
    {
        private DaneTowaru[] m_pozycje;
        /// <summary>
        /// Tablica towarów ujęta w dokumencie.
        /// </summary>
        public DaneTowaru[] Pozycje
        {
            get { return m_pozycje; }
            set { m_pozycje = value; }
        }

        private string m_nazwa;
        /// <summary>
        /// Przeznaczenie / opis dokumentu
        /// </summary>
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }
    }


    /// <summary>
    /// Each property becomes a child element of the item. XmlSerializer writes the decimal values
    /// in invariant format regardless of the current culture.
    /// </summary>
    [Serializable]
    public class DaneTowaru
    {
        private string m_kodKreskowy;
        /// <summary>
        /// Kod kreskowy
        /// </summary>
        public string KodKreskowy
        {
            get { return m_kodKreskowy; }
            set { m_kodKreskowy = value; }
        }

        private string m_symbol;
        /// <summary>
        /// Znak towarowy / definicja towarowa
        /// </summary>
        public string Symbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }

        private string m_nazwa;
        /// <summary>
        /// Nazwa towaru
        /// </summary>
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        private decimal m_ilosc;
        /// <summary>
        /// Zinwentaryzowana ilość towaru
        /// </summary>
        public decimal Ilosc
        {
            get { return m_ilosc; }
            set { m_ilosc = value; }
        }

        private decimal m_cena;
        /// <summary>
        /// Cena towaru
        /// </summary>
        public decimal Cena
        {
            get { return m_cena; }
            set { m_cena = value; }
        }
    }
}
