namespace Client.Management.DeviceConfiguration.Private.UI.ActionRulesList
{
    using System;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

    /// <summary>
    /// An action rule of the list, with the box the user ticks to take it along.
    /// </summary>
    internal class ActionRuleViewModel : ViewModelBase
    {
        private bool isChecked;

        public ActionRuleViewModel(ActionRuleDto actionRule)
        {
            ActionRule = actionRule;
        }

        /// <summary>
        /// Raised when IsChecked changes.
        /// </summary>
        public event EventHandler CheckedChanged;

        public ActionRuleDto ActionRule { get; private set; }

        public string Name => ActionRule.Name;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (Set(ref isChecked, value))
                {
                    CheckedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
