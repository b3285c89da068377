using Telvonex.ClientCommunication.Connection;
using WindowsClientApi.Common.Remoting;

namespace Client.Configuration.Application.ServerLists.Private.ServerInfo;

/// <summary>
/// What asking a server for its information gave: the information (null on failure), the result code, details of
/// a version mismatch and of a certificate that failed validation.
/// </summary>
public class ServerInformationResult
{
    public ServerInformationResult(ServerInformationDto? serverInformation, ServerInformationResultCode result, string errorDetails,
        CertificateValidationDetails? certificateValidationDetails)
    {
        ServerInformation = serverInformation;
        Result = result;
        ErrorDetails = errorDetails;
        CertificateValidationDetails = certificateValidationDetails;
    }

    public ServerInformationDto? ServerInformation { get; }

    public ServerInformationResultCode Result { get; }

    public string ErrorDetails { get; }

    public CertificateValidationDetails? CertificateValidationDetails { get; }
}
