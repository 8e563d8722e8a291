using System;

namespace PriraTor
{
    /// <summary>
    /// The exception that every PriraTor class throws; its message names the function and the cause.
    /// </summary>
    public class LibraryException : Exception
    {
        public LibraryException(string message) : base(message) { }

        public LibraryException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The output signals of port F, as bit masks.
    /// </summary>
    [Flags]
    public enum OutputSignalBits : uint
    {
        ActiveBit = 0x1,
        ReadyBit = 0x2,
        ErrorBit = 0x4
    }
}
