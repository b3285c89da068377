namespace Client.LiveView.Views.Private.UI
{
    using Telvonex.ClientCommunication.Servers;
    using Client.LiveView.Views.UI;

    /// <summary>
    /// Interface for ViewFrameViewModelService
    /// </summary>
    public interface IViewFrameViewModelService
    {
        /// <summary>
        /// Returns the top-level IViewFrameViewModel
        /// </summary>
        /// <param name="viewFrameViewModel">the viewFrameViewModel to start with</param>
        /// <returns>The top-level IViewFrameViewModel</returns>
        IViewFrameViewModel GetTopLevelViewFrameViewModel(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// Saves the original <see cref="IViewFrameViewModel.OriginalSavedView"/>
        /// </summary>
        /// <param name="viewFrameViewModel">The <see cref="IViewFrameViewModel"/> to save</param>
        void Save(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// Save As new view
        /// </summary>
        /// <param name="viewFrameViewModel">The <see cref="IViewFrameViewModel"/> to save</param>
        void SaveAsNewView(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// Determines whether view is the grid view or Camera View
        /// </summary>
        /// <param name="viewFrameViewModel">The <see cref="IViewFrameViewModel"/> to check</param>
        /// <returns>True if its Grid view or Camera View</returns>
        bool IsGridOrCameraView(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// Determines whether view has original view in the database which means it is possible to override it on save
        /// </summary>
        /// <param name="viewFrameViewModel">The <see cref="IViewFrameViewModel"/> to check</param>
        /// <returns>True if it can be overridden</returns>
        bool IsSavedInDatabase(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// Gets the server id of the view
        /// </summary>
        /// <param name="viewFrameViewModel">The <see cref="IViewFrameViewModel"/> to get the server id for</param>
        /// <returns>The <see cref="ServerId"/>of the view</returns>
        ServerId GetServerId(IViewFrameViewModel viewFrameViewModel);
    }
}
