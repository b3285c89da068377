/*
 * Declares an internal static Telemetry class that has no members.
 */
namespace CA.Core.Telemetering
{
    internal static class Telemetry
    {
    }
}
