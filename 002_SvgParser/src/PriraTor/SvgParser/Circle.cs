/*
 * Approximates an SVG circle element as a closed run of vectors. The constructor stores the reader
 * and node and at once reads the element's attributes, registering any id in PointerDict. Parse
 * later turns the stored strings into a polygon around cx,cy, flips y and applies any transform.
 * Copy builds a new instance over the same reader and node, then swaps in copies of this one's
 * attributes and vectors.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Circle : SvgShape
    {
        private XmlReader reader;

        public Circle(XmlReader reader, SvgNode node)
        {
            this.reader = reader;
            this.node = node;
            Vectors = new VectorList();
            // This must run while the reader still sits on the circle element, because reading the
            // attributes leaves the reader on the last attribute.
            getAttributes();
        }

        public override void getAttributes()
        {
            try
            {
                // On any other element this method leaves attributes untouched. Attributes outside
                // the switch, such as styling, are dropped.
                if (reader.Name == "circle")
                {
                    attributes = new Dictionary<string, string>();

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "r":
                            case "cy":
                            case "cx":
                            case "transform": attributes.Add(reader.LocalName, reader.Value); break;

                            case "id":
                                {
                                    // A repeated id makes PointerDict.add throw, and that error is
                                    // rethrown as an SvgException.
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
                throw new SvgException(String.Format("Circle.getAttributes(): {0}", e.Message));
            }
        }

        public override void Parse()
        {
            try
            {
                Vectors = new VectorList();

                float x;
                float y;
                float radius;

                string cX;
                attributes.TryGetValue("cx", out cX);
                string cY;
                attributes.TryGetValue("cy", out cY);
                string r;
                attributes.TryGetValue("r", out r);

                SvgShape.getUnits(cX, out x, 0);
                SvgShape.getUnits(cY, out y, 0);
                SvgShape.getUnits(r, out radius, 0);

                // The count is the circumference times Global.segments, rounded up: r = 10 with
                // Global.segments = 1 gives ceil(62.83) = 63 sides.
                int segments = (int)Math.Ceiling(radius * 2 * Math.PI * Global.segments);

                Vectors = new VectorList(new PolygonProperties(segments, radius));
                // SVG y grows downward, so the centre's y is negated to place the shape in the
                // y-up space that all vectors use.
                Vectors.Shift(x, -y);

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Circle.Parse(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Circle(this.reader, this.node)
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
