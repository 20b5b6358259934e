/*
 * Holds the service's port and delay settings and stores them as XML in the file named by
 * Global.PlikParametrowUslugiSynchronizacji. Wczytaj reads that file into a new instance, and
 * Zapisz writes the current instance back to it.
 */
using Forest.Common;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Synchronizator.Serwis
{
    [Serializable]
    public class ParametryUslugi
    {
        /// <summary>
        /// These defaults survive when the XML lacks the matching element, since the serializer
        /// only sets the properties it finds.
        /// </summary>
        private int opoznienie = 60;
        private int port = 0;

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public int Opoznienie
        {
            get
            {
                return opoznienie;
            }

            set
            {
                opoznienie = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build the object during Wczytaj.
        /// </summary>
        public ParametryUslugi()
        { }

        public ParametryUslugi(int port)
        {
            this.port = port;
        }

        public static ParametryUslugi Wczytaj()
        {
            // Any failure, such as a missing file or malformed XML, returns null rather than
            // defaults, so callers must check for null.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ParametryUslugi));

                using (StreamReader stream = new StreamReader(Global.PlikParametrowUslugiSynchronizacji))
                {
                    return (ParametryUslugi)serializer.Deserialize(stream);
                }
            }
            catch
            {
                return null;
            }
        }

        public void Zapisz()
        {
            // Errors are swallowed, so the caller gets no sign the file was not written.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ParametryUslugi));

                using (StreamWriter stream = new StreamWriter(Global.PlikParametrowUslugiSynchronizacji))
                {
                    serializer.Serialize(stream, this);
                }
            }
            catch
            { }
        }
    }
}
