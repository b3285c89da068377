/*
 * View model for a list of restore point parameters, where the user checks which ones to apply.
 * Setting Parameters subscribes to each item's IsCheckedChanged event and unsubscribes from the
 * previous list. Every check change then raises NotifyAllPropertiesChanged, so SelectionText is
 * recomputed. The toggle and copy commands act on the grid selection held in SelectedItems, while
 * SelectRecommended and ClearSelection act on the whole list. Parameters must be set before
 * SelectionText, SelectRecommended or ClearSelection are used, because they iterate the field with
 * no null check.
 */
using CA.Core.Properties;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Properties;
using System.Linq;

namespace Client.Management.RestorePoint.ParameterControl
{
    public class SelectParameterListDiffControlViewModel : ViewModelBase, ISelectParameterListDiffControlViewModel
    {
        private readonly IClipboardService clipboardService;
        private readonly ObservableCollection<object> selectedItems;
        private IList<RestorePointItemViewModel> parameters;

        public SelectParameterListDiffControlViewModel(IClipboardService clipboardService)
        {
            this.clipboardService = clipboardService;
            this.selectedItems = new ObservableCollection<object>();
            this.CheckSelectedParametersCommand = new RelayCommand(this.ToggleCheckSelectedParameters);
            this.CopySelectedParametersToClipboardCommand = new RelayCommand(this.CopySelectedParameters);
            this.SelectRecommendedCommand = new RelayCommand(this.SelectRecommended);
            this.ClearSelectionCommand = new RelayCommand(this.ClearSelection);
        }

        public IList<RestorePointItemViewModel> Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                // Unsubscribes from the old items first, so that items no longer shown stop
                // triggering refreshes of this view model. The new value must not be null, because
                // the loop below iterates it directly.
                this.CleanupIsCheckedChanged();
                this.parameters = value;
                foreach (RestorePointItemViewModel parameter in this.parameters)
                {
                    parameter.IsCheckedChanged += this.ParameterOnIsCheckedChanged;
                }

                this.NotifyAllPropertiesChanged();
            }
        }

        public ICommand CheckSelectedParametersCommand { get; private set; }
        public ICommand CopySelectedParametersToClipboardCommand { get; private set; }

        public ObservableCollection<object> SelectedItems
        {
            get { return this.selectedItems; }
        }
        public ICommand SelectRecommendedCommand { get; private set; }
        public ICommand ClearSelectionCommand { get; private set; }

        public string SelectionText
        {
            get
            {
                // Counts the checked items and formats them against the total. For example, 3
                // checked out of 10 calls FormatUI(3, 10).
                int selectedParams = this.parameters.Count(param => param.IsChecked);
                return Resources.SelectParameterListDiffControll_SelectionText.FormatUI(selectedParams, this.Parameters.Count);
            }
        }

        public void SelectRecommended()
        {
            foreach (RestorePointItemViewModel parameter in this.parameters)
            {
                parameter.IsChecked = parameter.IsRecommended;
            }
        }

        private void ToggleCheckSelectedParameters()
        {
            Log.Info("ControlEvent - Toggling selected parameters");

            // SelectedItems holds plain objects, so OfType keeps only the parameter items, and
            // ToList takes a snapshot before any flags change.
            List<RestorePointItemViewModel> selectedParameters = this.SelectedItems.OfType<RestorePointItemViewModel>().ToList();
            // Unchecks only when every selected item is already checked; otherwise it checks them
            // all. With two items selected and one of them checked, both end up checked. With an
            // empty selection, All returns true but the loop has nothing to change.
            bool unchecking = selectedParameters.All(parameter => parameter.IsChecked);
            foreach (RestorePointItemViewModel parameter in selectedParameters)
            {
                parameter.IsChecked = !unchecking;
            }
        }

        private void CopySelectedParameters()
        {
            var selectedParameters = this.SelectedItems.OfType<RestorePointItemViewModel>().ToList();
            // Puts each item's name-and-value text on its own line, ending in a newline. An empty
            // selection sends an empty string to the clipboard.
            string textToCopy = selectedParameters.Aggregate(string.Empty, (current, parameterItem) => current + (parameterItem.GetNameAndValue() + "\n"));
            this.clipboardService.SetText(textToCopy);
        }

        private void ClearSelection()
        {
            foreach (RestorePointItemViewModel parameter in this.parameters)
            {
                parameter.IsChecked = false;
            }
        }

        /// <summary>
        /// Any single item's check change refreshes every bound property, which keeps the selection
        /// count current.
        /// </summary>
        private void ParameterOnIsCheckedChanged(object sender, System.EventArgs eventArgs)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void CleanupIsCheckedChanged()
        {
            if (this.parameters != null)
            {
                foreach (RestorePointItemViewModel parameter in this.parameters)
                {
                    parameter.IsCheckedChanged -= this.ParameterOnIsCheckedChanged;
                }
            }
        }
    }
}
