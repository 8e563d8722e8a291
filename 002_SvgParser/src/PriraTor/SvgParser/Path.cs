/*
 * Turns an SVG path element into vectors. The constructor reads only d, transform and id,
 * registering the id in PointerDict. Parse hands the d string and Global.segments to
 * SvgPathBuilder.Parse, appends each returned segment's vector list in order, and then applies any
 * transform to the whole result. Copy re-creates the path over the same reader and node and
 * overwrites its data with copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Path : SvgShape
    {
        private XmlReader reader;

        public Path(XmlReader reader, SvgNode node)
        {
            this.node = node;
            this.reader = reader;
            Vectors = new VectorList();
            getAttributes();
        }

        public override void Parse()
        {
            try
            {
                // The list is reset first so that calling Parse again does not append the same
                // segments twice.
                Vectors = new VectorList();

                string d;
                attributes.TryGetValue("d", out d);

                // Segments arrive in path order, so the appended vectors follow the drawing order
                // of d. A missing d passes null to the builder.
                foreach (SvgPathSegment segment in SvgPathBuilder.Parse(d, Global.segments))
                {
                    Vectors.Append(segment.Vector_List);
                }

                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Path.Parse(): {0}", e.Message));
            }
        }


        public override void getAttributes()
        {
            try
            {
                // Only a path element is read. A repeated id makes PointerDict.add throw, and that
                // error is rethrown as an SvgException.
                if (reader.Name == "path")
                {
                    attributes = new Dictionary<string, string>();

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "d":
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
                throw new SvgException(String.Format("Path.getAttributes(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {

                return new Path(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Path.Copy(): {0}", e.Message));
            }
        }
    }
}
