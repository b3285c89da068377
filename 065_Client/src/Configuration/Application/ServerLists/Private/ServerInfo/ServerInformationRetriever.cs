/*
 * Queries a server for its information and turns each expected failure into a result code instead
 * of an exception. The factory builds the server's contact data from ServerData, which is then
 * passed with the server ID to the session initializer. Each caught exception type maps to a
 * ServerInformationResultCode. Certificate exceptions also carry their validation details, and a
 * protocol mismatch adds a formatted version text. Exceptions of other types propagate to the
 * caller.
 */
using System.Diagnostics;
using System.Globalization;
using System.ServiceModel;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.Core.Logging;
using Telvonex.Net.Dns;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using WindowsClientApi.Common.Remoting;
using Txt = Telvonex.Core.Text.Txt;

namespace Client.Configuration.Application.ServerLists.Private.ServerInfo;

public class ServerInformationRetriever : IServerInformationRetriever
{
    private readonly ISessionInitializerService sessionInitializerService;
    private readonly IServerContactDataFactory serverContactDataFactory;

    public ServerInformationRetriever(ISessionInitializerService sessionInitializerService,
                                      IServerContactDataFactory serverContactDataFactory)
    {
        this.sessionInitializerService = sessionInitializerService;
        this.serverContactDataFactory = serverContactDataFactory;
    }

    public async Task<ServerInformationResult> GetServerInformationAsync(ServerData serverData, CancellationToken ct)
    {
        // Stays Success only when none of the listed exceptions is caught; serverInformation then
        // holds the value returned by the service.
        ServerInformationResultCode result = ServerInformationResultCode.Success;
        ServerInformationDto? serverInformation = null;
        string errorDetails = string.Empty;
        CertificateValidationDetails? certificateValidationDetails = null;

        try
        {
            var serverContactData = serverContactDataFactory.CreateServerContactData(serverData);

            serverInformation = await this.sessionInitializerService.GetServerInformationAsync(serverContactData,
                                                                                                serverData.ServerId, ct);
        }
        catch (OperationCanceledException)
        {
            // OperationCanceledException also covers TaskCanceledException, so cancellation
            // through ct ends here as Canceled.
            Log.Debug("Canceled");
            result = ServerInformationResultCode.Canceled;
        }
        catch (MyTelvonexCredentialsMismatchException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.MyTelvonexCredentialsMismatch;
        }
        catch (RemoteAccessNoContactException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.RemoteAccessNoContact;
        }
        catch (CertificateInvalidException exception)
        {
            Log.Warn(exception);
            // An invalid certificate is reported as a communication failure, but unlike the
            // generic case it keeps the validation details for the caller.
            result = ServerInformationResultCode.CommunicationFailure;
            certificateValidationDetails = exception.CertificateValidationDetails;
        }
        catch (CertificateFirstTrustException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.CertificateFirstTrust;
            certificateValidationDetails = exception.CertificateValidationDetails;
        }
        catch (CredentialsMismatchException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.CredentialsMismatch;
        }
        catch (EndpointNotFoundException exception)
        {
            Log.Warn(exception);
            // Uses exact type comparison, so a subclass of TimeoutException or
            // ResolveHostnameException in InnerException falls through to NoServerResponse, as
            // does a missing inner exception.
            if (exception.InnerException?.GetType() == typeof(TimeoutException))
            {
                result = ServerInformationResultCode.NoContact;
            }
            else if (exception.InnerException?.GetType() == typeof(ResolveHostnameException))
            {
                result = ServerInformationResultCode.ResolveHostNameFailed;
            }
            else
            {
                result = ServerInformationResultCode.NoServerResponse;
            }
        }
        catch (CommunicationProtocolMismatchException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.ProtocolVersionMismatch;
            // Both versions come from the exception, showing which client and server file versions
            // disagree.
            errorDetails = string.Format(CultureInfo.CurrentCulture,
                                         Resources.LogOnErrorMessage_VersionDetails,
                                         FormatFileVersion(exception.ClientFileVersion),
                                         FormatFileVersion(exception.ServerFileVersion));
        }
        catch (ServerTooBusyException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.ServerTooBusy;
        }
        catch (ServerIdMismatchException exception)
        {
            Log.Warn(exception);
            result = ServerInformationResultCode.ServerIdMismatch;
        }
        catch (CommunicationException exception)
        {
            // Reached only for CommunicationException types not caught above;
            // EndpointNotFoundException and ServerTooBusyException derive from it, so this catch
            // has to follow theirs.
            Log.Warn(exception);
            result = ServerInformationResultCode.CommunicationFailure;
        }

        // errorDetails is empty and certificateValidationDetails is null except in the cases above
        // that set them.
        return new ServerInformationResult(serverInformation, result, errorDetails, certificateValidationDetails);
    }

    /// <summary>
    /// Pads minor to two digits and build to three, e.g. version 5.3.7 becomes 5.03.007; the
    /// revision is not shown.
    /// </summary>
    private static string FormatFileVersion(Version fileVersion)
    {
        return Txt.I($"{fileVersion.Major}.{fileVersion.Minor:00}.{fileVersion.Build:000}");
    }
}
