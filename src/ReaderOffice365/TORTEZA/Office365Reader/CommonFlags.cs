/*
 * Holds two static stop and pause flags, shared assembly-wide, both initially false.
 */
namespace TORTEZA.Office365Reader
{
    static class CommonFlags
    {
        internal static bool IsStop;
        internal static bool IsPause;
    }
}
