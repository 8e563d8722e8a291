/*
 * A placeholder shape with an empty vector list: Parse does nothing, getAttributes throws
 * NotImplementedException, and Copy returns a fresh empty instance.
 */
using System;

namespace PriraTor.SvgParser
{
    class Empty : SvgShape
    {
        public Empty()
        {
            Vectors = new VectorList();
        }

        public override void Parse() { }

        public override void getAttributes()
        {
            throw new NotImplementedException();
        }

        public override SvgShape Copy()
        {
            try
            {
                // Nothing is carried over, since there is no state beyond the empty list.
                return new Empty();
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Empty.Parse(): {0}", e.Message));
            }
        }
    }
}
