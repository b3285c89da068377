/*
 * One phase of a verifier run. Its id, type and order are fixed at construction, while State and
 * Progress can be updated as the run proceeds.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [DataContract]
    public class InstallationVerifierTestPhaseDto
    {
        public InstallationVerifierTestPhaseDto(InstallationVerifierStepTypeId stepId, InstallationVerifierStepType stepType, int order, int progress, InstallationVerifierState state)
        {
            StepId = stepId;
            StepType = stepType;
            Order = order;
            Progress = progress;
            State = state;
        }

        [DataMember]
        public InstallationVerifierStepTypeId StepId { get; private set; }

        [DataMember]
        public InstallationVerifierStepType StepType { get; private set; }

        [DataMember]
        public int Order { get; private set; }

        [DataMember]
        public InstallationVerifierState State { get; set; }

        [DataMember]
        public int Progress { get; set; }

        /// <summary>
        /// Computed from StepType and State rather than stored: true only for a Report step whose
        /// State is Running, so it changes as State is updated.
        /// </summary>
        [DataMember]
        public bool IsIndeterminateProgress
        {
            get { return StepType == InstallationVerifierStepType.Report && State == InstallationVerifierState.Running; }
        }
    }
}
