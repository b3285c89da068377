/*
 * Holds an error body: HTTP status is required; error, message and path text default to empty.
 */
using System.Net;

namespace Lannetor.Component.Core.ServerInfo.Dto;

public class AamErrorResponseDto
{
    public required HttpStatusCode Status { get; set; }
    public string Error { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
}
