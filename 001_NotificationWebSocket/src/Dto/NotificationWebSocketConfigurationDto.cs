/*
 * Carries the server URI and whether its TLS certificate is validated.
 */
namespace NotificationWebSocket.Dto;

public class NotificationWebSocketConfigurationDto
{
	public required Uri WebSocketUri { get; init; }

	public bool CertificateValidationEnabled { get; init; }
}
