/*
 * A process-wide map from element id to SvgNode, filled as shapes read their id attributes.
 */
using System.Collections.Generic;

namespace PriraTor.SvgParser
{
    static class PointerDict
    {
        private static Dictionary<string, SvgNode> dict = new Dictionary<string, SvgNode>();

        public static void add(string key, SvgNode node)
        {
            // This throws on an id that is already present, so ids from an earlier document stay
            // registered until newDict is called.
            dict.Add(key, node);
        }

        public static SvgNode get(string key)
        {
            // An unknown id yields a fresh SvgNode rather than null.
            SvgNode node = new SvgNode();

            if (dict.ContainsKey(key))
            {
                dict.TryGetValue(key, out node);
            }

            return node;
        }
        
        public static void newDict()
        {
            dict = new Dictionary<string, SvgNode>();
        }
    }
}
