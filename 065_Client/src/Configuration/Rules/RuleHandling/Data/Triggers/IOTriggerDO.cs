using System;
using System.Globalization;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Configuration.Devices.IO.Data;
using Client.Properties;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers {

    /// <summary>
    /// Describes a trigger based on a IO port state change.
    /// </summary>
    public class IOTriggerDO : TriggerDO {

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public IOTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.IoStateChange) {
            // Port starts unset while PortId starts at 0, not null. The converter's initializer
            // then overwrites PortId.
            Port = null;
            // This overrides the DependencyProperty default of null for PortId.
            PortId = 0;
        }    

        #region PortId

        /// <summary>
        /// Name of the PortId property.
        /// </summary>
        public static readonly DependencyProperty PortIdProperty = DependencyProperty.Register("PortId", typeof(int?), typeof(IOTriggerDO));

        /// <summary>
        /// The id of the port used to trigger.
        /// </summary>
        public int? PortId {
            get { return (int?)GetValue(PortIdProperty); }
            set { SetValue(PortIdProperty, value); }
        }

        #endregion

        #region Port

        /// <summary>
        /// Name of the Port property.
        /// </summary>
        public static readonly DependencyProperty PortProperty = DependencyProperty.Register("Port", typeof(IOPortDO), typeof(IOTriggerDO));

        /// <summary>
        /// The port used to trigger.
        /// </summary>
        public IOPortDO Port {
            get { return (IOPortDO)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        #endregion

        #region TriggerState

        /// <summary>
        /// Name of the TriggerState property.
        /// </summary>
        public static readonly DependencyProperty TriggerStateProperty = DependencyProperty.Register("TriggerState", typeof(IOStateDto), typeof(IOTriggerDO));

        /// <summary>
        /// The state of the port that triggers the rule.
        /// </summary>
        public IOStateDto TriggerState {
            get { return (IOStateDto)GetValue(TriggerStateProperty); }
            set { SetValue(TriggerStateProperty, value); }
        }

        #endregion

        #region Hysteresis

        /// <summary>
        /// Name of the Hysteresis property.
        /// </summary>
        public static readonly DependencyProperty HysteresisProperty =
            DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(IOTriggerDO), new PropertyMetadata(TimeSpan.FromSeconds(0)));

        /// <summary>
        /// The hysteresis time.
        /// </summary>
        public TimeSpan Hysteresis {
            get { return (TimeSpan)GetValue(HysteresisProperty); }
            set { SetValue(HysteresisProperty, value); }
        }

        #endregion

        #region Description

        /// <summary>
        /// Returns the description of the trigger.
        /// </summary>
        public override string Description {
            get {
                // Port is null until resolved from PortId. The description then falls back to a
                // placeholder text and logs a warning.
                if (Port == null) {
                    Log.Warn("Displaying incomplete data");
                    return Resources.IOTrigger_Description_MissingInformation;
                }

                // The invariant culture keeps the format independent of the user's locale. The
                // state text comes from the port, since it labels the states.
                return string.Format(CultureInfo.InvariantCulture, Resources.IOTrigger_Description, Port.ElaborateDescription, Port.GetStateAsElaborateString(TriggerState));
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Returns a clone of the object.
        /// </summary>
        /// <returns>The clone.</returns>
        public override object Clone() {
            var returnValue = new IOTriggerDO(Id, Version, ServerId);
            // When a port is attached, its id wins over any stale PortId value, which keeps the
            // clone consistent with its port.
            if (Port != null) {
                // The port is deep cloned so that edits to the clone do not reach the original's
                // port.
                returnValue.Port = (IOPortDO)Port.Clone();
                returnValue.PortId = Port.Id;
            } else {
                // Without a resolved port, the unresolved id is carried over so the clone still
                // converts to the same PortId.
                returnValue.PortId = PortId;
            }
            returnValue.TriggerState = TriggerState;
            returnValue.Hysteresis = Hysteresis;
            return returnValue;
        }
        #endregion

    }
}
