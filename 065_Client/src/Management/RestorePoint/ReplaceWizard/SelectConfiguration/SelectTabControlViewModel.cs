/*
 * Groups the parameters page and the additional-settings page under one tab page of the replace
 * wizard, handing both to the base tab page in that order. TabIndex is kept in the view model's
 * Get/Set property store.
 */
using System.Collections.Generic;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Additional;
using Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Parameters;
using Client.Properties;

namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration
{
    internal class SelectTabControlViewModel : WizardTabPageViewModelBase<WizardState>, ISelectTabControlViewModel
    {
        public SelectTabControlViewModel(
            IParametersControlViewModel parametersControlViewModel,
            IAdditionalSettingsControlViewModel additionalSettingsControlViewModel
            )
            : base(new List<IWizardPage<WizardState>>
            {
                parametersControlViewModel,
                additionalSettingsControlViewModel
            })
        {
        }
        #region ISelectTabControlViewModel

        public int TabIndex
        {
            get { return Get<int>(nameof(TabIndex)); }
            set { Set(value, nameof(TabIndex)); }
        }
        #endregion //ISelectTabControlViewModel


        #region IWizardPage

        public override string Title
        {
            get { return Resources.ReplaceWizard_SelectConfiguration_Title; }
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // The parameters page appends its checked items to SelectedRestorePointItems rather
            // than replacing them. Emptying the list before the base call keeps items from an
            // earlier pass from piling up.
            wizardState.SelectedRestorePointItems.Clear();
            base.AppendToWizardData(wizardState, direction);
        }
        #endregion //IWizardPage
    }
}
