using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.Clients.Aam;

public interface ISingleUseDigestClient
{
    Task<HttpResponseMessage> ProbeCertificate(AamSettingsDto settings, CancellationToken ct, RemoteCertificateValidationCallback? validationCallback = null);

    Task<HttpResponseMessage> ProbeSettings(AamSettingsDto settings, CancellationToken ct, RemoteCertificateValidationCallback? validationCallback = null);
}
