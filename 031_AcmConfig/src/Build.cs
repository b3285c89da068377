/*
 * Holds a static read-only flag that stays at its default, false.
 */
namespace AcmConfig
{
    public static class Build
    {
        static Build()
        {
        }

        public static readonly bool IsDebug;
    }
}
