/*
 * Turns an SVG polygon element into a closed chain of vectors. The constructor reads points,
 * transform and id, registering the id in PointerDict. Parse pulls every number out of points,
 * divides each by PxPerMm and chains consecutive points into vectors with y negated. It then
 * appends a final vector back to the first point before applying any transform. Copy re-creates
 * the polygon over the same reader and node and overwrites its data with copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Polygon : SvgShape
    {
        private XmlReader reader;

        public Polygon(XmlReader reader, SvgNode node)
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
                if (reader.Name == "polygon")
                {
                    attributes = new Dictionary<string, string>();

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "points":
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
                throw new SvgException(String.Format("Polygon.getAttributes(): {0}", e.Message));
            }
        }

        public override void Parse()
        {
            try
            {
                Vectors = new VectorList();

                // The pattern picks out signed integers and decimals whatever separates them.
                // Exponent notation is not recognised as one number.
                MatchCollection allPoints = Regex.Matches(attributes["points"], @"[-+]?(\d*\.\d+|\d+)");
                // p buffers the x1, y1, x2, y2 of the next vector.
                List<float> p = new List<float>(4);

                foreach (Object thisMatch in allPoints)
                {
                    string thisNum = thisMatch.ToString();
                    if (!String.IsNullOrEmpty(thisNum))
                    {
                        float valueMm = Convert.ToSingle(thisNum, System.Globalization.CultureInfo.InvariantCulture) / PxPerMm;
                        if (p.Count < 4)
                        {
                            p.Add(valueMm);
                        }
                        else
                        {
                            // A fifth value means the buffered vector is complete, so it is
                            // emitted and the buffer restarts from its end point. End.Y is negated
                            // back because Vector stores y flipped. Ignoring PxPerMm, the points
                            // 0,0 10,0 10,10 emit (0,0)-(10,0) when the second 10 arrives and
                            // leave 10,0,10,10 buffered.
                            Vector vec = new Vector(p.ElementAt(0), -p.ElementAt(1), p.ElementAt(2), -p.ElementAt(3));
                            Vectors.Append(vec);
                            p = new List<float>(4);
                            p.Add(vec.End.X);
                            p.Add(-vec.End.Y);
                            p.Add(valueMm);
                        }
                    }
                }

                // The buffer must hold four values here. Fewer than two points, or an odd count of
                // numbers, makes ElementAt throw, and Parse reports that as an SvgException.
                Vector lastVector = new Vector(p.ElementAt(0), -p.ElementAt(1), p.ElementAt(2), -p.ElementAt(3));
                Vectors.Append(lastVector);
                // Closes the outline from the last end point back to the start of the first
                // vector.
                Vector closingVector = new Vector(lastVector.End, Vectors.Element(0).Start);
                Vectors.Append(closingVector);

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Polygon.Parse(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Polygon(this.reader, this.node)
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
