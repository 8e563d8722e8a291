using System;
using System.Collections.Generic;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The use element: a copy of the vectors of the element its href (or xlink:href) names by id,
    /// moved by x and y and then transformed by its own transform, as SVG does
    /// (transform="T" x="a" y="b" is T translate(a, b) applied to the referenced element, its own transform included).
    /// </summary>
    class Use : SvgShape
    {
        private XmlReader reader;

        public Use(XmlReader reader, SvgNode node)
        {
            this.node = node;
            this.reader = reader;
            Vectors = new VectorList();
            getAttributes();
        }

        public override void getAttributes()
        {
            try
            {
                if (reader.Name == "use")
                {
                    attributes = new Dictionary<string, string>();
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "href":        // href and xlink:href; the first one read wins
                                {
                                    if (!attributes.ContainsKey("href")) { attributes.Add(reader.LocalName, reader.Value); }
                                    break;
                                }
                            case "x":
                            case "y":
                            case "transform": attributes.Add(reader.LocalName, reader.Value); break;
                            case "id":
                                {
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
                throw new SvgException(String.Format("Use.getAttributes(): {0}", e.Message));
            }
        }

        public override void Parse()
        {
            try
            {
                Vectors = new VectorList();
                if (attributes == null) { attributes = new Dictionary<string, string>(); }

                string href;
                attributes.TryGetValue("href", out href);
                if (!String.IsNullOrWhiteSpace(href))
                {
                    string id = href.Trim();
                    if (id.StartsWith("#")) { id = id.Substring(1); }

                    SvgNode referenced = PointerDict.get(id);
                    if (referenced != null && referenced.shape != null)
                    {
                        Vectors = render(referenced);
                    }
                }

                string x;
                attributes.TryGetValue("x", out x);
                string y;
                attributes.TryGetValue("y", out y);
                float _x;
                SvgShape.getUnits(x, out _x, 0);
                float _y;
                SvgShape.getUnits(y, out _y, 0);
                Vectors.Shift(_x, -_y);

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Use.Parse(): {0}", e.Message));
            }
        }

        /// <summary>
        /// The vectors of a node, computed afresh on copies so the tree itself is not changed
        /// (the referenced element may come later in the file than the use, or be parsed already).
        /// </summary>
        private static VectorList render(SvgNode referenced)
        {
            SvgShape copy = referenced.shape.Copy();
            if (referenced.Children != null)
            {
                copy.Vectors = new VectorList();
                foreach (SvgNode child in referenced.Children)
                {
                    if (child.shape != null) { copy.Vectors.Append(render(child)); }
                }
            }
            copy.Parse();
            return copy.Vectors;
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Use(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Use.Copy(): {0}", e.Message));
            }
        }
    }
}
