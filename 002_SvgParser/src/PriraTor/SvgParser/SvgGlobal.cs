namespace PriraTor.SvgParser
{
    /// <summary>
    /// Global constant shared within the svg parser package.
    /// </summary>
    static class Global
    {
        /// <summary>
        /// The number of line segments approximating a full circle.
        /// </summary>
        public static int segments = 2;
    }
}
