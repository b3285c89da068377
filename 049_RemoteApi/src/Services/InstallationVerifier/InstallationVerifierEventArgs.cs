/*
 * Event data reporting a verifier run: its phases, the latest run time, whether it is running, its
 * progress and its state. The constructor sets everything except Progress, which stays 0 until
 * assigned, and every member has a public setter. ToString renders the whole object as text, one
 * value per line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [DataContract]
    public class InstallationVerifierEventArgs : ServerEventArgs
    {
        public InstallationVerifierEventArgs(IList<InstallationVerifierTestPhaseDto> testPhases, DateTime? latestRun, bool isRunning, InstallationVerifierState state)
        {
            TestPhases = testPhases;
            LatestRun = latestRun;
            IsRunning = isRunning;
            State = state;
        }

        [DataMember]
        public IList<InstallationVerifierTestPhaseDto> TestPhases { get; set; }
        [DataMember]
        public DateTime? LatestRun { get; set; }
        [DataMember]
        public bool IsRunning { get; set; }
        [DataMember]
        public int Progress { get; set; }
        [DataMember]
        public InstallationVerifierState State { get; set; }

        /// <summary>
        /// Formats with the invariant culture so numbers and LatestRun look the same on every
        /// machine; a null LatestRun prints as an empty value after "LatestRun: ".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "IsRunning: {0}", IsRunning));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Progress: {0}", Progress));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "LatestRun: {0}", LatestRun));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "State: {0}", State));
            // TestPhases must be non-null, since both Any and the loop read it; with an empty list
            // the header is skipped and only the four summary lines appear.
            if (TestPhases.Any())
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "TestPhases:"));
            }

            // Each phase adds six lines, so three phases give 4 + 1 + 18 = 23 lines in all.
            foreach (var step in TestPhases)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "type: {0}", step.StepType));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "id: {0}", step.StepId));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "state: {0}", step.State));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "order: {0}", step.Order));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "progress: {0}", step.Progress));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "IsIndeterminateProgress: {0}", step.IsIndeterminateProgress));
            }
            return sb.ToString();
        }
    }
}
