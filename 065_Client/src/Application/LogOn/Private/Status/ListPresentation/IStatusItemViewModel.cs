/*
 * One filterable row in the server status list. It holds the server's status, its address and port
 * as a value and as text, the status code text, whether its group is expanded and a flag for a UTC
 * time mismatch. It also has commands to retry, enter credentials, connect or disconnect, and
 * ignore a certificate warning.
 */
using Telvonex.UI.Mvvm;
using Client.Management.Common;
using System.Windows.Input;

namespace Client.Application.LogOn.Private.Status.ListPresentation;

internal interface IStatusItemViewModel : IViewModelBase, IFilterable
{
    ServerStatus ServerStatus { get; set; }

    bool IsServerUtcTimeMismatch { get; set; }

    bool IsGroupExpanded { get; set; }

    bool CanToggleConnectDisconnect { get; }

    bool ShouldBeConnected { get; set; }

    ServerAddressAndPort AddressAndPort { get; }

    string AddressAndPortString { get; }

    string StatusCodeString { get; }

    CompositeStatus Status { get; }

    ICommand RetryCommand { get; }

    ICommand CredentialsCommand { get; }

    ICommand ConnectDisconnectCommand { get; }

    ICommand IgnoreCertificateWarningCommand { get; }
}
