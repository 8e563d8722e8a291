/*
 * Exposes a shared single-space string as a static field.
 */
namespace PriraTor
{
    public static class Definitions
    {
        public static string Space = " ";
    }
}
