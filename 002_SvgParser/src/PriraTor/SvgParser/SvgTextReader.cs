using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The XML reader of SVG files: entities (those an internal DTD subset declares too) are expanded
    /// in text and attribute values, a DTD is parsed, its external part fetched through the
    /// XmlResolver the caller sets (SvgDtdResolver: never the network), and the xlink prefix needs no declaration.
    /// </summary>
    class SvgTextReader : XmlTextReader
    {
        private static readonly Regex entityPattern = new Regex(
            @"<!ENTITY\s+([^\s%]+)\s+(?:""([^""]*)""|'([^']*)')\s*>",
            RegexOptions.CultureInvariant);

        private readonly Dictionary<string, string> entities;

        /// <summary>
        /// Opens a stream of SVG.
        /// </summary>
        /// <param name="stream">The SVG document.</param>
        /// <param name="entities">Null, or a dictionary that receives the general entities the document's
        /// internal DTD subset declares (name to replacement text) once the reader has passed the DOCTYPE.</param>
        public SvgTextReader(Stream stream, Dictionary<string, string> entities) : base(stream, XmlNodeType.Document, svgContext())
        {
            this.entities = entities;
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

        /// <summary>
        /// The entities the internal DTD subset declared (empty when the caller gave no dictionary).
        /// </summary>
        public Dictionary<string, string> Entities
        {
            get { return entities ?? new Dictionary<string, string>(); }
        }

        public override bool Read()
        {
            bool read = base.Read();
            if (read && entities != null && NodeType == XmlNodeType.DocumentType && !String.IsNullOrEmpty(Value))
            {
                foreach (Match match in entityPattern.Matches(Value))
                {
                    entities[match.Groups[1].Value] = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
                }
            }
            return read;
        }
    }
}
