using devDept.Eyeshot;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The parser reads SVG vector image elements from a *.svg-file and converts 
    /// the relevant data into DXF ENTITIES.
    /// </summary>
    internal class Parser
    {
        /// <summary>
        /// The vectors read by the last file-based parse.
        /// </summary>
        public static VectorList svg;

        /// <summary>
        /// Parse allows you to read variables from a file.
        /// </summary>
        /// <param name="file">The input file.</param>
        /// <param name="segments">The number of line segments approximating a full circle.</param>
        /// <returns></returns>
        public static VectorList Parse(string file, int segments)
        {
            // Clamped to at least 1 and stored in the static Global.segments, which every later
            // arc reads, not just those in this call.
            if(segments < 1) { Global.segments = 1; }
            else { Global.segments = segments; }
            // If parsing throws, svg stays this empty list.
            svg = new VectorList();

            /* Read a file and pass the filestream to the
             * stream-based overload of Parse. */
            try
            {
                // This EndsWith check is case-sensitive, so a name ending in ".SVG" is rejected.
                if (File.Exists(file) && file.EndsWith(".svg"))
                {
                    FileStream input = File.OpenRead(file);
                    try
                    {
                        svg = Parse(input, segments);
                    }
                    finally
                    {
                        // Closes the file even when the stream overload throws.
                        input.Close();
                    }
                    return svg;
                }
                else
                {
                    throw new SvgException(string.Format(@"Parser.Parse(): The file {0} either cannot be found or isn't an SVG file.", file));
                }
            }
            catch (Exception ex)
            {
                throw new SvgException(string.Format(@"Parser.Parse(): {0}", ex.Message));
            }
        }

        /// <summary>
        /// Parse allows you to read variables from a stream.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="segments">The number of line segments approximating a full circle.</param>
        /// <returns></returns>
        public static VectorList Parse(Stream stream, int segments)
        {
            // Same clamp as in the file overload, because the stream overload can also be called
            // directly.
            if (segments > 1) { Global.segments = segments; }
            else { Global.segments = 1; }

            /* Read the input stream into an element tree so the
             * cad entities can be recursively deconstructed & translated into usable, dxf data. */
            try
            {
                // Clears ids from any earlier parse before the shape constructors register new
                // ones.
                PointerDict.newDict();
                SvgNode root = new SvgNode();

                SvgTextReader reader = new SvgTextReader(stream, null);
                reader.XmlResolver = new SvgDtdResolver();
                // Skipping whitespace nodes leaves only markup and text for readSVG to handle.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                // DOCTYPE declarations are processed, and their references are resolved through
                // SvgDtdResolver.
                reader.DtdProcessing = System.Xml.DtdProcessing.Parse;

                root.shape = new Root();
                root.Parent = null;
                root.Children = new LinkedList<SvgNode>();

                // The whole tree is read before any shape is parsed, so every id registered while
                // reading is already in PointerDict during conversion.
                readSVG(reader, root);
                getVectors(root);
                // Cleared again so this parse's nodes are not kept once it returns.
                PointerDict.newDict();
                VectorList extent = new VectorList(new ExtentProperties(root.shape.Vectors, 2));
                
                // The shape is centered in the middle of Bbox
                float yshift = -extent.Center.Y;
                // Shift(-xshift, yshift) moves the outline by minus its centre. A box centred at
                // (50, -20) moves by (-50, 20), which puts its centre at the origin.
                float xshift = extent.Center.X;

                root.shape.Vectors.Shift(-xshift, yshift);
                return root.shape.Vectors;
            }
            catch (Exception ex)
            {
                throw new SvgException(string.Format(@"Parser.Parse(): {0}", ex.Message));
            }
        }

        private static List<Use> use_elements = new List<Use>();

        /// <summary>
        /// The method walks through the SVG XML-file,
        /// builds an elements tree that represents the parent/child-hierarchy
        /// of the SVG elements and initializes the elements.
        /// </summary>
        /// <param name="reader">The xmlreader pointing at the input data stream.</param>
        /// <param name="parent">The SVG parent element / root node.</param>
        private static void readSVG(System.Xml.XmlReader reader, SvgNode parent)
        {
            // Element names not listed here are skipped, but Read still walks into them, so their
            // supported descendants attach to the current parent.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "svg":         // main svg tag
                            {
                                SvgNode svgNode = new SvgNode();
                                svgNode.Parent = parent;
                                svgNode.Children = new LinkedList<SvgNode>();
                                svgNode.shape = new Svg(reader, svgNode);

                                // A shape constructor may leave the reader on an attribute, and
                                // ReadSubtree requires the element node.
                                reader.MoveToElement();
                                XmlReader descendant = reader.ReadSubtree();

                                // The first Read lands on the element itself, so the recursive
                                // loop starts at its first child and never sees this element
                                // again.
                                if (descendant.Read())
                                {
                                    readSVG(descendant, svgNode);
                                }
                                // A container is attached only after its subtree is read; siblings
                                // keep document order.
                                parent.Children.AddLast(svgNode);
                                break;
                            }

                        case "g":           // svg grouping tag 
                            {
                                SvgNode groupNode = new SvgNode();
                                groupNode.Parent = parent;
                                groupNode.Children = new LinkedList<SvgNode>();
                                groupNode.shape = new Group(reader, groupNode);

                                reader.MoveToElement();
                                XmlReader descendant = reader.ReadSubtree();

                                if (descendant.Read())
                                {
                                    readSVG(descendant, groupNode);
                                }
                                parent.Children.AddLast(groupNode);
                                break;
                            }

                        case "circle":      // svg circle
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                // Leaf shapes get no child list, which is where getVectors stops
                                // descending.
                                shapeNode.Children = null;
                                shapeNode.shape = new Circle(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "ellipse":     // svg ellipse
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Ellipse(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "path":        // svg path
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Path(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "rect":        // svg rectangle
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Rect(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "line":        // svg line
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Line(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "polyline":    // svg polyline
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Polyline(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "polygon":     // svg polygon
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Polygon(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "use":         // svg use
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                shapeNode.shape = new Use(reader, shapeNode);
                                parent.Children.AddLast(shapeNode);
                                break;
                            }

                        case "text":        // svg text
                            {
                                SvgNode shapeNode = new SvgNode();
                                shapeNode.Parent = parent;
                                shapeNode.Children = null;
                                Text txt = new Text(reader, shapeNode);
                                // ReadString stops at the first child markup, so text inside
                                // nested elements is not included.
                                txt.text = reader.ReadString();
                                shapeNode.shape = txt;
                                parent.Children.AddLast(shapeNode);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Determines the vectors within the svg shape.
        /// </summary>
        /// <param name="root">the root node to determine the vectors within</param>
        internal static void getVectors(SvgNode root)
        {
            // Depth-first: a child's descendants are converted and appended to it before its own
            // Parse runs. Its vectors then go to the parent in document order, so the root ends up
            // holding every shape's vectors.
            if (root == null) { return; }
            int childIndex = 0;
            while (root.Children != null)
            {
                if (childIndex >= root.Children.Count) { break; }
                SvgNode child = root.Children.ElementAt(childIndex++);
                getVectors(child);
                child.shape.Parse();

                root.shape.Vectors.Append(child.shape.Vectors);
            }
        }
    }
}
