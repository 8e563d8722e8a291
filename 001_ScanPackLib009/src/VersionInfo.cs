/*
 * Exposes the library's version string as a compile-time constant.
 */
using System;

namespace ScanPackHelper
{
    public static class VersionInfo
    {
        /// <summary>
        /// Being const, this value is baked into callers when they compile.
        /// </summary>
        public const string Version = "1.0.0.8954";
    }
}
