using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The svg element: a container like g. Its id goes into PointerDict; its viewBox (with width, height and
    /// preserveAspectRatio) maps the user units of its content onto its viewport, x and y place a nested svg,
    /// and a transform attribute (SVG 2) applies last.
    /// </summary>
    class Svg : SvgShape
    {
        private XmlReader reader;

        private static readonly Regex numberPattern = new Regex(
            @"[+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?",
            RegexOptions.CultureInvariant);

        public Svg(XmlReader reader, SvgNode node)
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
                if (reader.Name == "svg")
                {
                    attributes = new Dictionary<string, string>();
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "x":
                            case "y":
                            case "width":
                            case "height":
                            case "viewBox":
                            case "preserveAspectRatio":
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
                if (attributes == null) { attributes = new Dictionary<string, string>(); }

                double[] viewport = viewportMatrix();
                if (viewport != null)
                {
                    Vectors = Transform.ApplyMatrix(Vectors, viewport);
                }

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Svg.Parse(): {0}", e.Message));
            }
        }

        /// <summary>
        /// The SVG matrix (user units, y down) that x, y and viewBox give; null when it is the identity.
        /// </summary>
        private double[] viewportMatrix()
        {
            // x and y place a nested svg only; the outermost one ignores them
            bool nested = node != null && node.Parent != null && node.Parent.shape != null && !(node.Parent.shape is Root);
            float x = 0, y = 0;
            if (nested)
            {
                string sx, sy;
                attributes.TryGetValue("x", out sx);
                attributes.TryGetValue("y", out sy);
                getUnits(sx, out x, 0);
                getUnits(sy, out y, 0);
            }
            double tx = x * PxPerMm;
            double ty = y * PxPerMm;

            string viewBox;
            attributes.TryGetValue("viewBox", out viewBox);
            List<double> box = new List<double>();
            if (!String.IsNullOrWhiteSpace(viewBox))
            {
                foreach (Match m in numberPattern.Matches(viewBox))
                {
                    box.Add(Double.Parse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
                }
            }
            if (box.Count != 4 || box[2] <= 0 || box[3] <= 0)
            {
                if (tx == 0 && ty == 0) { return null; }
                return new double[] { 1, 0, 0, 1, tx, ty };
            }

            // the viewport in user units (px); width or height absent (or a percentage): the viewBox's own size
            string w, h;
            attributes.TryGetValue("width", out w);
            attributes.TryGetValue("height", out h);
            float width, height;
            double viewportWidth = getUnits(w, out width, 0) == null ? box[2] : width * PxPerMm;
            double viewportHeight = getUnits(h, out height, 0) == null ? box[3] : height * PxPerMm;

            double scaleX = viewportWidth / box[2];
            double scaleY = viewportHeight / box[3];

            string aspect;
            attributes.TryGetValue("preserveAspectRatio", out aspect);
            aspect = String.IsNullOrWhiteSpace(aspect) ? "xMidYMid meet" : aspect.Trim();
            string[] words = aspect.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int index = words.Length > 0 && words[0] == "defer" ? 1 : 0;
            string align = words.Length > index ? words[index] : "xMidYMid";
            bool slice = words.Length > index + 1 && words[index + 1] == "slice";

            double alignX = 0, alignY = 0;
            if (align != "none")
            {
                double scale = slice ? Math.Max(scaleX, scaleY) : Math.Min(scaleX, scaleY);
                scaleX = scale;
                scaleY = scale;
                if (align.Contains("xMid")) { alignX = 0.5; }
                if (align.Contains("xMax")) { alignX = 1; }
                if (align.Contains("YMid")) { alignY = 0.5; }
                if (align.Contains("YMax")) { alignY = 1; }
            }

            tx += -box[0] * scaleX + (viewportWidth - box[2] * scaleX) * alignX;
            ty += -box[1] * scaleY + (viewportHeight - box[3] * scaleY) * alignY;
            return new double[] { scaleX, 0, 0, scaleY, tx, ty };
        }

        public override SvgShape Copy()
        {
            try
            {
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
