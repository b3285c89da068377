/*
 * Holds the settings of a rule action that sets a digital I/O port to a new state, either as a
 * steady level or as a pulse, optionally timed by PulseLength. The port is kept both as a model
 * (Port) and as an id (PortId), and assigning a non-null Port also updates PortId. Description
 * reads the port model to build its text, so it needs Port to be set and enabled. Clone and Copy
 * both clone the port model, and Copy clears Id and Version.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Configuration.IO;
using Client.Configuration.IO.Data;
using Client.Properties;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class IOActionModel : ActionModel
    {
        public IOActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.SetDigitalIoPortState)
        {
            this.IsPulse = false;
            this.IsTimedPulse = false;
            // The defaults are no pulse, a pulse length of 10, new state Low, and no port.
            this.PulseLength = 10;
            this.NewState = IOState.Low;
            this.Port = null;
            // PortId is cleared explicitly because assigning a null Port on the previous line
            // leaves PortId unchanged.
            this.PortId = null;
        }

        public int? PortId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public IOPortModel Port
        {
            get { return Get<IOPortModel>(); }
            // Only a non-null port writes its Id into PortId; setting Port to null keeps the
            // previous PortId.
            set { Set(value); if (value != null) { this.PortId = value.Id; } }
        }

        public IOState NewState
        {
            get { return Get<IOState>(); }
            set { Set(value); }
        }

        public bool IsPulse
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsTimedPulse
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int PulseLength
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public override string Description
        {
            get
            {
                // A missing or disabled port logs a warning and returns the missing-information
                // text, so the branches below can use Port without a null check.
                if (this.Port == null || !this.Port.IsEnabled)
                {
                    Log.Warn("Displaying incomplete data");
                    return Resources.IOAction_Description_MissingInformation;
                }

                string stateString;


                // IsTimedPulse is consulted only when IsPulse is true. Only the timed-pulse text
                // includes PulseLength, as its third argument.
                if (this.IsPulse)
                {
                    if (this.IsTimedPulse)
                    {
                        stateString = string.Format(CultureInfo.CurrentCulture, Resources.IOAction_Description_Pulse,
                                                    this.Port.Description, this.Port.GetStateAsElaborateString(NewState), this.PulseLength);
                    }
                    else
                    {
                        stateString = string.Format(CultureInfo.CurrentCulture, Resources.IOAction_Description_Pulse_Event,
                                                    this.Port.Description, this.Port.GetStateAsElaborateString(NewState));
                    }
                }
                else
                {
                    stateString = string.Format(CultureInfo.CurrentCulture, Resources.IOAction_Description_NoPulse,
                                                      this.Port.Description, this.Port.GetStateAsElaborateString(NewState));
                }

                return stateString;
            }
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override object Clone()
        {
            // In the initializer PortId is assigned before Port, so when the port is non-null the
            // Port setter overwrites PortId with the Id of the cloned port.
            return new IOActionModel(Id, Version, ServerId)
            {
                PortId = this.PortId,
                Port = this.Port != null ? this.Port.Clone() as IOPortModel : null,
                NewState = this.NewState,
                IsPulse = this.IsPulse,
                IsTimedPulse = this.IsTimedPulse,
                PulseLength = this.PulseLength,
            };
        }

        public override object Copy()
        {
            return new IOActionModel(null, null, ServerId)
            {
                PortId = this.PortId,
                Port = this.Port != null ? this.Port.Clone() as IOPortModel : null,
                NewState = this.NewState,
                IsPulse = this.IsPulse,
                IsTimedPulse = this.IsTimedPulse,
                PulseLength = this.PulseLength,
            };
        }
    }
}
