using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    /// <summary>
    /// One kind of trigger offered in the add trigger dialog. Component trigger groups carry their component and
    /// group id.
    /// </summary>
    public class TriggerListItemData : ViewModelBase
    {
        public TriggerListItemData(
            TriggerType triggerType,
            string key,
            string name,
            string description,
            string telemetryName,
            string longDescription,
            string componentId = null,
            string componentTriggerGroupId = null)
        {
            TriggerType = triggerType;
            Key = key;
            Name = name;
            Description = description;
            TelemetryName = telemetryName;
            LongDescription = longDescription;
            ComponentId = componentId;
            ComponentTriggerGroupId = componentTriggerGroupId;
            IsEnabled = true;
            IsVisible = true;
        }

        public TriggerType TriggerType { get; }

        /// <summary>The item's key (also its automation id).</summary>
        public string Key { get; }

        public string Name { get; }

        /// <summary>Short text under the name, e.g. why the item can't be picked; null: none.</summary>
        public string Description { get; }

        public string TelemetryName { get; }

        public string LongDescription { get; }

        public string ComponentId { get; }

        public string ComponentTriggerGroupId { get; }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
