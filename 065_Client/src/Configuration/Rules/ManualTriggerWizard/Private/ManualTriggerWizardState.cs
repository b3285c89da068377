using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// What the manual trigger wizard's pages have chosen so far: a new or an existing button, the
    /// button's setup and the cameras and maps it is bound to.
    /// </summary>
    internal class ManualTriggerWizardState
    {
        public IEnumerable<ButtonConfiguration> ButtonConfigurations { get; set; }

        public bool UseExisting { get; set; }

        public ServerId SelectedServerId { get; set; }

        /// <summary>
        /// Null for a button not saved yet.
        /// </summary>
        public int? ButtonId { get; set; }

        public int ButtonVersion { get; set; }

        public string Label { get; set; }

        public string ToolTip { get; set; }

        public bool IsToggleButton { get; set; }

        public string UntoggleLabel { get; set; }

        public ButtonState ButtonState { get; set; }

        public bool TriggerOnUntoggle { get; set; }

        public IEnumerable<ButtonCameraBindingUpdate> CameraBindings { get; set; }

        public bool IsCameraBindingsUpdated { get; set; }

        public IEnumerable<ButtonMapBindingUpdate> MapBindings { get; set; }

        public bool IsMapBindingsUpdated { get; set; }
    }
}
