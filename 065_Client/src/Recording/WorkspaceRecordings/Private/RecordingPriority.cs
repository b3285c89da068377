namespace Client.Recording.WorkspaceRecordings.Private
{
    using Configuration.Rules.RuleHandling.Data;
    using WindowsClientApi.Services.RuleHandling;

    public static class RecordingPriority
    {
        /// <summary>
        /// A higher value means a higher-ranked recording; manual recordings rank highest.
        /// </summary>
        public static int GetPriority(RuleInfoViewModel recordingRuleInfo)
        {
            // A null rule info maps to Unknown, so it shares the default rank with unlisted rule types.
            switch (recordingRuleInfo?.RuleType ?? RuleType.Unknown)
            {
                case RuleType.Manual:
                    return 50;

                // Recordings by a rule's action (evidence marking, video recording) rank next.
                case RuleType.Rule:
                    return 40;

                // Time-profile (scheduled) recordings; the contract has no separate on-schedule kind.
                case RuleType.Scheduled:
                    return 30;

                default:
                    return 0;
            }
        }
    }
}
