/*
 * Turns an SVG rect element into vectors, either as a plain box or as a rounded rectangle. The
 * constructor reads the geometry, corner radii, transform and id, registering the id in
 * PointerDict. Parse converts those values. With no radius it builds a box and moves it into
 * place; otherwise it appends four straight edges and then four corner arcs, all with y flipped.
 * Any transform is applied last. Copy re-creates the rect and overwrites its data with copies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Rect : SvgShape
    {
        private XmlReader reader;

        public Rect(XmlReader reader, SvgNode node)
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
                if (reader.Name == "rect")
                {
                    attributes = new Dictionary<string, string>();

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "width":
                            case "height":
                            case "rx":
                            case "ry":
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
                throw new SvgException(String.Format("Rect.getAttribute(): {0}", e.Message));
            }
        }

        public override void Parse()
        {
            try
            {
                Vectors = new VectorList();

                string x;
                attributes.TryGetValue("x", out x);
                string y;
                attributes.TryGetValue("y", out y);
                string w;
                attributes.TryGetValue("width", out w);
                string h;
                attributes.TryGetValue("height", out h);
                float _x;
                SvgShape.getUnits(x, out _x, 0);
                float _y;
                SvgShape.getUnits(y, out _y, 0);
                // y is negated once here, so _y is already in the flipped, y-up space used by the
                // vectors.
                _y = -_y;
                float _height, _width;
                SvgShape.getUnits(w, out _width, 0);
                SvgShape.getUnits(h, out _height, 0);

                string rx;
                attributes.TryGetValue("rx", out rx);
                string ry;
                attributes.TryGetValue("ry", out ry);
                float _rx;
                SvgShape.getUnits(rx, out _rx, 0);
                float _ry;
                SvgShape.getUnits(ry, out _ry, 0);


                if (_rx == 0 && _ry == 0)
                {
                    // The box is shifted by half its size to the rectangle's centre: x = 10, y =
                    // 20, width = 100, height = 50 give a shift of (60, -45).
                    Vectors = new VectorList(new BoxProperties(_width, _height));
                    Vectors.Shift(_x + _width / 2, _y - _height / 2);
                }
                else
                {
                    // A single given radius is used for both axes of the corners.
                    _rx = _rx == 0 ? _ry : _rx;
                    _ry = _ry == 0 ? _rx : _ry;
                    RectangleF r = new RectangleF();
                    PointF p1 = new PointF();
                    PointF p2 = new PointF();

                    // From here on, _rx and _ry hold corner diameters, capped at the full width
                    // and height, so each corner radius is at most half a side.
                    _rx = Math.Min(_rx * 2, _width);
                    _ry = Math.Min(_ry * 2, _height);

                    // Negating _y again returns p to SVG coordinates as the top-left corner. The
                    // edges below negate y once more as they are appended.
                    PointF p = new PointF(_x, -_y); ;

                    // Edges run top, right, bottom, left. Min and Max against each side's midpoint
                    // stop the two ends from crossing, so an edge shrinks to zero length when the
                    // corners take the whole side. With width 100, height 50 and rx 10, the top
                    // edge runs from x+10 to x+90.
                    p1.X = Math.Min(p.X + _rx / 2, p.X + _width * 0.5f);
                    p1.Y = p.Y;
                    p2.X = Math.Max(p.X + _width - _rx / 2, p.X + _width * 0.5f);
                    p2.Y = p1.Y;
                    Vectors.Append(new Vector(p1.X, -p1.Y, p2.X, -p2.Y));

                    p1.X = p.X + _width;
                    p1.Y = Math.Min(p.Y + _ry / 2, p.Y + _height * 0.5f);
                    p2.X = p1.X;
                    p2.Y = Math.Max(p.Y + _height - _ry / 2, p.Y + _height * 0.5f);
                    Vectors.Append(new Vector(p1.X, -p1.Y, p2.X, -p2.Y));

                    p1.X = Math.Max(p.X + _width - _rx / 2, p.X + _width * 0.5f);
                    p1.Y = p.Y + _height;
                    p2.X = Math.Min(p.X + _rx / 2, p.X + _width * 0.5f);
                    p2.Y = p1.Y;
                    Vectors.Append(new Vector(p1.X, -p1.Y, p2.X, -p2.Y));

                    p1.X = p.X;
                    p1.Y = Math.Max(p.Y + _height - _ry / 2, p.Y + _height * 0.5f);
                    p2.X = p1.X;
                    p2.Y = Math.Min(p.Y + _ry / 2, p.Y + _height * 0.5f);
                    Vectors.Append(new Vector(p1.X, -p1.Y, p2.X, -p2.Y));

                    // center holds the top-left of each corner's _rx by _ry box. Each arc is
                    // passed points already in flipped space, with radii _rx/2 and _ry/2, the
                    // small arc and negative sweep.
                    PointF center = p;
                    r.Width = _rx;
                    r.Height = _ry;

                    SvgArcSegment arc;

                    // Top-left corner: the arc runs from the left edge, _ry/2 below the top, to
                    // the top edge, _rx/2 right of the left side.
                    arc = new SvgArcSegment(new PointF(center.X, -center.Y - _ry / 2), _rx / 2, _ry / 2, 0, SvgArcSize.Small, SvgArcSweep.Negative, new PointF(center.X + _rx / 2, -center.Y), Global.segments);
                    Vectors.Append(arc.Vector_List);

                    center = new PointF(p.X + _width - _rx, p.Y);
                    // Top-right corner: the arc runs from the top edge's right end to the right
                    // edge's upper end.
                    arc = new SvgArcSegment(new PointF(center.X + _rx / 2, -center.Y), _rx / 2, _ry / 2, 0, SvgArcSize.Small, SvgArcSweep.Negative, new PointF(center.X + _rx, -center.Y - _ry / 2), Global.segments);
                    Vectors.Append(arc.Vector_List);

                    center = new PointF(p.X + _width - _rx, p.Y + _height - _ry);
                    // Bottom-right corner: the arc runs from the right edge's lower end to the
                    // bottom edge's right end.
                    arc = new SvgArcSegment(new PointF(center.X + _rx, -center.Y - _ry / 2), _rx / 2, _ry / 2, 0, SvgArcSize.Small, SvgArcSweep.Negative, new PointF(center.X + _rx / 2, -center.Y - _ry), Global.segments);
                    Vectors.Append(arc.Vector_List);

                    center = new PointF(p.X, p.Y + _height - _ry);
                    // Bottom-left corner: the arc runs from the bottom edge's left end to the left
                    // edge's lower end. Edges come before arcs in Vectors, so the list is not in
                    // drawing order.
                    arc = new SvgArcSegment(new PointF(center.X + _rx / 2, -center.Y - _ry), _rx / 2, _ry / 2, 0, SvgArcSize.Small, SvgArcSweep.Negative, new PointF(center.X, -center.Y - _ry / 2), Global.segments);
                    Vectors.Append(arc.Vector_List);
                }
                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Rect.Parse(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                return new Rect(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Rect.Copy(): {0}", e.Message));
            }
        }
    }
}
