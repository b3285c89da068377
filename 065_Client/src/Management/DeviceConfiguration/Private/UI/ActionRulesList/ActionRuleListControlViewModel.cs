namespace Client.Management.DeviceConfiguration.Private.UI.ActionRulesList
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Backs the action rule list: select-all follows the rules' boxes (null when only some are ticked), and any
    /// change of a box or of the removal choice counts as a change.
    /// </summary>
    internal class ActionRuleListControlViewModel : ViewModelBase, IActionRuleListControlViewModel
    {
        private IEnumerable<ActionRuleViewModel> actionRuleViewModels = new List<ActionRuleViewModel>();
        private bool removeExistingActionRules;
        private bool? isSelectAllChecked = false;
        private bool hasChanges;
        private bool hasActionRules;
        private string informationMessage;
        private bool updatingChecks;

        public IEnumerable<ActionRuleViewModel> ActionRuleViewModels
        {
            get { return actionRuleViewModels; }
            set
            {
                foreach (var viewModel in actionRuleViewModels)
                {
                    viewModel.CheckedChanged -= OnCheckedChanged;
                }

                actionRuleViewModels = value.ToList();
                foreach (var viewModel in actionRuleViewModels)
                {
                    viewModel.CheckedChanged += OnCheckedChanged;
                }

                OnPropertyChanged();
                UpdateSelectAll();
            }
        }

        public bool RemoveExistingActionRules
        {
            get { return removeExistingActionRules; }
            set
            {
                if (Set(ref removeExistingActionRules, value))
                {
                    HasChanges = true;
                }
            }
        }

        public bool? IsSelectAllChecked
        {
            get { return isSelectAllChecked; }
            set
            {
                if (!Set(ref isSelectAllChecked, value) || value == null)
                {
                    return;
                }

                updatingChecks = true;
                foreach (var viewModel in actionRuleViewModels)
                {
                    viewModel.IsChecked = value.Value;
                }

                updatingChecks = false;
                HasChanges = true;
            }
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            set { Set(ref hasChanges, value); }
        }

        public bool HasActionRules
        {
            get { return hasActionRules; }
            set { Set(ref hasActionRules, value); }
        }

        public string InformationMessage
        {
            get { return informationMessage; }
            set { Set(ref informationMessage, value); }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (updatingChecks)
            {
                return;
            }

            HasChanges = true;
            UpdateSelectAll();
        }

        private void UpdateSelectAll()
        {
            var checkedCount = actionRuleViewModels.Count(viewModel => viewModel.IsChecked);
            bool? selectAll = checkedCount == 0 ? false : checkedCount == actionRuleViewModels.Count() ? true : (bool?)null;
            Set(ref isSelectAllChecked, selectAll, nameof(IsSelectAllChecked));
        }
    }
}
