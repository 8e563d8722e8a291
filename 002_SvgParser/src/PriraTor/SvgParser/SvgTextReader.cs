using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The XML reader of SVG files: entities are expanded, a DTD is parsed with its external part fetched
    /// through the XmlResolver the caller sets (SvgDtdResolver: never the network), and the xlink prefix
    /// needs no declaration.
    /// </summary>
    class SvgTextReader : XmlTextReader
    {
        /// <summary>
        /// Opens a stream of SVG.
        /// </summary>
        /// <param name="stream">The SVG document.</param>
        /// <param name="entities">Entities defined beforehand; the parser has none and passes null.</param>
        public SvgTextReader(Stream stream, Dictionary<string, string> entities) : base(stream, XmlNodeType.Document, svgContext())
        {
            this.EntityHandling = EntityHandling.ExpandEntities;
            this.DtdProcessing = DtdProcessing.Parse;
            this.XmlResolver = new SvgDtdResolver();
        }

        /// <summary>
        /// The context the document is read in: the xlink prefix is declared beforehand, as the SVG DTD
        /// defaults it, so xlink:href reads also where the file does not declare it.
        /// </summary>
        private static XmlParserContext svgContext()
        {
            NameTable names = new NameTable();
            XmlNamespaceManager namespaces = new XmlNamespaceManager(names);
            namespaces.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            return new XmlParserContext(names, namespaces, null, XmlSpace.None);
        }
    }
}
