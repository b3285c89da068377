/*
 * Pairs the outcome of an update check with the update details; the validation service supplies
 * the details only for a new-version outcome and leaves them null otherwise.
 */
using JetBrains.Annotations;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    public class SystemUpdateCheckResult
    {
        public SystemUpdateCheckResult(SystemUpdateCheckResponse availableUpdateCheckResponse, [CanBeNull] PribeVoUpdate? pribeVoUpdateInformation = null)
        {
            AvailableUpdateCheckResponse = availableUpdateCheckResponse;
            PribeVosUpdateDetails = pribeVoUpdateInformation;
        }

        public SystemUpdateCheckResponse AvailableUpdateCheckResponse { get; }

        [CanBeNull]
        public PribeVoUpdate? PribeVosUpdateDetails { get; }
    }
}
