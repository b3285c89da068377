namespace Client.Discovery.Private
{
    /// <summary>
    /// What callers use of <see cref="CredentialsDialogViewModel"/>.
    /// </summary>
    internal interface ICredentialsDialogViewModel
    {
        string Title { get; }

        string UserName { get; set; }

        string Password { get; set; }

        bool IsUpdatingAllCameras { get; set; }
    }
}
