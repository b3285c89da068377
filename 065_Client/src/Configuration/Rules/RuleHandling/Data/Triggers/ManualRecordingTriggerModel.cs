/*
 * Rule trigger for manual recording with no settings beyond storage Id, Version and server; its
 * description is a fixed resource text.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    /// <summary>
    /// Represents the data structure for the manual recording trigger model.
    /// </summary>
    internal class ManualRecordingTriggerModel : TriggerModel
    {
        public ManualRecordingTriggerModel(
            int? id,
            int? version,
            ServerId serverId)
            : base(id, version, serverId, TriggerType.ManualRecording)
        {
        }

        public override string Description
        {
            // Fixed text, independent of any state of the trigger.
            get { return Properties.Resources.Manual; }
        }

        public override object Clone()
        {
            var model = new ManualRecordingTriggerModel(this.Id, this.Version, this.ServerId);

            return model;
        }

        public override object Copy()
        {
            // Null Id and Version give an unsaved trigger on the same server, whereas Clone keeps
            // them.
            var model = new ManualRecordingTriggerModel(null, null, this.ServerId);

            return model;
        }
    }
}
