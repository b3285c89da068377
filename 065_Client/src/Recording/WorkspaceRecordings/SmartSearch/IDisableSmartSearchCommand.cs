namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// What callers use of <see cref="DisableSmartSearchCommand"/>.
    /// </summary>
    public interface IDisableSmartSearchCommand
    {
        bool CanExecute(object parameter);

        void Execute(object parameter);
    }
}
