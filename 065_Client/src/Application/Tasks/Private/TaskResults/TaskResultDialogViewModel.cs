namespace Client.Application.Tasks.Private.TaskResults
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Client.Application.Tasks.Private.Converters;
    using Client.Application.Tasks.Private.TaskList;

    /// <summary>
    /// Task result view model.
    /// </summary>
    public class TaskResultDialogViewModel : DialogViewModelBase
    {
        private readonly string title;
        private readonly TaskMainResult mainResult;
        private readonly string description;

        /// <summary>
        /// Initializes a new instance of the TaskResultDialogViewModel class.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Action checks the modal result.")]
        public TaskResultDialogViewModel(TaskResultDialogParameters parameters)
        {
            // The title, result and description are copied once here, so later changes to the
            // parameters object are not reflected.
            Parameter.RequiresNotNull(parameters);

            this.title = parameters.Title;
            this.mainResult = parameters.MainResult;
            this.description = parameters.Description;
            this.TaskResultControlViewModel = parameters.TaskResultControlViewModel;
        }

        /// <summary>
        /// Gets the view model for the list control.
        /// </summary>
        public IViewModelBase TaskResultControlViewModel { get; private set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get { return this.title; }
        }

        /// <summary>
        /// Gets the template key for the main result.
        /// </summary>
        public string MainResultTemplateKey
        {
            get
            {
                // Computed on each read from the main result stored at construction.
                return ImageConverter.GetMainResultImage(this.mainResult);
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }
    }
}
