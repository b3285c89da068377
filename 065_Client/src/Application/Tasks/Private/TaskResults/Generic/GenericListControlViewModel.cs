namespace Client.Application.Tasks.Private.TaskResults.Generic
{
    using System.Collections.Generic;
    using Client.Common;

    /// <summary>
    /// View model for list control with GenericItemViewModels.
    /// </summary>
    public class GenericListControlViewModel : ListControlViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the GenericListControlViewModel class.
        /// </summary>
        /// <param name="taskResultItems">The collection of task results.</param>
        /// <param name="clipboardService">The clipboard service.</param>
        public GenericListControlViewModel(IList<GenericItemViewModel> taskResultItems, IClipboardService clipboardService)
            : base(clipboardService)
        {
            // The list is kept by reference, not copied, so the grid shows the caller's items.
            this.TaskResultItems = taskResultItems;
        }

        /// <summary>
        /// Gets the collection of GenericItemViewModel with data (owned by the base dialog view model).
        /// </summary>
        public IList<GenericItemViewModel> TaskResultItems { get; private set; }
    }
}
