using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The base of every SVG element the parser knows. A shape reads its attributes from the
    /// XML reader (getAttributes), turns them into vectors in millimetres with y pointing up (Parse)
    /// and can copy itself (Copy, used by the use element).
    /// </summary>
    abstract class SvgShape
    {
        /// <summary>
        /// SVG user units (px) per millimetre: 96 px to the inch, 25.4 mm to the inch.
        /// The same factor Polygon and Polyline divide by.
        /// </summary>
        internal const float PxPerMm = 3.7795f;

        /// <summary>
        /// The node of the element tree that holds this shape.
        /// </summary>
        protected SvgNode node;

        /// <summary>
        /// The attributes read from the element, by local name.
        /// </summary>
        protected Dictionary<string, string> attributes;

        /// <summary>
        /// The vectors of the element, in millimetres, y pointing up.
        /// </summary>
        public VectorList Vectors { get; set; }

        /// <summary>
        /// Turns the attributes into vectors.
        /// </summary>
        public abstract void Parse();

        /// <summary>
        /// Reads the attributes of the element the reader stands on.
        /// </summary>
        public abstract void getAttributes();

        /// <summary>
        /// A copy of the shape, with copies of its vectors and attributes.
        /// </summary>
        public abstract SvgShape Copy();

        private static readonly Regex lengthPattern = new Regex(
            @"^\s*([+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)\s*(px|mm|cm|in|pt|pc|em|ex|%)?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Converts an SVG length to millimetres. A number without a unit is in user units (px, 96 to the inch);
        /// px, mm, cm, in, pt and pc are absolute, em and ex are taken as 16 px and 8 px.
        /// </summary>
        /// <param name="value">The attribute value, e.g. "10", "10px", "2.5mm", "1in"; may be null.</param>
        /// <param name="result">The length in millimetres; defaultValue (taken as millimetres) when the value is absent.</param>
        /// <param name="defaultValue">The result when the value is absent, empty, "auto" or a percentage.</param>
        /// <returns>The length in millimetres, or null when the value is absent (result is then defaultValue).</returns>
        public static float? getUnits(string value, out float result, float defaultValue)
        {
            result = defaultValue;
            if (String.IsNullOrWhiteSpace(value)) { return null; }

            Match match = lengthPattern.Match(value);
            if (!match.Success)
            {
                string keyword = value.Trim().ToLowerInvariant();
                if (keyword == "auto" || keyword == "inherit" || keyword == "none") { return null; }
                throw new SvgException(String.Format("SvgShape.getUnits(): \"{0}\" is not a length.", value));
            }

            float number = Single.Parse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value.ToLowerInvariant())
            {
                case "":
                case "px": number = number / PxPerMm; break;
                case "mm": break;
                case "cm": number = number * 10f; break;
                case "in": number = number * 25.4f; break;
                case "pt": number = number * 25.4f / 72f; break;
                case "pc": number = number * 25.4f / 6f; break;
                case "em": number = number * 16f / PxPerMm; break;
                case "ex": number = number * 8f / PxPerMm; break;
                case "%": return null;     // relative to a viewport the parser does not track
            }
            result = number;
            return result;
        }

        /// <summary>
        /// The value of a property given either as an attribute or inside the style attribute ("name: value; ...").
        /// The style attribute wins, as in CSS. Null when neither holds it.
        /// </summary>
        protected string getProperty(string name)
        {
            string value = null;
            if (attributes == null) { return null; }
            attributes.TryGetValue(name, out value);

            string style;
            if (attributes.TryGetValue("style", out style) && !String.IsNullOrEmpty(style))
            {
                foreach (string declaration in style.Split(';'))
                {
                    int colon = declaration.IndexOf(':');
                    if (colon > 0 && declaration.Substring(0, colon).Trim() == name)
                    {
                        value = declaration.Substring(colon + 1).Trim();
                    }
                }
            }
            return value;
        }
    }
}
