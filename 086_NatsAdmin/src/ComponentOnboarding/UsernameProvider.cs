using NatsAdmin.Common;

namespace NatsAdmin.ComponentOnboarding;

internal static class UsernameProvider
{
    private static readonly string ComponentAtom = "component";
    private static readonly string Domain = "natsbroker.localhost";

    public static string GetUsername(ComponentId componentId)
    {
        var normalizedComponentId = componentId.Id.ToLowerInvariant();
        return $"{normalizedComponentId}.{ComponentAtom}@{Domain}";
    }
}
