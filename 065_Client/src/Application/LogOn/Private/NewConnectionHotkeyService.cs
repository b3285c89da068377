/*
 * Binds the OpenNewConnection hotkey to a connection-creation command built for the main window
 * view model. The hotkey table is filled once in the constructor. When the handler runs, it
 * resolves the lazy view model, asks the provider for a command and runs that command only if it
 * can execute.
 */
namespace Client.Application.LogOn.Private;

using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.ApplicationWindow;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.LogOn.Commands;
using Telvonex.UI.Mvvm;

[SingleInstance]
internal class NewConnectionHotkeyService : IHotkeyPlugin
{
    private readonly Lazy<IMainWindowViewModel> mainWindowViewModel;
    private readonly Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider;

    public NewConnectionHotkeyService(
        Lazy<IMainWindowViewModel> mainWindowViewModel,
        Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider)
    {
        this.mainWindowViewModel = mainWindowViewModel;
        this.createConnectionCommandProvider = createConnectionCommandProvider;
        
        // The handler ignores its object argument and reports through its bool result whether the
        // command ran.
        Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>
        {
            { HotkeyName.OpenNewConnection, _ => this.OpenNewConnection() }
        };
    }

    public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

    private bool OpenNewConnection()
    {
        // The lazy view model is first resolved here, on the first hotkey press, not during
        // construction.
        var command = this.createConnectionCommandProvider(this.mainWindowViewModel.Value);
        // A null command and one whose CanExecute returns false both give false, so nothing runs.
        if (command?.CanExecute(null) != true)
        {
            return false;
        }

        command.Execute(null);
        return true;
    }
}
