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
            // A null rule info maps to 0, so it shares the default rank with unlisted rule types.
            switch (recordingRuleInfo?.RuleType ?? 0)
            {
                case RuleType.Manual:
                    return 50;

                // Evidence marking and video-recording actions rank equally.
                case RuleType.RuleAction_MarkEvidence:
                    return 40;

                case RuleType.RuleAction_RecordVideo:
                    return 40;

                case RuleType.TimeProfile:
                    return 30;

                case RuleType.OnScheduleRecording:
                    return 20;

                default:
                    return 0;
            }
        }
    }
}
