/*
 * A list of path segments that wraps a private List and tells its Owner, when one is set, after
 * every change. Insert, RemoveAt, the indexer setter, Add and Clear each call OnPathUpdated after
 * the change. Remove calls it only when an item was actually removed. Reads and enumeration never
 * notify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.SvgParser
{
    [TypeConverter(typeof(SvgPathBuilder))]
    class SvgPathSegmentList : IList<SvgPathSegment>
    {
        private readonly List<SvgPathSegment> _segments = new List<SvgPathSegment>();

        /// <summary>
        /// Owner may stay null, in which case changes are made without any notification.
        /// </summary>
        public ISvgPathElement Owner { get; set; }

        public SvgPathSegment Last
        {
            // On an empty list this throws ArgumentOutOfRangeException, since the index becomes
            // -1.
            get { return _segments[_segments.Count - 1]; }
        }
        public int IndexOf(SvgPathSegment item)
        {
            return _segments.IndexOf(item);
        }
        public void Insert(int index, SvgPathSegment item)
        {
            _segments.Insert(index, item);
            // The notification follows the change, so the owner sees the updated segments when it
            // reacts.
            if (Owner != null) Owner.OnPathUpdated();
        }
        public void RemoveAt(int index)
        {
            _segments.RemoveAt(index);
            if (Owner != null) Owner.OnPathUpdated();
        }
        public SvgPathSegment this[int index]
        {
            get
            {
                return _segments[index];
            }
            set
            {
                _segments[index] = value;
                if (Owner != null) Owner.OnPathUpdated();
            }
        }
        public void Add(SvgPathSegment item)
        {
            _segments.Add(item);
            if (Owner != null) Owner.OnPathUpdated();
        }
        public void Clear()
        {
            _segments.Clear();
            if (Owner != null) Owner.OnPathUpdated();
        }
        public bool Contains(SvgPathSegment item)
        {
            return _segments.Contains(item);
        }
        public void CopyTo(SvgPathSegment[] array, int arrayIndex)
        {
            _segments.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get { return _segments.Count; }
        }
        public bool IsReadOnly
        {
            get { return false; }
        }
        public bool Remove(SvgPathSegment item)
        {
            bool retVal = _segments.Remove(item);
            // Removing an item that is not present changes nothing and so raises no update.
            if (retVal && Owner != null) Owner.OnPathUpdated();
            return retVal;
        }

        public System.Collections.Generic.IEnumerator<SvgPathSegment> GetEnumerator()
        {
            // This returns the inner list's enumerator, so changing the list mid-loop throws
            // InvalidOperationException.
            return _segments.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _segments.GetEnumerator();
        }
    }
}
