using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// Base class for a wizard page that shows other pages as tabs: the wizard data goes to and comes from
    /// every tab, and the page is valid when every tab is.
    /// </summary>
    public abstract class WizardTabPageViewModelBase<TState> : WizardPageViewModelBase<TState>
    {
        protected WizardTabPageViewModelBase(IList<IWizardPage<TState>> pages)
        {
            Pages = pages.ToList();
        }

        public IReadOnlyList<IWizardPage<TState>> Pages { get; }

        public override bool CanNavigateToNext => Pages.All(page => page.CanNavigateToNext);

        public override async Task ApplyWizardDataToPageAsync(TState wizardState, WizardDirection direction)
        {
            foreach (IWizardPage<TState> page in Pages)
            {
                await page.ApplyWizardDataToPageAsync(wizardState, direction);
            }
        }

        public override void AppendToWizardData(TState wizardState, WizardDirection direction)
        {
            foreach (IWizardPage<TState> page in Pages)
            {
                page.AppendToWizardData(wizardState, direction);
            }
        }

        protected override bool OnValidate()
        {
            bool valid = base.OnValidate();
            foreach (IWizardPage<TState> page in Pages)
            {
                valid &= page.Validate();
            }

            return valid;
        }
    }
}
