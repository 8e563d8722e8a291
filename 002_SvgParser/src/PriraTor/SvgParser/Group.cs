/*
 * Represents an SVG g element and keeps only its transform and id. The constructor reads those
 * attributes straight away and registers the id in PointerDict. Parse does not rebuild Vectors; it
 * applies the stored transform to whatever list Vectors already holds, which is empty right after
 * construction. Copy re-creates the group over the same reader and node and then overwrites its
 * data with copies.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PriraTor.SvgParser
{
    class Group : SvgShape
    {
        private XmlReader reader;

        public Group(XmlReader reader, SvgNode node)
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
                // Without a transform attribute, Parse leaves Vectors as it is.
                if (attributes.ContainsKey("transform"))
                {
                    Vectors = Transform.ApplyTransforms(Vectors, attributes["transform"]);
                }
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Group.Parse(): {0}", e.Message));
            }
        }

        public override void getAttributes()
        {
            try
            {
                // Only the g element itself is read; no child shapes are collected here. A
                // repeated id makes PointerDict.add throw, and that error is rethrown as an
                // SvgException.
                if (reader.Name == "g")
                {
                    attributes = new Dictionary<string, string>();
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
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
                throw new SvgException(String.Format("Group.getAttributes(): {0}", e.Message));
            }
        }

        public override SvgShape Copy()
        {
            try
            {
                // The initializer runs after the constructor, so the copied attributes replace
                // whatever the constructor read from the reader.
                return new Group(this.reader, this.node)
                {
                    Vectors = new VectorList(this.Vectors),
                    attributes = new Dictionary<string, string>(this.attributes)
                };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Rect.Parse(): {0}", e.Message));
            }
        }
    }
}
