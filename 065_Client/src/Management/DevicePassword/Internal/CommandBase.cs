/*
 * Base class for WPF commands that act on the devices currently selected in a view model. Derived
 * classes supply Execute, while this class holds the view service, the owning view model and a
 * selection callback. The command is enabled only while that callback yields at least one device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;

namespace Client.Management.DevicePassword.Internal
{
  public abstract class CommandBase : ICommand
  {
    protected CommandBase(IViewService viewService, ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices)
    {
      Parameter.RequiresNotNull(viewService);
      Parameter.RequiresNotNull(owner);
      Parameter.RequiresNotNull(selectedDevices);

      this.ViewService = viewService;
      this.Owner = owner;
      this.SelectedDevices = selectedDevices;
    }

    /// <summary>
    /// Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute on its own input
    /// events, so nothing here has to raise the event when the selection changes.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    protected IViewService ViewService { get; private set; }
    protected ViewModelBase Owner { get; private set; }
    protected Func<IEnumerable<IdDto>> SelectedDevices { get; private set; }

    public bool CanExecute(object parameter)
    {
      // The callback runs on every query, so the result follows the live selection rather than a
      // snapshot taken at construction.
      return SelectedDevices().Any();
    }

    public abstract void Execute(object parameter);
  }
}
