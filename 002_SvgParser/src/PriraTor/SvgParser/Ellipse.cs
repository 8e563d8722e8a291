/*
 * Approximates an SVG ellipse element as a run of vectors. Construction stores the reader and node
 * and reads rx, ry, cx, cy, transform and id, registering the id in PointerDict. Parse converts
 * those strings, estimates the perimeter to pick a segment count, builds the outline, shifts it to
 * the centre with y negated and applies any transform. Copy re-creates the shape over the same
 * reader and node and overwrites its data with copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Ellipse : SvgShape
    {
        private XmlReader reader;

        public Ellipse(XmlReader reader, SvgNode node)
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
                Vectors = new VectorList();

                float x;
                float y;
                float radiusx;
                float radiusy;

                string cX;
                attributes.TryGetValue("cx", out cX);
                string cY;
                attributes.TryGetValue("cy", out cY);
                string rX;
                attributes.TryGetValue("rx", out rX);
                string rY;
                attributes.TryGetValue("ry", out rY);

                SvgShape.getUnits(cX, out x, 0);
                SvgShape.getUnits(cY, out y, 0);
                // When rx yields a null result, ry is read on its own and reused for rx. Otherwise
                // ry is read with radiusx as its third argument, where the other calls pass 0.
                if (SvgShape.getUnits(rX, out radiusx, 0) == null)
                {
                    SvgShape.getUnits(rY, out radiusy, 0);
                    radiusx = radiusy;
                }
                else
                {
                    SvgShape.getUnits(rY, out radiusy, radiusx);
                }
                // Better than calculating points on an arc, the formula for approximating 
                // the circumference of n ellipse is much quicker 
                float h = (float)Math.Pow((radiusx - radiusy), 2) / (float)Math.Pow((radiusx + radiusy), 2);
                // With h from the line above, this is Ramanujan's perimeter estimate π(a+b)(1 +
                // 3h/(10 + √(4 − 3h))), scaled by Global.segments and truncated rather than
                // rounded up. For a = b = 10 and Global.segments = 1, h = 0, so 62.83 becomes 62
                // segments.
                int segments = (int)((float)(Math.PI * (radiusx + radiusy) * (1 + 3 * h / (10 + Math.Sqrt(4 - 3 * h)))) * Global.segments);
                Vectors.Append(new VectorList(new EllipseProperties(radiusx, radiusy, segments)));
                // The outline is shifted to the centre with y negated, since SVG y grows downward.
                Vectors.Shift(x, -y);

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Ellipse.Parse(): {0}", e.Message));
            }
        }

        public override void getAttributes()
        {
            try
            {
                if (reader.Name == "ellipse")
                {
                    attributes = new Dictionary<string, string>();
                    // This only runs on an ellipse element. A repeated id makes PointerDict.add
                    // throw, and that error is rethrown as an SvgException.
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "rx":
                            case "ry":
                            case "cx":
                            case "cy":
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
                throw new SvgException(String.Format("Ellipse.getAttributes(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Ellipse(this.reader, this.node)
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
