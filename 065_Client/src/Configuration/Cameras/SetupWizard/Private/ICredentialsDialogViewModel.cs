namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;
    using JetBrains.Annotations;

    /// <summary>
    /// UserName and Password can be null.
    /// </summary>
    public interface ICredentialsDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Display text of the credential dialog.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// UserName.
        /// </summary>
        [CanBeNull]
        string UserName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        [CanBeNull]
        string Password { get; set; }

        /// <summary>
        /// Update multiple cameras.
        /// </summary>
        bool IsUpdatingAllCameras { get; set; }
    }
}
