namespace Client.Application.Tasks.Private.TaskResults
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Application.Tasks.Private.TaskResults.Generic;
    using Client.Common;

    /// <summary>
    /// The base view model for list control view models.
    /// </summary>
    public abstract class ListControlViewModelBase : ViewModelBase
    {
        private readonly IClipboardService clipboardService;
        private readonly ICommand copySelectedTaskToClipboardCommand;
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();

        /// <summary>
        /// Initializes a new instance of the ListControlViewModelBase class.
        /// </summary>
        /// <param name="clipboardService">The clipboard service.</param>
        protected ListControlViewModelBase(IClipboardService clipboardService)
        {
            this.clipboardService = clipboardService;
            this.copySelectedTaskToClipboardCommand = new RelayCommand(this.CopySelectedTask);
        }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get { return this.selectedItems; }
        }

        /// <summary>
        /// Gets the command to copy the selected task to the clipboard.
        /// </summary>
        public ICommand CopySelectedTaskToClipboardCommand
        {
            get { return this.copySelectedTaskToClipboardCommand; }
        }

        /// <summary>
        /// Method handling copy selected task to clipboard.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Resharper reports false problems.")]
        public void CopySelectedTask()
        {
            // Selected rows of other types are skipped silently; with no matching rows the
            // clipboard is set to an empty string.
            IEnumerable<GenericItemViewModel> selectedTaskResults = this.SelectedItems.OfType<GenericItemViewModel>();
            string allSelectedTasksText = selectedTaskResults.Aggregate(
                string.Empty,
                (current, taskResult) =>
                {
                    // One line per row with fields separated by a pipe and ending in a line feed,
                    // for example "Cam1|Failed|Timeout\n"; fields containing a pipe are not
                    // escaped.
                    string selectedTaskText = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}|{1}|{2}\n",
                        taskResult.Item,
                        taskResult.StatusText,
                        taskResult.Description);
                    return current + selectedTaskText;
                });

            this.clipboardService.SetText(allSelectedTasksText);
        }
    }
}
