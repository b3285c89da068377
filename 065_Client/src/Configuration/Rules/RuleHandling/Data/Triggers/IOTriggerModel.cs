/*
 * Models a rule trigger that fires when an IO port enters a given state. It holds both a port id
 * and, once resolved, the port itself, and every property goes through the base class's Get and
 * Set. The converter fills only PortId, so while Port is null, Description logs a warning and
 * falls back to a missing-information text. Clone and Copy keep PortId equal to the port's Id
 * whenever a port is present, and they differ only in whether Id and Version are kept.
 */
using System;
using System.Globalization;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Configuration.IO.Data;
using Client.Properties;

using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class IOTriggerModel: TriggerModel
    {
        #region Properties

        /// <summary>The Id of the port that the trigger is referring to</summary>
        public int? PortId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        /// <summary>Port that the trigger is referring to</summary>
        /// <remarks>
        /// It's either initially loaded, or identified using the <see cref="PortId"/>.
        /// </remarks>
        public IOPortModel Port
        {
            get { return Get<IOPortModel>(); }
            set { Set(value); }
        }

        /// <summary>The state that the referred port must enter before triggering</summary>
        public IOState TriggerState
        {
            get { return Get<IOState>(); }
            set { Set(value); }
        }

        /// <summary>Time after trigger is considered "trigger ended" event.</summary>
        public TimeSpan Hysteresis
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public override string Description
        {
            get
            {
                if (Port == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Resources.IOTrigger_Description_MissingInformation;
                }
                // Formatted with the invariant culture, using the port's description and the
                // port's own wording for TriggerState.
                return string.Format(CultureInfo.InvariantCulture, Resources.IOTrigger_Description, this.Port.Description, this.Port.GetStateAsElaborateString(TriggerState));
            }
        }
        #endregion

        public IOTriggerModel(int? id, int? version, ServerId serverId) : base(id, version, serverId, TriggerType.StateBased)
        {
            Port = null;
            // A new trigger starts with port id 0, no port and zero hysteresis.
            PortId = 0;
            Hysteresis = TimeSpan.FromSeconds(0);
        }

        public override object Clone()
        {
            var clone = new IOTriggerModel(Id, Version, ServerId);

            // When a port is present, its Id takes precedence over the stored PortId, so the
            // clone's PortId always matches its port. The port itself is cloned, not shared.
            if (Port != null)
            {
                clone.Port = (IOPortModel) Port.Clone();
                clone.PortId = Port.Id;
            }
            else
            {
                clone.PortId = PortId;
            }

            clone.TriggerState = TriggerState;
            clone.Hysteresis = Hysteresis;
            
            return clone;
        }

        public override object Copy()
        {
            // Same as Clone, except that Id and Version are null, which gives a trigger with no
            // database identity.
            var clone = new IOTriggerModel(null, null, ServerId);

            if (Port != null)
            {
                clone.Port = (IOPortModel) Port.Clone();
                clone.PortId = Port.Id;
            }
            else
            {
                clone.PortId = PortId;
            }

            clone.TriggerState = TriggerState;
            clone.Hysteresis = Hysteresis;

            return clone;
        }
    }
}
