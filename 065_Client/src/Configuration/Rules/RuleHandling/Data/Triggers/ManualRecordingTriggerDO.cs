using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers {

    /// <summary>
    /// Trigger based on manual recording.
    /// </summary>
    internal class ManualRecordingTriggerDO : TriggerDO {

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public ManualRecordingTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.StartManualRecording) { }

        /// <summary>
        /// Returns the description of the trigger.
        /// </summary>
        public override string Description {
            // The description is a fixed resource text, since this trigger has no settings.
            get { return Properties.Resources.ManualRecordingTriggerDescription; }
        }

        /// <summary>
        /// Returns a clone of the object.
        /// </summary>
        /// <returns>The clone.</returns>
        public override object Clone() {
            // Only id, version and server are copied, as this trigger holds no other state.
            return new ManualRecordingTriggerDO(Id, Version, ServerId);
        }
    }
}
