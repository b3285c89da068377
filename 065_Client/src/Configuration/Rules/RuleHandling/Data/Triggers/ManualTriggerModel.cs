using System;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Cameras;
using System.Collections.Generic;
using System.Linq;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Client.Configuration.Rules.ButtonHandling;
    using Telvonex.Core.Logging;
    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling.Triggers;
    using Telvonex.ClientCommunication.Prism;
    using Client.Common.Cache.Cameras;
    using System.Globalization;

    /// <summary>
    /// Represents the data structure for the manual trigger.
    /// </summary>
    public class ManualTriggerModel : TriggerModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManualTriggerModel"/> class.
        /// </summary>
        /// <param name="serverId">The Server id.</param>
        public ManualTriggerModel(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualTriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public ManualTriggerModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.ButtonClick)
        {
            // The lists start empty so Clone and Copy can enumerate them without a null check.
            // ButtonConfiguration is not set here and must be assigned before Description, Clone
            // or Copy are used.
            this.ButtonCameraBindingUpdates = new List<ButtonCameraBindingUpdate>();
            this.ButtonMapBindingUpdates = new List<ButtonMapBindingUpdate>();
        }

        /// <summary>
        /// Gets or sets the camera identifier of the button that was copied (if the user pressed "copy" for the button).
        /// </summary>
        public int? CopiedButtonId
        {
            // Only Copy fills this, from the source's ButtonConfiguration.Id. Clone carries the
            // existing value over unchanged.
            get => this.Get<int?>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the button configuration.
        /// </summary>
        public ButtonConfiguration ButtonConfiguration
        {
            get => this.Get<ButtonConfiguration>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the list of button camera binding IDs that are to be updated to match the trigger.
        /// </summary>
        public IEnumerable<ButtonCameraBindingUpdate> ButtonCameraBindingUpdates
        {
            get => this.Get<IEnumerable<ButtonCameraBindingUpdate>>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button camera bindings are updated and need to be saved.
        /// </summary>
        public bool IsCameraBindingsUpdated { get; set; }

        /// <summary>
        /// Gets or sets the list of button map binding IDs that are to be updated to match the trigger.
        /// </summary>
        public IEnumerable<ButtonMapBindingUpdate> ButtonMapBindingUpdates
        {
            get => this.Get<IEnumerable<ButtonMapBindingUpdate>>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button map bindings are updated and need to be saved.
        /// </summary>
        public bool IsMapBindingsUpdated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the manual trigger is triggered on toggled event or untoggled.
        /// </summary>
        public bool TriggerOnToggled
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                // A plain button is described by its label only. A toggle button uses both the
                // label and the untoggle label.
                if (!this.ButtonConfiguration.IsToggleButton)
                {
                    return string.Format(CultureInfo.InvariantCulture, Properties.Resources.ManualTrigger_Description, this.ButtonConfiguration.Label);
                }

                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.ManualTrigger_Description_Toggle, this.ButtonConfiguration.Label, this.ButtonConfiguration.UntoggleLabel);
            }
        }

        /// <summary>
        /// Binding updates are cloned item by item into new lists, so changing the clone's lists
        /// leaves this model's lists as they are. Id and Version are kept. The two plain
        /// Is...Updated flags are set explicitly because they are not stored through Get and Set.
        /// </summary>
        public override object Clone()
        {
            var cameraButtons = new List<ButtonCameraBindingUpdate>(
                this.ButtonCameraBindingUpdates.Select(b => b.Clone() as ButtonCameraBindingUpdate));

            var mapButtons = new List<ButtonMapBindingUpdate>(
                this.ButtonMapBindingUpdates.Select(b => b.Clone() as ButtonMapBindingUpdate));

            var model = new ManualTriggerModel(this.Id, this.Version, this.ServerId)
            {
                ButtonConfiguration = this.ButtonConfiguration.Clone(),
                TriggerOnToggled = this.TriggerOnToggled,
                ButtonCameraBindingUpdates = cameraButtons,
                ButtonMapBindingUpdates = mapButtons,
                IsCameraBindingsUpdated = this.IsCameraBindingsUpdated,
                IsMapBindingsUpdated = this.IsMapBindingsUpdated,
                CopiedButtonId = this.CopiedButtonId,
            };

            return model;
        }

        /// <summary>
        /// Drops Id and Version and uses Copy rather than Clone on the button configuration and the
        /// bindings. The source button's Id is recorded in CopiedButtonId so the copied button can
        /// be traced to its origin.
        /// </summary>
        public override object Copy()
        {
            var cameraButtons = new List<ButtonCameraBindingUpdate>(
                this.ButtonCameraBindingUpdates.Select(b => b.Copy() as ButtonCameraBindingUpdate));

            var mapButtons = new List<ButtonMapBindingUpdate>(
                this.ButtonMapBindingUpdates.Select(b => b.Copy() as ButtonMapBindingUpdate));

            var model = new ManualTriggerModel(null, null, this.ServerId)
            {
                ButtonConfiguration = this.ButtonConfiguration.Copy(),
                TriggerOnToggled = this.TriggerOnToggled,
                ButtonCameraBindingUpdates = cameraButtons,
                ButtonMapBindingUpdates = mapButtons,
                IsCameraBindingsUpdated = this.IsCameraBindingsUpdated,
                IsMapBindingsUpdated = this.IsMapBindingsUpdated,
                CopiedButtonId = this.ButtonConfiguration.Id,
            };

            return model;
        }
    }
}
