/*
 * A rule-handling data object for an HTTPS trigger. It adds a name and a hysteresis span to the
 * base trigger fields and always fixes the trigger type to Https.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using CA.Core.Properties;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class HttpsTriggerDO : TriggerDO
    {
        public HttpsTriggerDO(int? id, int? version, ServerId serverId) : base(id,
            version,
            serverId,
            TriggerType.Https)
        {
        }

        public string TriggerName { get; set; }
        public TimeSpan Hysteresis { get; set; }

        /// <summary>
        /// Computed on each access, so it reflects the current TriggerName.
        /// </summary>
        public override string Description =>
            Properties.Resources.RuleHandling_HttpsTriggerDescription.FormatUI(TriggerName);

        /// <summary>
        /// The copy gets the same id, version and server, and both properties are copied over. The
        /// trigger type comes from the constructor again.
        /// </summary>
        public override object Clone()
        {
            return new HttpsTriggerDO(Id, Version, ServerId)
            {
                TriggerName = TriggerName,
                Hysteresis = Hysteresis
            };
        }
    }
}
