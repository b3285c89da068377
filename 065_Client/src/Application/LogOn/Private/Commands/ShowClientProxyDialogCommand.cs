/*
 * Logs the click and opens the client proxy dialog, parented to the window found from the owning
 * view model's view. The command can always execute.
 */
namespace Client.Application.LogOn.Private.Commands
{
  using System;
  using System.Windows.Input;

  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;
  using Client.Common;
  using Client.Application.LogOn.Commands;

  internal class ShowClientProxyDialogCommand : IShowClientProxyDialogCommand
  {
    private readonly IViewModelBase owner;

    public ShowClientProxyDialogCommand(IViewModelBase owner)
    {
      this.owner = owner;
    }

    public event EventHandler CanExecuteChanged
    {
      // Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
      // its own schedule.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public void Execute(object parameter)
    {
      Log.Info("ControlEvent - Client proxy settings clicked");
      ConfigureProxy.ShowClientProxyDialog(this.owner.View.FindOwner());
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }
  }
}
