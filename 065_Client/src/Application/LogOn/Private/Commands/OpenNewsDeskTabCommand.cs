/*
 * Command that opens the news desk tab with no topic. It is enabled only while the internet
 * availability service reports a connection, and the news desk service repeats that check before
 * it opens anything.
 */
using CA.Core.Net;
using Client.Application.LogOn.Commands;
using Client.Application.NewsDesk;
using JetBrains.Annotations;

namespace Client.Application.LogOn.Private.Commands;

internal class OpenNewsDeskTabCommand : CommandBase, IOpenNewsDeskTabCommand
{
    private readonly INewsDeskService newsDeskService;
    private readonly IInternetAvailabilityService internetAvailabilityService;

    public OpenNewsDeskTabCommand(
        [NotNull] INewsDeskService newsDeskService,
        [NotNull] IInternetAvailabilityService internetAvailabilityService)
    {
        this.newsDeskService = newsDeskService;
        this.internetAvailabilityService = internetAvailabilityService;
    }

    public override void Execute(object parameter)
    {
        newsDeskService.OpenNewsDeskTab();
    }

    public override bool CanExecute(object parameter)
    {
        // Enablement reflects the connection state at the moment the UI queries it.
        return internetAvailabilityService.IsConnectedToInternet;
    }
}
