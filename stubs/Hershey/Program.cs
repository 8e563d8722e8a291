// Hershey.exe - stand-in replacement, written for this project, of the original
// support program Hershey.exe, which is not to be had.
//
// Usage:  Hershey FontName height "text"      e.g.  Hershey HersheySans 10 "AB"
// Prints one stroke a line on stdout: x1 y1 z1 x2 y2 z2 (tab-separated, invariant
// culture, z = 0), as read back by VectorList(TextProperties).
// The text starts at x = 0 on the baseline (y = 0), y points up, and the cap height
// of the glyphs equals `height`.  Fonts are the .jhf files of Debian's package
// hershey-fonts-data, from /usr/share/hershey-fonts or $HERSHEY_FONTS_DIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Hershey
{
    internal static class Program
    {
        // Font name (as passed by VectorList) -> .jhf file. There is no bold Greek
        // font, so HersheySerifSymbol-Bold uses the (complex) Greek greekc.jhf.
        private static readonly Dictionary<string, string> Fonts = new Dictionary<string, string>
        {
            { "HersheySans", "futural.jhf" },          { "HersheySans-Bold", "futuram.jhf" },
            { "HersheySerif", "timesr.jhf" },          { "HersheySerif-Italic", "timesi.jhf" },
            { "HersheySerif-Bold", "timesrb.jhf" },    { "HersheySerif-BoldItalic", "timesib.jhf" },
            { "HersheyCyrillic", "cyrillic.jhf" },
            { "HersheyScript", "scripts.jhf" },        { "HersheyScript-Bold", "scriptc.jhf" },
            { "HersheyGothicEnglish", "gothiceng.jhf" }, { "HersheyGothicGerman", "gothicger.jhf" },
            { "HersheyGothicItalian", "gothicita.jhf" },
            { "HersheySerifSymbol", "timesg.jhf" },    { "HersheySerifSymbol-Bold", "greekc.jhf" },
            { "HersheySansSymbol", "greek.jhf" },      { "HersheyGlyph", "symbolic.jhf" },
        };

        // All these fonts share the Hershey grid: capitals ('H') span y = -12 (top)
        // to y = 9 (baseline), so the standard cap height is 21 units (y points down).
        private const int CapTop = -12, Baseline = 9, LineSpacing = 32;

        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Hershey FontName height \"text\"");
                return 1;
            }
            string file;
            if (!Fonts.TryGetValue(args[0], out file))
            {
                Console.Error.WriteLine("Hershey: unknown font name '" + args[0] + "'");
                return 2;
            }
            string dir = Environment.GetEnvironmentVariable("HERSHEY_FONTS_DIR");
            string path = Path.Combine(string.IsNullOrEmpty(dir) ? "/usr/share/hershey-fonts" : dir, file);
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("Hershey: font file not found: " + path);
                return 3;
            }
            double height;
            if (!double.TryParse(args[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out height) || height <= 0)
            {
                Console.Error.WriteLine("Hershey: bad height '" + args[1] + "'");
                return 4;
            }
            string text = string.Join(" ", args, 2, args.Length - 2);

            List<string> glyphs = ReadJhf(path);
            double scale = height / (Baseline - CapTop);
            StringBuilder output = new StringBuilder();
            int penX = 0, lineY = 0;
            foreach (char ch in text)
            {
                if (ch == '\n') { penX = 0; lineY += LineSpacing; continue; }
                int index = ch - 32;   // glyphs are for characters 32..126, in order
                if (index < 0 || index >= glyphs.Count) { index = 0; }   // unknown: a space
                string g = glyphs[index];
                int left = g[8] - 'R', right = g[9] - 'R';
                bool havePrev = false;
                double px = 0, py = 0;
                for (int i = 10; i + 1 < g.Length; i += 2)
                {
                    if (g[i] == ' ' && g[i + 1] == 'R') { havePrev = false; continue; }   // pen up
                    double x = (penX + g[i] - 'R' - left) * scale;
                    double y = (Baseline - (g[i + 1] - 'R') - lineY) * scale;
                    if (havePrev)
                    {
                        output.Append(F(px)).Append('\t').Append(F(py)).Append("\t0\t")
                              .Append(F(x)).Append('\t').Append(F(y)).Append("\t0\n");
                    }
                    px = x; py = y; havePrev = true;
                }
                penX += right - left;
            }
            Console.Out.Write(output.ToString());
            return 0;
        }

        private static string F(double v)
        {
            return v.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        // A record is: 5-char id, 3-char vertex count, then count pairs of characters
        // (the first pair being the left and right bearings). Long records wrap
        // across lines, so lines are joined until the record has its length.
        private static List<string> ReadJhf(string path)
        {
            List<string> glyphs = new List<string>();
            string current = null;
            int need = 0;
            foreach (string raw in File.ReadAllLines(path, Encoding.ASCII))
            {
                string line = raw.TrimEnd('\r');
                if (current == null)
                {
                    if (line.Trim().Length == 0) { continue; }
                    current = line;
                    need = 8 + 2 * int.Parse(line.Substring(5, 3).Trim(), CultureInfo.InvariantCulture);
                }
                else { current += line; }
                if (current.Length >= need)
                {
                    glyphs.Add(current.Substring(0, need));
                    current = null;
                }
            }
            return glyphs;
        }
    }
}
