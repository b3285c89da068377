namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// What callers use of <see cref="EnableSmartSearchCommand"/>.
    /// </summary>
    public interface IEnableSmartSearchCommand : System.Windows.Input.ICommand
    {
        bool CanExecute(object parameter);

        void Execute(object parameter);
    }
}
