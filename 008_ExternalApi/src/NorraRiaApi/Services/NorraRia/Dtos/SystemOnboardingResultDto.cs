/*
 * Holds the outcome of onboarding a system: the Vms address and id, plus a success flag, all set
 * once in the constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace ExternalApi.NorraRiaApi.Services.NorraRia.Dtos
{
    public class SystemOnboardingResultDto
    {
        /// <summary>
        /// Because of these suppressions, the Vms address stays a raw string and is never parsed or
        /// validated.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1054", Justification = "VmsUri needs to be a string")]
        public SystemOnboardingResultDto(string vmsUri, string vmsId, bool onboardingSucceeded)
        {
            VmsUri = vmsUri;
            VmsId = vmsId;
            OnboardingSucceeded = onboardingSucceeded;
        }

        [SuppressMessage("Microsoft.Design", "CA1056", Justification = "VmsUri needs to be a string")]
        public string VmsUri { get; }
        public string VmsId { get; }
        public bool OnboardingSucceeded { get; }
    }
}
