namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Asks WPF to query every command's CanExecute again, from any thread.
    /// </summary>
    public interface ICommandManagerService
    {
        void InvalidateRequerySuggested();
    }
}
