using System;
using System.Xml;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Umożliwia reprezentację dokumentu tekstowego.
    /// </summary>
    public class DokumentTekstowy : KomponentTekstowy
    {
        /// <summary>
        /// Inicjuje obiekt dokumentu tekstowego o stałej wielkości.
        /// </summary>
        /// <param name="szerokosc">Stała szerokość dokumentu.</param>
        /// <param name="wysokosc">Stała wysokość dokumentu.</param>
        public DokumentTekstowy(int szerokosc, int wysokosc) : base((IKomponentTekstowy)null)
        {
            // Document size is fixed: minimum and maximum are equal, and maxHeight is the page
            // height used for splitting.
            this.minWidth = this.maxWidth = szerokosc;
            this.minHeight = this.maxHeight = wysokosc;
        }

        private IKontenerKomponentowTekstowych documentHeader;
        /// <summary>
        /// Pobiera lub ustawia kontener komponentów tekstowych tworzących nagłówek dokumentu.
        /// </summary>
        public IKontenerKomponentowTekstowych NaglowekDokumentu
        {
            get 
            {
                return documentHeader; 
            }
            set 
            {
                documentHeader = value;
            }
        }

        private IKontenerKomponentowTekstowych pageHeader;
        /// <summary>
        /// Pobiera lub ustawia kontener komponentów tekstowych tworzących nagłówek strony.
        /// </summary>
        public IKontenerKomponentowTekstowych NaglowekStrony
        {
            get 
            {
                return pageHeader; 
            }
            set
            {
                pageHeader = value;
            }
        }

        private IKontenerKomponentowTekstowych content;
        /// <summary>
        /// Pobiera lub ustawia kontener komponentów tekstowych tworzących treść dokumentu.
        /// </summary>
        public IKontenerKomponentowTekstowych Tresc
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        private IKontenerKomponentowTekstowych pageFooter;
        /// <summary>
        /// Pobiera lub ustawia kontener komponentów tekstowych tworzących stopkę strony.
        /// </summary>
        public IKontenerKomponentowTekstowych StopkaStrony
        {
            get
            {
                return pageFooter;
            }
            set
            {
                pageFooter = value;
            }
        }

        private IKontenerKomponentowTekstowych documentFooter;
        /// <summary>
        /// Pobiera lub ustawia kontener komponentów tekstowych tworzących stopkę dokumentu.
        /// </summary>
        public IKontenerKomponentowTekstowych StopkaDokumentu
        {
            get
            {
                return documentFooter;
            }
            set
            {
                documentFooter = value;
            }
        }

        /// <summary>
        /// Kopiuje zawartość obiektu dokumentu tekstowego do grafiki tekstowej.
        /// </summary>
        /// <param name="gr">Grafika tekstowa.</param>
        public override void F_Rysuj(IGrafikaTekstowa gr)
        {
            // The target must be GrafikaTekstowa2; any other type gives null and the first use
            // throws.
            GrafikaTekstowa2 g = gr as GrafikaTekstowa2;

            if (!string.IsNullOrEmpty(sekwencjaPrzed))
            {
                g.F_RysujNa(0, 0, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPrzed));
            }

            // Each section is rendered once to its own canvas; absent sections give an empty
            // canvas of zero height.
            var documentHeaderGraphics = GetSectionGraphics(documentHeader);
            var pageHeaderGraphics = GetSectionGraphics(this.pageHeader);
            var contentGraphics = GetSectionGraphics(this.content);
            var pageFooterGraphics = GetSectionGraphics(this.pageFooter);
            var documentFooterGraphics = GetSectionGraphics(this.documentFooter);

            int vPos = 0;
            var pageRuler = new GrafikaTekstowa2();

            int contentOffset = 0;
            int accumulatedHeight = 0;
            // The document header is printed only on the first page.
            accumulatedHeight += PrintSection(documentHeaderGraphics, accumulatedHeight, pageRuler);

            bool isFinished = false;

            while (!isFinished)
            {
                accumulatedHeight += PrintSection(pageHeaderGraphics, accumulatedHeight, pageRuler);

                // Checks whether the rest of the content fits between the page header and the page
                // footer. E.g. page 60, headers 8, footer 4, remaining 40: 40 < 48, so it is the
                // last content page.
                if (contentOffset >= contentGraphics.Wysokosc || contentGraphics.Wysokosc - contentOffset < maxHeight - accumulatedHeight - pageFooterGraphics.Wysokosc)
                {
                    var thePartOfContent = contentGraphics.F_Fragment(contentOffset, contentGraphics.Wysokosc - contentOffset);
                    int heightOfPrintedPart = PrintSection(thePartOfContent, accumulatedHeight, pageRuler); 

                    accumulatedHeight += heightOfPrintedPart;
                    contentOffset += heightOfPrintedPart;

                    // Document footer goes on this page only if it fits together with the page
                    // footer, or if this page holds only the page header, so a new page would give
                    // no more room; otherwise the page footer is put at the page bottom and the loop
                    // starts a new page, where the remaining content is empty.
                    if ((heightOfPrintedPart == 0 && accumulatedHeight == pageHeaderGraphics.Wysokosc) || maxHeight - accumulatedHeight > pageFooterGraphics.Wysokosc + documentFooterGraphics.Wysokosc)
                    {
                        accumulatedHeight += PrintSection(pageFooterGraphics,  accumulatedHeight, pageRuler);
                        PrintSection(documentFooterGraphics, accumulatedHeight, pageRuler);
                        isFinished = true;
                    }
                    else
                    {
                        // Footer is pinned to the bottom of the page rather than right under the
                        // content.
                        PrintSection(pageFooterGraphics, maxHeight - pageFooterGraphics.Wysokosc, pageRuler);
                    }
                }
                else
                {
                    // Takes exactly as many content lines as fit above the footer; if headers and
                    // footer leave no room, one line is still taken so contentOffset advances.
                    var thePartOfContent = contentGraphics.F_Fragment(contentOffset, Math.Max(1, maxHeight - pageFooterGraphics.Wysokosc - accumulatedHeight));
                    contentOffset += thePartOfContent.Wysokosc;
                    accumulatedHeight += PrintSection(thePartOfContent, accumulatedHeight, pageRuler); 
                    PrintSection(pageFooterGraphics, accumulatedHeight, pageRuler);
                }

                // Page headers start from the top of each new page.
                accumulatedHeight = 0;

                pageRuler.F_KopiujDo(0, vPos, g);
                // Pages are stacked vertically in the target; each page takes the height actually
                // drawn, not maxHeight.
                vPos += pageRuler.Wysokosc;
                pageRuler = new GrafikaTekstowa2();
            }

            if (!string.IsNullOrEmpty(sekwencjaPo))
            {
                g.F_RysujNa(g.Szerokosc - 1, g.Wysokosc - 1, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPo));
            }
        }

        /// <summary>
        /// Draws a possibly null section into a fresh canvas so callers need no null checks.
        /// </summary>
        private static GrafikaTekstowa2 GetSectionGraphics(IKontenerKomponentowTekstowych sekcja)
        {
            var sectionGraphics = new GrafikaTekstowa2();
            if (sekcja != null)
            {
                sekcja.F_Rysuj(sectionGraphics);
            }

            return sectionGraphics;
        }

        /// <summary>
        /// Returns the section height so callers can advance their vertical position.
        /// </summary>
        private static int PrintSection(IGrafikaTekstowa sectionGraphics, int position, GrafikaTekstowa2 destination)
        {
            sectionGraphics.F_KopiujDo(0, position, destination);
            return sectionGraphics.Wysokosc;
        }

        /// <summary>
        /// Tworzy dokument tekstowy na podstawie pliku XML.
        /// </summary>
        /// <param name="wezel">Plik XML opisujący dokument tekstowy.</param>
        /// <returns></returns>
        public static DokumentTekstowy F_LadujZWezlaXML(IXPathNavigable wezel)
        {
            XPathNavigator navigator = wezel.CreateNavigator();
            if (navigator.LocalName != "document")
                throw new ArgumentException("not a document");

            // width and height are required; a missing attribute throws on null.
            int szerokosc = int.Parse(navigator.SelectSingleNode("@width").Value);
            int wysokosc = int.Parse(navigator.SelectSingleNode("@height").Value);

            XPathNavigator sekwprzednavigator = navigator.SelectSingleNode("@escBefore");
            string sekwprzed = (sekwprzednavigator != null) ? sekwprzednavigator.Value : null;

            XPathNavigator sekwponavigator = navigator.SelectSingleNode("@escAfter");
            string seqwpo = (sekwponavigator != null) ? sekwponavigator.Value : null;

            DokumentTekstowy doc = new DokumentTekstowy(szerokosc, wysokosc);
            doc.sekwencjaPrzed = sekwprzed;
            doc.sekwencjaPo = seqwpo;

            // Section elements must be in the TextPrintFormatter namespace; the absolute paths
            // only match when this node is the document root element.
            var nsManager = new XmlNamespaceManager(navigator.NameTable);
            nsManager.AddNamespace("ft", "http://www.insert.com.pl/TextPrintFormatter");

            // document header
            var documentHeaderNode = navigator.SelectSingleNode("/ft:document/ft:documentHeader", nsManager);
            doc.documentHeader = LoadSectionFromXmlNode(documentHeaderNode);

            // page header
            var pageHeaderNode = navigator.SelectSingleNode("/ft:document/ft:pageHeader", nsManager);
            doc.pageHeader = LoadSectionFromXmlNode(pageHeaderNode);

            // content
            var contentNode = navigator.SelectSingleNode("/ft:document/ft:content", nsManager);
            doc.content = LoadSectionFromXmlNode(contentNode);
            
            // page footer
            var pageFooterNode = navigator.SelectSingleNode("/ft:document/ft:pageFooter", nsManager);
            doc.pageFooter = LoadSectionFromXmlNode(pageFooterNode);

            // document footer
            var documentFooterNode = navigator.SelectSingleNode("/ft:document/ft:documentFooter", nsManager);
            doc.documentFooter = LoadSectionFromXmlNode(documentFooterNode);
            
            return doc;
        }

        /// <summary>
        /// A missing section yields null; F_Rysuj later treats that as an empty section.
        /// </summary>
        private static IKontenerKomponentowTekstowych LoadSectionFromXmlNode(IXPathNavigable node)
        {
            IKontenerKomponentowTekstowych section = null;

            if (node != null)
            {
                section = DostawcaFabrykiElementowWydruku.FabrykaElementow.StworzKontenerKomponentowTekstowych(null, node);
                // Sections are positioned at their canvas origin; the page layout places them
                // vertically.
                section.X = section.Y = 0;                
            }
            
            return section;
        }
    }
}
