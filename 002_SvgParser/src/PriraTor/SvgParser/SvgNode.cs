using System.Collections.Generic;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// A node of the element tree the parser builds: the element's shape, its parent and,
    /// for containers (svg, g), its children. Leaf elements have no children (null).
    /// </summary>
    class SvgNode
    {
        /// <summary>
        /// The shape that turns the element into vectors.
        /// </summary>
        public SvgShape shape;

        /// <summary>
        /// The parent node; null for the root.
        /// </summary>
        public SvgNode Parent;

        /// <summary>
        /// The child nodes of a container element; null for a leaf element.
        /// </summary>
        public LinkedList<SvgNode> Children;

        public SvgNode() { }
    }
}
