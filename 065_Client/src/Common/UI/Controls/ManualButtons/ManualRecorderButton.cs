using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.ManualButtons
{
    /// <summary>
    /// Wrapper control used to style a <see cref="ToggleButton"/> to a manual recorder button style.
    /// </summary>
    public class ManualRecorderButton : ToggleButton
    {
        /// <summary>
        /// The fixed id lets UI automation find this button. Every instance gets the same id, so it
        /// is not unique when more than one is shown.
        /// </summary>
        private const string AutomationId = "manual_recorder_button_control";

        /// <summary>
        /// The dependency property for access to the status.
        /// </summary>
        public static readonly DependencyProperty ManualRecorderStatusProperty = DependencyProperty.Register(
            "ManualRecorderStatus",
            typeof(RecorderStatus),
            typeof(ManualRecorderButton));

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualRecorderButton"/> class.
        /// </summary>
        public ManualRecorderButton()
        {
            // Set in the constructor so a template or style cannot leave the button without an id.
            AutomationProperties.SetAutomationId(this, AutomationId);
        }

        /// <summary>
        /// Gets or sets the status of the recorder mapped to <see cref="ManualRecorderButton"/>.
        /// </summary>
        public RecorderStatus ManualRecorderStatus
        {
            get
            {
                // With no metadata, the default is the enum's zero value.
                return (RecorderStatus)this.GetValue(ManualRecorderStatusProperty);
            }

            set
            {
                this.SetValue(ManualRecorderStatusProperty, value);
            }
        }
    }
}
