using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    /// <summary>
    /// One kind of action offered in the select actions dialog. Component action groups carry their release status.
    /// </summary>
    public class ActionListItemData : ViewModelBase
    {
        public ActionListItemData(
            ActionType actionType,
            string key,
            string name,
            string description,
            string telemetryName,
            string longDescription,
            string status = null,
            bool isEnabled = true)
        {
            ActionType = actionType;
            Key = key;
            Name = name;
            Description = description;
            TelemetryName = telemetryName;
            LongDescription = longDescription;
            Status = status;
            IsEnabled = isEnabled;
        }

        public ActionType ActionType { get; }

        /// <summary>The item's key (also its automation id).</summary>
        public string Key { get; }

        public string Name { get; }

        public string Description { get; }

        public string TelemetryName { get; }

        public string LongDescription { get; }

        /// <summary>The release status shown beside a component action group (e.g. Beta); null: none.</summary>
        public string Status { get; }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
