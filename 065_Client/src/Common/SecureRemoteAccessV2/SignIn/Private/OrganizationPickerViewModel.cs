/*
 * Lets the user choose one organization from a list and returns the choice as a one-time task. The
 * sign-in flow fills Organizations and awaits OrganizationSelection, and the OK command completes
 * it with the selected entry. Skip cancels the task instead when there is nothing to choose.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System.Collections.Generic;
using Client.Common.SecureRemoteAccessV2.Private;
using Telvonex.Core.Logging;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    public class OrganizationPickerViewModel
    {
        #region Private members

        /// <summary>
        /// Completes only once: with a result through OrganizationPicked, or with cancellation
        /// through Skip.
        /// </summary>
        private readonly TaskCompletionSource<Organization> selectionCompletionSource;

        #endregion

        #region Constructor

        public OrganizationPickerViewModel()
        {
            selectionCompletionSource = new TaskCompletionSource<Organization>();

            Organizations = new ConcurrentObservableCollection<Organization>();

            // OK is enabled only while an organization is selected, so a result set through the
            // command is never null.
            OkCommand = new Telvonex.UI.Mvvm.RelayCommand(OrganizationPicked, () => SelectedOrganization != null);
        }

        #endregion

        #region Public properties

        public Task<Organization> OrganizationSelection => selectionCompletionSource.Task;

        public ConcurrentObservableCollection<Organization> Organizations { get; }

        public Organization SelectedOrganization { set; get; }

        public string FilterText { set; get; }

        public ICommand OkCommand { get; }

        #endregion

        #region Public methods

        public void AddAvailableOrganizations(IReadOnlyList<Organization> organizationList)
        {
            // Replaces the list rather than adding to it, so a second call leaves only the new
            // entries.
            Organizations.Clear();
            Organizations.AddRange(organizationList);
        }

        public void Skip()
        {
            Log.Debug($"Organization picking skipped");

            selectionCompletionSource.SetCanceled();
        }

        #endregion

        #region Private methods

        private void OrganizationPicked()
        {
            Log.Info($"Organization selected, triggering completion source.");

            selectionCompletionSource.SetResult(SelectedOrganization);
        }

        #endregion
    }
}
