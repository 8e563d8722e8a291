using System;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The exception the SVG parser throws; its message names the function and the cause.
    /// </summary>
    public class SvgException : Exception
    {
        public SvgException(string message) : base(message) { }

        public SvgException(string message, Exception inner) : base(message, inner) { }
    }
}
