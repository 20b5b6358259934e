/*
 * Reads a comma-separated text file named by the first argument, groups its lines by their first
 * field into documents, and writes every document as XML to the path named by the second argument.
 * Each line becomes one DaneTowaru with its barcode, symbol and quantity set, while Nazwa and Cena
 * keep their defaults. Lines that share a first field end up in the same Dokument, in file order.
 * Any exception prints its message to standard error and sets exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace Inwentaryzacja.Parser
{
    /// <summary>
    /// XmlSerializer writes the public read-write properties Nazwa and Pozycje, so each document
    /// comes out as its name plus an array of its items.
    /// </summary>
    [Serializable()]
    public class Dokument
    {
        private DaneTowaru[] m_pozycje;
        private string m_nazwa;
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public DaneTowaru[] Pozycje
        {
            get { return m_pozycje; }
            set { m_pozycje = value; }
        }
    }

    [Serializable()]
    public class DaneTowaru
    {
        private string m_kodKreskowy;
        private string m_symbol;
        private string m_nazwa;
        private decimal m_ilosc;
        private decimal m_cena;
        public decimal Cena
        {
            get { return m_cena; }
            set { m_cena = value; }
        }
        public decimal Ilosc
        {
            get { return m_ilosc; }
            set { m_ilosc = value; }
        }
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }
        public string Symbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }
        public string KodKreskowy
        {
            get { return m_kodKreskowy; }
            set { m_kodKreskowy = value; }
        }
    }

    internal class Program
    {
        static void Main(string[] args)
        {
            // With fewer than two arguments the program ends quietly, with no message and exit
            // code 0.
            if(args.Length<2)
            {
                return;
            }
            try
            {
                StreamReader sr = new StreamReader(args[0]);
                List<string> content = new List<string>();
                while(!sr.EndOfStream)
                {
                    content.Add(sr.ReadLine());
                }
                sr.Close();

                // Keys are the raw first field, compared ordinally and case-sensitively, so "A"
                // and " A" become two separate documents.
                Dictionary<string, List<DaneTowaru>> dokumenty = new Dictionary<string, List<DaneTowaru>>();
                
                foreach(string linia in content)
                {
                    // Splitting on every comma allows no quoting, and a line needs at least four
                    // fields: a short or empty line throws, and the run ends with exit code 1
                    // without writing any output.
                    string[] csv = linia.Split(',');
                    string dokument = csv[0];
                    if(!dokumenty.ContainsKey(dokument))
                    {
                        dokumenty.Add(dokument, new List<DaneTowaru>());
                    }
                    // Dots are turned into commas first and the quantity is read in the Polish
                    // culture, whose decimal separator is the comma, so "2.5" and "2,5" read as 2.5.
                    DaneTowaru towar = new DaneTowaru();
                    // Field layout is document, barcode, quantity, symbol, and any fields after
                    // the fourth are ignored.
                    towar.KodKreskowy = csv[1];
                    towar.Symbol = csv[3];
                    //czasem excel zamienia '.' na ','
                    towar.Ilosc = Decimal.Parse(csv[2].Trim().Replace('.',','), new CultureInfo("pl-PL"));
                    dokumenty[dokument].Add(towar);
                }

                List<Dokument> listaDokumentow = new List<Dokument>();
                foreach(string numer in dokumenty.Keys)
                {
                    Dokument tmp = new Dokument();
                    tmp.Nazwa = numer;
                    // The list is copied into an array because Pozycje is typed as an array.
                    tmp.Pozycje = dokumenty[numer].ToArray();
                    listaDokumentow.Add(tmp);
                }

                if(File.Exists(args[1]))
                {
                    File.Delete(args[1]);
                }
                StreamWriter wyjscie = new StreamWriter(args[1]);
                // Renames the root element to Lista, replacing the serializer's default name for a
                // Dokument array.
                XmlRootAttribute lista = new XmlRootAttribute("Lista");
                XmlSerializer xml = new XmlSerializer(typeof(Dokument[]), lista);
                xml.Serialize(wyjscie, listaDokumentow.ToArray());
                wyjscie.Flush();
                wyjscie.Close();
            }
            catch (Exception exc)
            {
                // Only the message is printed, without the exception type or stack trace.
                Console.Error.WriteLine(exc.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
