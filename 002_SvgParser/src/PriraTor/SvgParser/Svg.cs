/*
 * Root svg element of the parser's tree: it takes its attributes from the reader's current
 * element, registers its id, and on Parse applies its own transform to the vectors its children
 * have already put into Vectors. Copy builds a new element from the same reader and node, then
 * replaces the vectors and attributes with copies.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The svg element: a container like g; its id goes into PointerDict and its transform applies to its content.
    /// </summary>
    class Svg : SvgShape
    {
        private XmlReader reader;

        public Svg(XmlReader reader, SvgNode node)
        {
            this.node = node;
            this.reader = reader;
            Vectors = new VectorList();
            // Reads attributes at construction, so the reader must still be positioned on this
            // element.
            getAttributes();
        }

        public override void getAttributes()
        {
            try
            {
                // On any other element the attributes stay null, which Parse allows for.
                if (reader.Name == "svg")
                {
                    attributes = new Dictionary<string, string>();
                    // Only transform and id are kept; all other attributes are passed over.
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "transform": attributes.Add(reader.LocalName, reader.Value); break;
                            case "id":
                                {
                                    // The id maps to this element's node so that other elements
                                    // can look it up.
                                    PointerDict.add(reader.Value, node);
                                    attributes.Add(reader.LocalName, reader.Value);
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Svg.getAttributes(): {0}", e.Message));
            }
        }

        /// <summary>
        /// The children's vectors are already in Vectors (Parser.getVectors appends them before calling Parse).
        /// </summary>
        public override void Parse()
        {
            try
            {
                if (attributes != null && attributes.ContainsKey("transform"))
                {
                    // Applied after the children's own transforms, so the outermost transform
                    // comes last.
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Svg.Parse(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                // The new element reads the reader again wherever it now stands; the initializer
                // then replaces its vectors and attributes with copies, so the copy does not share
                // them with the original.
                return new Svg(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Svg.Copy(): {0}", e.Message));
            }
        }
    }
}
