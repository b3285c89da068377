/*
 * Holds an HTTPS rule trigger, made up of a trigger name and a hysteresis, and builds its
 * user-facing description from that name.
 */
using System;

using Telvonex.ClientCommunication.Servers;
using CA.Core.Properties;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class HttpsTriggerModel : TriggerModel
    {
        #region Properties

        /// <summary>Identifier of the Https Trigger.</summary>
        public string TriggerName { get; set; }

        /// <summary>Time after trigger is considered "trigger ended" event.</summary>
        public TimeSpan Hysteresis { get; set; }

        public override string Description => Resources.RuleHandling_HttpsTriggerDescription.FormatUI(TriggerName);

        #endregion

        public HttpsTriggerModel(int? id, int? version, ServerId serverId) : base(id, version, serverId, TriggerType.Https) { }

        /// <summary>
        /// Clone keeps Id and Version, so the result refers to the same stored trigger.
        /// </summary>
        public override object Clone()
        {
            return new HttpsTriggerModel(Id, Version, ServerId)
            {
                TriggerName = TriggerName,
                Hysteresis = Hysteresis,
            };
        }

        /// <summary>
        /// Copy passes null for Id and Version and keeps only the server and the settings, giving a
        /// trigger with the same settings but no database identity.
        /// </summary>
        public override object Copy()
        {
            return new HttpsTriggerModel(null, null, ServerId)
            {
                TriggerName = TriggerName,
                Hysteresis = Hysteresis,
            };
        }
    }
}
