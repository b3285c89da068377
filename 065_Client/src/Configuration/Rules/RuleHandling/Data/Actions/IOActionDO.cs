using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Devices.IO.Data;
using Client.Properties;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Represents a rule action that triggers an output port.
    /// </summary>
    public class IOActionDO : ActionDO
    {
        /// <summary>
        /// Identifies the <see cref="PortId"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PortIdProperty =
            DependencyProperty.Register("PortId",
            typeof(int?),
            typeof(IOActionDO));

        /// <summary>
        /// Identifies the <see cref="Port"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PortProperty =
            DependencyProperty.Register("Port",
            typeof(IOPortDO),
            typeof(IOActionDO));

        /// <summary>
        /// Identifies the <see cref="NewState"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NewStateProperty =
            DependencyProperty.Register("NewState", typeof(IOStateDto), typeof(IOActionDO));

        /// <summary>
        /// Identifies the <see cref="IsPulse"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPulseProperty =
            DependencyProperty.Register("IsPulse", typeof(bool), typeof(IOActionDO));

        /// <summary>
        /// Identifies the <see cref="IsTimedPulse"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsTimedPulseProperty =
            DependencyProperty.Register("IsTimedPulse", typeof(bool), typeof(IOActionDO));

        /// <summary>
        /// Identifies the <see cref="PulseLength"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PulseLengthProperty =
            DependencyProperty.Register("PulseLength", typeof(int), typeof(IOActionDO));

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="IOActionDO"/> class.
        /// </summary>
        /// <param name="id">The id of the I/O action.</param>
        /// <param name="version">The version of the I/O action.</param>
        /// <param name="serverId">The id of the server that the I/O action is located.</param>
        public IOActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.IO)
        {
            // These local values override the registered type defaults. A new action starts as a
            // non-pulsed switch to Open with PulseLength 10, so turning on a timed pulse already
            // has a length.
            IsPulse = false;
            IsTimedPulse = false;
            PulseLength = 10;
            NewState = IOStateDto.Open;
            // Port and PortId are separate properties and are not kept in step here. The converter
            // sends Port.Id but fills only PortId on the way back.
            Port = null;
            PortId = null;
        }

        #endregion

        /// <summary>
        /// Gets or sets the output port id.
        /// </summary>
        public int? PortId
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (int?)GetValue(PortIdProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(PortIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the output port.
        /// </summary>
        public IOPortDO Port
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (IOPortDO)GetValue(PortProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(PortProperty, value); }
        }

        /// <summary>
        /// Gets or sets the new state of the port.
        /// </summary>
        public IOStateDto NewState
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (IOStateDto)GetValue(NewStateProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(NewStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the port should trigger a port .
        /// </summary>
        public bool IsPulse
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (bool)GetValue(IsPulseProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(IsPulseProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the port will pulse for a limited amount 
        /// of time or until the rule being false.
        /// </summary>
        public bool IsTimedPulse
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (bool)GetValue(IsTimedPulseProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(IsTimedPulseProperty, value); }
        }

        /// <summary>
        /// Gets or sets the pulse length for ports using a limited time pulse.
        /// </summary>
        public int PulseLength
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (int)GetValue(PulseLengthProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(PulseLengthProperty, value); }
        }

        /// <summary>
        /// Gets the description of the rule.
        /// </summary>
        public override string Description
        {
            get
            {
                // A missing or disabled port gives a fixed text and logs a warning every time
                // Description is read, rather than throwing.
                if (Port == null || Port.IsEnabled == false)
                {
                    Log.Warn("Displaying incomplete data");
                    return Resources.IOAction_Description_MissingInformation;
                }

                string description;
                // Three forms exist: no pulse, pulse until the rule is false, and timed pulse.
                // IsTimedPulse is ignored when IsPulse is false, and PulseLength appears only in
                // the timed form.
                if (IsPulse)
                {
                    if (IsTimedPulse)
                    {
                        description = string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.IOAction_Description_Pulse,
                            Port.Name,
                            Port.GetStateAsElaborateString(NewState),
                            PulseLength);
                    }
                    else
                    {
                        description = string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.IOAction_Description_Pulse_Event,
                            Port.Name,
                            Port.GetStateAsElaborateString(NewState));
                    }
                }
                else
                {
                    description = string.Format(
                        CultureInfo.CurrentCulture,
                         Resources.IOAction_Description_NoPulse,
                         Port.Name,
                         Port.GetStateAsElaborateString(NewState));
                }

                return description;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We are not interested in validating the arguments of this method, we only care of overwritting the default behaviour of Clone.")]
        public override object Clone()
        {
            // Port is cloned so the copy does not share the port object; PortId is copied as it
            // stands, even if it differs from Port.Id.
            return new IOActionDO(Id, Version, ServerId)
            {
                PortId = PortId, 
                Port = Port != null ? Port.Clone() as IOPortDO : null, 
                NewState = NewState, 
                IsPulse = IsPulse, 
                IsTimedPulse = IsTimedPulse, 
                PulseLength = PulseLength
            };
        }
    }
}
