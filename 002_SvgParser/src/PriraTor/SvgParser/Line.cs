/*
 * Turns an SVG line element into a single vector. The constructor records the reader and node and
 * reads x1, y1, x2, y2, transform and id, registering the id in PointerDict. Parse converts the
 * four coordinates, appends one vector with both y values negated and then applies any transform.
 * Copy re-creates the line over the same reader and node and overwrites its data with copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Line : SvgShape
    {
        private XmlReader reader;

        public Line(XmlReader reader, SvgNode node)
        {
            this.node = node;
            this.reader = reader;
            Vectors = new VectorList();
            getAttributes();
        }

        public override void Parse()
        {
            try
            {
                // Starting from a new list keeps repeated Parse calls from stacking duplicate
                // vectors.
                Vectors = new VectorList();

                float x1;
                float y1;
                float x2;
                float y2;

                string X1;
                // TryGetValue leaves the string null when the attribute is absent, and that null
                // is passed on to getUnits.
                attributes.TryGetValue("x1", out X1);
                string Y1;
                attributes.TryGetValue("y1", out Y1);
                string X2;
                attributes.TryGetValue("x2", out X2);
                string Y2;
                attributes.TryGetValue("y2", out Y2);

                SvgShape.getUnits(X1, out x1, 0);
                SvgShape.getUnits(Y1, out y1, 0);
                SvgShape.getUnits(X2, out x2, 0);
                SvgShape.getUnits(Y2, out y2, 0);

                // SVG y grows downward, so both y values are negated: x1=0, y1=5, x2=10, y2=5
                // gives a vector from (0,-5) to (10,-5).
                Vectors.Append(new Vector(x1, -y1, x2, -y2));

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Line.Parse(): {0}", e.Message));
            }
        }

        public override void getAttributes()
        {
            try
            {
                // Attributes are only read when the reader sits on a line element. A repeated id
                // makes PointerDict.add throw, and that error is rethrown as an SvgException.
                if (reader.Name == "line")
                {
                    attributes = new Dictionary<string, string>();

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "x1":
                            case "x2":
                            case "y1":
                            case "y2":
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
                throw new SvgException(String.Format("Line.getAttributes: {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Line(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Rect.Parse(): {0}", e.Message));
            }
        }
    }
}
