/*
 * Holds the flag that AcmServerDefaultValues reads to choose debug or release database locations.
 */
namespace AcmConfig
{
    public static class Build
    {
        public static readonly bool IsDebug;
    }
}
