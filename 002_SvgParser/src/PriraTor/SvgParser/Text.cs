/*
 * Turns a text element into vectors. The constructor reads the element's attributes from the XML
 * reader, and the parser fills in text afterwards. Parse collapses the whitespace in the text,
 * resolves x, y, font-size and font-family, and has the glyph generator draw the string. It then
 * shifts the result so that the leftmost ink starts at x and the baseline lies at y, in
 * millimetres with y up, and finally applies any transform. Copy rebuilds the shape through the
 * same constructor and then replaces its state with copies of this one's.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The text element: its text drawn in the system font that font-family names (the first one installed;
    /// otherwise the generic sans-serif), font-size high (the em size), starting at x with its baseline at y.
    /// Only the element's own text before any child element is drawn.
    /// </summary>
    class Text : SvgShape
    {
        /// <summary>
        /// The reader is kept so that Copy can call the constructor, which runs getAttributes again
        /// on the reader's current position.
        /// </summary>
        private XmlReader reader;

        /// <summary>
        /// The text of the element; the parser sets it after reading the attributes.
        /// </summary>
        public string text;

        public Text(XmlReader reader, SvgNode node)
        {
            this.node = node;
            this.reader = reader;
            Vectors = new VectorList();
            text = String.Empty;
            getAttributes();
        }

        public override void getAttributes()
        {
            try
            {
                // Attributes are read only when the reader stands on a text element. Otherwise
                // attributes stays null, and Parse later replaces it with an empty dictionary.
                if (reader.Name == "text")
                {
                    attributes = new Dictionary<string, string>();
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "x":
                            case "y":
                            case "font-family":
                            case "font-size":
                            case "style":
                            case "transform": attributes.Add(reader.LocalName, reader.Value); break;
                            case "id":
                                {
                                    // The node is registered in PointerDict under its id before
                                    // the attribute is stored.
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
                // Only the caught exception's message is carried into the SvgException.
                throw new SvgException(String.Format("Text.getAttributes(): {0}", e.Message));
            }
        }

        public override void Parse()
        {
            try
            {
                // Vectors is rebuilt on each call, so calling Parse twice does not add the glyphs
                // twice.
                Vectors = new VectorList();
                if (attributes == null) { attributes = new Dictionary<string, string>(); }

                // xml:space="default": new lines dropped, tabs and runs of spaces one space, ends trimmed
                string content = Regex.Replace((text ?? String.Empty).Replace("\r", "").Replace("\n", ""), @"[ \t]+", " ").Trim();
                if (content.Length != 0)
                {
                    float x;
                    // x and y may be lists, and only the first item is used. An absent value,
                    // "auto" or a percentage leaves the default of 0, and a malformed length
                    // throws, ending up as an SvgException.
                    SvgShape.getUnits(firstOfList(getProperty("x")), out x, 0);
                    float y;
                    SvgShape.getUnits(firstOfList(getProperty("y")), out y, 0);
                    float size;
                    // Without a font-size, the height is 16 px, that is 16 / 3.7795 ≈ 4.23 mm.
                    SvgShape.getUnits(getProperty("font-size"), out size, 16f / PxPerMm);   // medium: 16 px
                    string family = systemFont(getProperty("font-family"));

                    TextProperties properties = new TextProperties();
                    properties.Text = content;
                    properties.FontNameSystem = family;
                    properties.FontNameHershey = HersheyFont.Sans;
                    properties.Height = size;
                    properties.Width = 0;
                    VectorList glyphs = new VectorList(properties);

                    if (glyphs.Count > 0)
                    {
                        // minX is the leftmost endpoint of every glyph vector, so the shift below
                        // puts the leftmost ink, not the glyph origin, at x.
                        float minX = float.MaxValue;
                        foreach (Vector v in glyphs.vectors)
                        {
                            minX = Math.Min(minX, Math.Min(v.Start.X, v.End.X));
                        }

                        // the generator puts the em box's top at 0.5 * size: the baseline lies the ascent below it
                        float baseline = size * (0.5f - ascent(family));
                        glyphs.Shift(x - minX, -y - baseline);
                    }
                    Vectors = glyphs;
                }

                // The transform is applied after placement, and also when the text is empty; in
                // that case it acts on an empty list.
                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Text.Parse(): {0}", e.Message));
            }
        }

        private static string firstOfList(string value)
        {
            if (value == null) { return null; }
            // The value is split on spaces, commas and line breaks, so "10 20,30" gives "10". A
            // null value, or one made only of separators, gives null, which getUnits treats as
            // absent.
            string[] items = value.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return items.Length > 0 ? items[0] : null;
        }

        /// <summary>
        /// The first family of a font-family list that is installed; the generic sans-serif when none is.
        /// </summary>
        private static string systemFont(string fontFamily)
        {
            if (!String.IsNullOrWhiteSpace(fontFamily))
            {
                foreach (string item in fontFamily.Split(','))
                {
                    // Surrounding quotes are removed, so "'Times New Roman'" becomes Times New
                    // Roman. serif, sans-serif and monospace map to the system's generic families.
                    string name = item.Trim().Trim('"', '\'').Trim();
                    if (name.Length == 0) { continue; }
                    try
                    {
                        FontFamily family;
                        switch (name.ToLowerInvariant())
                        {
                            case "serif": family = FontFamily.GenericSerif; break;
                            case "sans-serif": family = FontFamily.GenericSansSerif; break;
                            case "monospace": family = FontFamily.GenericMonospace; break;
                            default: family = new FontFamily(name); break;
                        }
                        // The resolved family's Name is returned, not the name as written, and the
                        // FontFamily is disposed once its name has been read.
                        using (family)
                        {
                            return family.Name;
                        }
                    }
                    catch (ArgumentException) { }
                }
            }
            using (FontFamily family = FontFamily.GenericSansSerif)
            {
                return family.Name;
            }
        }

        /// <summary>
        /// The ascent of a font as a fraction of its em size.
        /// </summary>
        private static float ascent(string name)
        {
            try
            {
                using (FontFamily family = new FontFamily(name))
                {
                    // Both metrics are in the font's design units, so the ratio depends on size
                    // alone. For example, an ascent of 1600 on an em of 2048 gives 0.78125.
                    return family.GetCellAscent(FontStyle.Regular) / (float)family.GetEmHeight(FontStyle.Regular);
                }
            }
            catch (Exception)
            {
                // When the family cannot be created, the ascent is taken as 0.8 of the em.
                return 0.8f;
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                // The constructor re-reads the attributes from the reader. The initializer then
                // overwrites vectors, attributes and text with copies of this shape's own, so the
                // copy does not share their collections.
                return new Text(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes),
                    text = this.text
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Text.Copy(): {0}", e.Message));
            }
        }
    }
}
