namespace PriraTor.SvgParser
{
    /// <summary>
    /// An element that owns a path segment list and is told when the list changes.
    /// </summary>
    interface ISvgPathElement
    {
        void OnPathUpdated();
    }
}
