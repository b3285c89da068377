namespace Client.Recording.Bookmarks.Private.Commands
{
    using System;

    /// <summary>
    /// What callers use of <see cref="EditBookmarkCommand"/>.
    /// </summary>
    public interface IEditBookmarkCommand : System.Windows.Input.ICommand
    {
        event EventHandler CanExecuteChanged;

        void Execute(object parameter);

        bool CanExecute(object parameter);
    }
}
