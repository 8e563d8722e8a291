// Hpgl2Gcx.exe - stand-in replacement, written for this project, of the original
// support program Hpgl2Gcx.exe, which is not to be had.
//
// Usage:  Hpgl2Gcx -c=vector_cmds.def -hpgl="file.plt"
// Reads the HPGL file (IN, SP, PU, PD, PA, PR with coordinate lists; commands
// separated by ';' or concatenated; plotter units of 0.025 mm) and writes
// temphpgl.tsv in the current working folder: one drawn line segment a line,
// x1 y1 z1 x2 y2 z2 in millimetres, tab-separated, invariant culture, z = 0.
// The -c= command definition file of the original is accepted and ignored (whether
// or not it exists; a missing one is no error), as its format is not known here.
// Other HPGL commands are ignored (LB text is skipped up to its terminator).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Hpgl2Gcx
{
    internal static class Program
    {
        private const double MmPerUnit = 0.025;

        private static int Main(string[] args)
        {
            string hpgl = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("-hpgl=", StringComparison.OrdinalIgnoreCase)) { hpgl = arg.Substring(6).Trim('"'); }
                // "-c=..." : accepted and ignored (see above).
            }
            if (string.IsNullOrEmpty(hpgl))
            {
                Console.Error.WriteLine("usage: Hpgl2Gcx -c=vector_cmds.def -hpgl=\"file\"");
                return 1;
            }
            if (!File.Exists(hpgl))
            {
                Console.Error.WriteLine("Hpgl2Gcx: HPGL file not found: " + hpgl);
                return 2;
            }

            string s = File.ReadAllText(hpgl);
            StringBuilder output = new StringBuilder();
            double x = 0, y = 0;
            bool penDown = false, absolute = true;
            int i = 0;
            while (i < s.Length)
            {
                if (!char.IsLetter(s[i]) || i + 1 >= s.Length || !char.IsLetter(s[i + 1])) { i++; continue; }
                string cmd = s.Substring(i, 2).ToUpperInvariant();
                i += 2;
                if (cmd == "LB")   // label text: skip to ETX (or end of line)
                {
                    while (i < s.Length && s[i] != '\x03' && s[i] != '\n') { i++; }
                    continue;
                }
                // The parameters: numbers up to the next command letter or ';'.
                List<double> p = new List<double>();
                int start = i;
                while (i < s.Length && s[i] != ';' && !char.IsLetter(s[i])) { i++; }
                foreach (string t in s.Substring(start, i - start).Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    double v;
                    if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { p.Add(v); }
                }
                switch (cmd)
                {
                    case "IN": x = 0; y = 0; penDown = false; absolute = true; break;
                    case "PU": penDown = false; break;
                    case "PD": penDown = true; break;
                    case "PA": absolute = true; break;
                    case "PR": absolute = false; break;
                    default: continue;   // SP and anything else: no movement
                }
                if (cmd == "IN") { continue; }
                for (int k = 0; k + 1 < p.Count; k += 2)
                {
                    double nx = absolute ? p[k] : x + p[k];
                    double ny = absolute ? p[k + 1] : y + p[k + 1];
                    if (penDown && (nx != x || ny != y))
                    {
                        output.Append(F(x)).Append('\t').Append(F(y)).Append("\t0\t")
                              .Append(F(nx)).Append('\t').Append(F(ny)).Append("\t0\n");
                    }
                    x = nx; y = ny;
                }
            }
            File.WriteAllText("temphpgl.tsv", output.ToString());
            return 0;
        }

        private static string F(double units)
        {
            return (units * MmPerUnit).ToString("0.#####", CultureInfo.InvariantCulture);
        }
    }
}
