/*
 * Parses SVG path data in a single left-to-right pass of a small Reader over the string, keeping
 * the current point, the subpath start and the last control points in user units with y down. Each
 * command, or implicit repeat, converts its points through mm() only at the moment a segment is
 * made, and the segment builds its own vectors. Reflection for S and T depends on the previous
 * effective command. The TypeConverter members route strings through Parse with Global.segments
 * and write lists back as the segments' own text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// Reads SVG path data (the d attribute) into path segments: M, L, H, V, C, S, Q, T, A and Z,
    /// absolute (upper case) and relative (lower case), with implicit repeats (after M or m further pairs
    /// are L or l) and compact numbers ("1.5.5" is 1.5 and .5, "-1-2" is -1 and -2, exponents, flags written together).
    /// The data are user units (px, y down); the segments it makes are in the parser's millimetres, y up.
    /// As a TypeConverter it turns a string into an SvgPathSegmentList and back.
    /// </summary>
    class SvgPathBuilder : TypeConverter
    {
        /// <summary>
        /// \G anchors the match at the start index passed to Match, so a number must begin exactly
        /// at the reader's position. The greedy integer-dot-digits part takes "1.5" from "1.5.5"
        /// and leaves ".5" for the next call, and a sign cannot occur mid-number, so "-1-2" splits
        /// into -1 and -2.
        /// </summary>
        private static readonly Regex numberPattern = new Regex(
            @"\G[+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Parses path data.
        /// </summary>
        /// <param name="path">The path data; null or empty gives no segments.</param>
        /// <param name="segments">Line segments per millimetre of curve length.</param>
        /// <returns>The segments, each with its vectors.</returns>
        public static SvgPathSegmentList Parse(string path, int segments)
        {
            SvgPathSegmentList list = new SvgPathSegmentList();
            // Null, empty or whitespace-only data yields an empty list rather than an error.
            if (String.IsNullOrWhiteSpace(path)) { return list; }

            Reader reader = new Reader(path);
            PointF current = PointF.Empty;          // in user units, y down
            PointF subpathStart = PointF.Empty;
            PointF lastCubicControl = PointF.Empty;
            PointF lastQuadraticControl = PointF.Empty;
            // command is the command in force, and it stays set so that bare numbers repeat it;
            // previous is the command of the last segment made, which S and T check for
            // reflection.
            char command = '\0';
            char previous = '\0';

            while (true)
            {
                reader.SkipSeparators();
                if (reader.AtEnd) { break; }

                char c = reader.Peek();
                // A letter starts a new command. Exponent letters never reach here because the
                // number pattern consumes them as part of the number.
                if (Char.IsLetter(c))
                {
                    if ("MmLlHhVvCcSsQqTtAaZz".IndexOf(c) < 0)
                    {
                        throw new SvgException(String.Format("SvgPathBuilder.Parse(): \"{0}\" at position {1} is not a path command.", c, reader.Position));
                    }
                    reader.Next();
                    command = c;
                }
                else if (command == '\0' || command == 'Z' || command == 'z')
                {
                    throw new SvgException(String.Format("SvgPathBuilder.Parse(): a number at position {0} follows no command that takes one.", reader.Position));
                }
                else if (command == 'M') { command = 'L'; }       // further pairs after a move are lines
                else if (command == 'm') { command = 'l'; }

                // For lower-case commands, coordinates are offsets from the current point. A
                // leading m therefore acts like M, because current is still the origin.
                bool relative = Char.IsLower(command);
                PointF origin = relative ? current : PointF.Empty;

                switch (Char.ToUpperInvariant(command))
                {
                    case 'M':
                        {
                            PointF end = offset(origin, reader.Number(), reader.Number());
                            // The move segment has Segments = 0 and no vectors, but it still
                            // records where the pen jumped from. subpathStart is set here so that
                            // a later Z returns to this point.
                            list.Add(new SvgMoveToSegment(mm(current), mm(end)));
                            current = end;
                            subpathStart = end;
                            break;
                        }
                    case 'L':
                        {
                            PointF end = offset(origin, reader.Number(), reader.Number());
                            list.Add(new SvgLineSegment(mm(current), mm(end)));
                            current = end;
                            break;
                        }
                    case 'H':
                        {
                            float x = reader.Number();
                            // H keeps the current y and V, below, keeps the current x; relative
                            // forms add to that one coordinate only.
                            PointF end = new PointF(relative ? current.X + x : x, current.Y);
                            list.Add(new SvgLineSegment(mm(current), mm(end)));
                            current = end;
                            break;
                        }
                    case 'V':
                        {
                            float y = reader.Number();
                            PointF end = new PointF(current.X, relative ? current.Y + y : y);
                            list.Add(new SvgLineSegment(mm(current), mm(end)));
                            current = end;
                            break;
                        }
                    case 'C':
                    case 'S':
                        {
                            // S: the first control point mirrors the previous curve's second one, or is the current point
                            PointF control1 = Char.ToUpperInvariant(command) == 'C' ? offset(origin, reader.Number(), reader.Number())
                                : "CcSs".IndexOf(previous) >= 0 ? reflect(lastCubicControl, current) : current;
                            PointF control2 = offset(origin, reader.Number(), reader.Number());
                            PointF end = offset(origin, reader.Number(), reader.Number());
                            list.Add(new SvgCubicCurveSegment(mm(current), mm(control1), mm(control2), mm(end), segments));
                            // Control points are stored in user units, before mm(), because
                            // reflection is computed in the same y-down units as current.
                            lastCubicControl = control2;
                            current = end;
                            break;
                        }
                    case 'Q':
                    case 'T':
                        {
                            PointF control = Char.ToUpperInvariant(command) == 'Q' ? offset(origin, reader.Number(), reader.Number())
                                : "QqTt".IndexOf(previous) >= 0 ? reflect(lastQuadraticControl, current) : current;
                            PointF end = offset(origin, reader.Number(), reader.Number());
                            list.Add(new SvgQuadraticCurveSegment(mm(current), mm(control), mm(end), segments));
                            lastQuadraticControl = control;
                            current = end;
                            break;
                        }
                    case 'A':
                        {
                            float rx = reader.Number();
                            float ry = reader.Number();
                            float angle = reader.Number();
                            // Flags are read as single characters, so "110,10" gives large = true,
                            // sweep = true, x = 0 and y = 10.
                            bool large = reader.Flag();
                            bool sweep = reader.Flag();
                            PointF end = offset(origin, reader.Number(), reader.Number());
                            // y turns up: the x-axis angle changes sign, and sweep-flag 1 (increasing angles with y down)
                            // becomes decreasing angles
                            list.Add(new SvgArcSegment(mm(current), rx / SvgShape.PxPerMm, ry / SvgShape.PxPerMm, -angle,
                                large ? SvgArcSize.Large : SvgArcSize.Small,
                                sweep ? SvgArcSweep.Negative : SvgArcSweep.Positive,
                                mm(end), segments));
                            current = end;
                            break;
                        }
                    case 'Z':
                        {
                            list.Add(new SvgClosePathSegment(mm(current), mm(subpathStart)));
                            // After Z, the current point returns to the subpath start, which stays
                            // unchanged, so a following L without an M draws from there.
                            current = subpathStart;
                            break;
                        }
                }
                // The effective command is stored, so after "M1 1 2 2" previous is 'L', not 'M'.
                previous = command;
            }
            return list;
        }

        /// <summary>
        /// A point of the path data (user units, y down) in the parser's millimetres, y up.
        /// </summary>
        private static PointF mm(PointF p)
        {
            // Dividing by PxPerMm converts units, and negating y turns it upward: (37.795, 37.795)
            // becomes (10, -10).
            return new PointF(p.X / SvgShape.PxPerMm, -p.Y / SvgShape.PxPerMm);
        }

        private static PointF offset(PointF origin, float x, float y)
        {
            return new PointF(origin.X + x, origin.Y + y);
        }

        private static PointF reflect(PointF control, PointF about)
        {
            // This is the point mirrored through about: 2·about − control.
            return new PointF(2 * about.X - control.X, 2 * about.Y - control.Y);
        }

        /// <summary>
        /// Walks the characters of path data.
        /// </summary>
        private class Reader
        {
            private readonly string data;
            /// <summary>
            /// Position is public so that Parse can report it in its error messages.
            /// </summary>
            public int Position;

            public Reader(string data)
            {
                this.data = data;
                Position = 0;
            }

            public bool AtEnd { get { return Position >= data.Length; } }

            public char Peek() { return data[Position]; }

            public void Next() { Position++; }

            public void SkipSeparators()
            {
                // Any run of whitespace and commas is skipped, so ",,1" reads the same as "1".
                while (Position < data.Length && (Char.IsWhiteSpace(data[Position]) || data[Position] == ',')) { Position++; }
            }

            public float Number()
            {
                SkipSeparators();
                Match match = numberPattern.Match(data, Position);
                // Match is tried before AtEnd is checked; a start index equal to the string length
                // is allowed and simply fails to match.
                if (AtEnd || !match.Success)
                {
                    throw new SvgException(String.Format("SvgPathBuilder.Parse(): a number is missing at position {0} of \"{1}\".", Position, data));
                }
                Position += match.Length;
                // The invariant culture keeps '.' as the decimal point whatever the system's
                // locale is.
                return Single.Parse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            public bool Flag()
            {
                SkipSeparators();
                if (AtEnd || (data[Position] != '0' && data[Position] != '1'))
                {
                    throw new SvgException(String.Format("SvgPathBuilder.Parse(): an arc flag (0 or 1) is missing at position {0} of \"{1}\".", Position, data));
                }
                // Exactly one character is consumed, so "11" gives two flags with no separator
                // needed.
                return data[Position++] == '1';
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string path = value as string;
            // Only strings are parsed here, using the program-wide density from Global.segments;
            // any other value goes to the base converter.
            if (path != null) { return Parse(path, Global.segments); }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// The segments as path data, in the segments' own coordinates (millimetres, y up).
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            SvgPathSegmentList list = value as SvgPathSegmentList;
            if (destinationType == typeof(string) && list != null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (SvgPathSegment segment in list)
                {
                    // The segments' texts are joined with single spaces, so an empty list gives an
                    // empty string.
                    if (builder.Length != 0) { builder.Append(' '); }
                    builder.Append(segment.ToString());
                }
                return builder.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
