/*
 * Holds the settings of a rule trigger that fires from a button. The settings are a button
 * configuration, camera and map binding updates, and a toggle flag, all kept as WPF dependency
 * properties so dialogs can bind to them. Description builds a one-line summary from the button
 * labels. Clone returns a separate copy with its own button configuration and binding updates, so
 * a dialog can edit the copy and leave the original unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.ManualTriggerWizard;
using Client.Configuration.Rules.ButtonHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using System.Globalization;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class ManualTriggerDO : TriggerDO
    {
        /// <summary>
        /// Passes null id and version, which marks a trigger that has not been stored yet.
        /// </summary>
        public ManualTriggerDO(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        public ManualTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.ManualTrigger)
        {
        }

        public ButtonConfiguration ButtonConfiguration
        {
            get
            {
                return (ButtonConfiguration)GetValue(ButtonConfigurationProperty);
            }
            set
            {
                SetValue(ButtonConfigurationProperty, value);
            }
        }

        public IEnumerable<ButtonCameraBindingUpdate> ButtonCameraBindingUpdates
        {
            get
            {
                return (IEnumerable<ButtonCameraBindingUpdate>)GetValue(ButtonCameraBindingUpdatesProperty);
            }
            set
            {
                SetValue(ButtonCameraBindingUpdatesProperty, value);
            }
        }

        /// <summary>
        /// This is a plain auto-property, not a dependency property, so changing it raises no
        /// change notification. Clone copies it along with the collections it describes.
        /// </summary>
        public bool IsCameraBindingsUpdated { get; set; }

        public IEnumerable<ButtonMapBindingUpdate> ButtonMapBindingUpdates
        {
            get
            {
                return (IEnumerable<ButtonMapBindingUpdate>)GetValue(ButtonMapBindingUpdatesProperty);
            }
            set
            {
                SetValue(ButtonMapBindingUpdatesProperty, value);
            }
        }

        public bool IsMapBindingsUpdated { get; set; }

        public bool TriggerOnToggled
        {
            get
            {
                return (bool)GetValue(TriggerOnToggledProperty);
            }
            set
            {
                SetValue(TriggerOnToggledProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so the default is false.
        /// </summary>
        public static readonly DependencyProperty TriggerOnToggledProperty =
            DependencyProperty.Register("TriggerOnToggled", typeof(bool), typeof(ManualTriggerDO));

        public static readonly DependencyProperty ButtonConfigurationProperty =
            DependencyProperty.Register("ButtonConfiguration", typeof(ButtonConfiguration), typeof(ManualTriggerDO));

        public static readonly DependencyProperty ButtonCameraBindingUpdatesProperty =
            DependencyProperty.Register("ButtonCameraBindingUpdates", typeof(IEnumerable<ButtonCameraBindingUpdate>), typeof(ManualTriggerDO));

        public static readonly DependencyProperty ButtonMapBindingUpdatesProperty =
            DependencyProperty.Register("ButtonMapBindingUpdates", typeof(IEnumerable<ButtonMapBindingUpdate>), typeof(ManualTriggerDO));

        public override string Description
        {
            get
            {
                // ButtonConfiguration must be set before Description is read. The toggle format
                // takes two arguments, Label then UntoggleLabel, and the other format takes only
                // Label.
                if (ButtonConfiguration.IsToggleButton)
                {
                    return string.Format(CultureInfo.InvariantCulture, Properties.Resources.ManualTrigger_Description_Toggle, ButtonConfiguration.Label, ButtonConfiguration.UntoggleLabel);
                }
                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.ManualTrigger_Description, ButtonConfiguration.Label);
            }
        }

        public override object Clone()
        {
            // Both update collections must be non-null or Select throws. Wrapping the clones in a
            // List runs the lazy Select once. Without it, every enumeration of the copy would make
            // new clones, and edits made to the items would be lost.
            List<ButtonCameraBindingUpdate> buttonCameraBindingUpdates = new List<ButtonCameraBindingUpdate>(ButtonCameraBindingUpdates.Select(b => b.Clone()));
            List<ButtonMapBindingUpdate> buttonMapBindingUpdates = new List<ButtonMapBindingUpdate>(ButtonMapBindingUpdates.Select(b => b.Clone()));

            // Id and Version carry over, so the copy still refers to the same stored trigger.
            return new ManualTriggerDO(Id, Version, ServerId)
            {
                ButtonConfiguration = ButtonConfiguration.Clone(),
                TriggerOnToggled = TriggerOnToggled,
                ButtonCameraBindingUpdates = buttonCameraBindingUpdates,
                ButtonMapBindingUpdates = buttonMapBindingUpdates,
                IsCameraBindingsUpdated = IsCameraBindingsUpdated,
                IsMapBindingsUpdated = IsMapBindingsUpdated
            };
        }
    }
}
