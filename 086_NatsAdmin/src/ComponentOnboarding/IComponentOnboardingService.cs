using NatsAdmin.Common;

namespace NatsAdmin.ComponentOnboarding;

/// <summary>
/// Onboards the required components at start, then answers sync components requests until stopped.
/// </summary>
interface IComponentOnboardingService : ILongRunningService
{
}
