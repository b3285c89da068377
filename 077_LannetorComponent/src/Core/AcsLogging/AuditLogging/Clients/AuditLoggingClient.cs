/*
 * Posts an audit log DTO to the AuditLogFacade/AddAuditEntry endpoint through IAcsClient. A
 * success status returns true. BadRequest and InternalServerError are logged and raised as
 * AuditLogException, and any other non-success code returns false silently. Transport exceptions
 * are logged and rethrown unchanged.
 */
using Lannetor.Component.Clients;
using Lannetor.Component.Clients.Acs;
using System.Net;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Dto;
using Microsoft.Extensions.Logging;
namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Clients;

/// <summary>
/// Client for sending audit logs to the PribeVo.
/// </summary>
public class AuditLoggingClient(IAcsClient client, ILogger<IAuditLoggingClient> logger) : IAuditLoggingClient
{
    public async Task<bool> SendAuditLogAsync(BaseAuditLogDto auditLog, CancellationToken ct)
    {
        HttpResponseMessage response;
        try
        {
            response = await client.SendRequestAsync(HttpMethod.Post, "AuditLogFacade/AddAuditEntry", ct, auditLog);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not add audit log to PribeVo Pro {auditLog}", auditLog.Message);
            // A bare throw keeps the original exception and its stack trace, so callers see the
            // transport error itself rather than AuditLogException.
            throw;
        }
        
        // Success
        if (response.IsSuccessStatusCode)
        {
            return true;
        }

        // Errors
        switch (response.StatusCode)
        {
            case HttpStatusCode.BadRequest:
                logger.LogError("Could not add audit log because of invalid parameters {auditLog}", auditLog.Message);
                throw new AuditLogException("Could not add audit log because of invalid parameters");
            case HttpStatusCode.InternalServerError:
                logger.LogError("Could not add audit log because of errors in PribeVo {auditLog}", auditLog.Message);
                throw new AuditLogException("Could not add audit log because of errors in PribeVo");
            default:
                // For example, Unauthorized or NotFound returns false with nothing logged.
                return false;
        }
    }
}
