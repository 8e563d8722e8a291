/*
 * Stands for the document root. It holds a vector list and supports only Copy, which copies that
 * list; Parse and getAttributes throw NotImplementedException.
 */
using System;

namespace PriraTor.SvgParser
{
    class Root : SvgShape
    {
        public Root()
        {
            Vectors = new VectorList();
        }

        public override void Parse()
        {
            throw new NotImplementedException();
        }

        public override void getAttributes()
        {
            throw new NotImplementedException();
        }

        public override SvgShape Copy()
        {
            try
            {
                // Unlike the element shapes, no attributes are carried over.
                return new Root() { Vectors = new VectorList(this.Vectors) };
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Rect.Parse(): {0}", e.Message));
            }
        }
    }
}
