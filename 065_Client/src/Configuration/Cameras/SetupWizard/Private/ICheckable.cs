namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// Interface for checkable camera view model.
    /// Some camera cannot be checked due to missing credentials.
    /// </summary>
    public interface ICheckable
    {
        /// <summary>
        /// IsEnabled false means the camera cannot be checked, for example because credentials are
        /// missing.
        /// </summary>
        bool IsChecked { get; set; }

        bool IsEnabled { get; }
    }
}
