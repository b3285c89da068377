namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// What callers use of <see cref="DisableSmartSearchCommand"/>.
    /// </summary>
    public interface IDisableSmartSearchCommand : System.Windows.Input.ICommand
    {
        bool CanExecute(object parameter);

        void Execute(object parameter);
    }
}
