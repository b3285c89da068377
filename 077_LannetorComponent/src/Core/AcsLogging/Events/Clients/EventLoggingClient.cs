/*
 * Posts an event log DTO to the EventLogFacade/AddEventLogEntry endpoint through IAcsClient. A
 * success status returns true. BadRequest and InternalServerError are logged and raised as
 * EventLogException, and other non-success codes return false. Unlike the audit client, transport
 * exceptions are wrapped in EventLogException instead of being rethrown as they are.
 */
using Lannetor.Component.Clients;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.AcsLogging.Events.Dtos;
using Lannetor.Component.Core.AcsLogging.Events.Exceptions;
using Microsoft.Extensions.Logging;
using System.Net;
namespace Lannetor.Component.Core.AcsLogging.Events.Clients;

/// <summary>
/// Client for sending events to PribeVo.
/// </summary>
public class EventLoggingClient(IAcsClient client, ILogger<IEventLoggingClient> logger) : IEventLoggingClient
{
    public async Task<bool> SendEventLogAsync(EventLogDto eventLog, CancellationToken ct)
    {
        HttpResponseMessage response;
        try
        {
            response = await client.SendRequestAsync(HttpMethod.Post, "EventLogFacade/AddEventLogEntry", ct, eventLog);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not add event log to PribeVo Pro. Event message: {eventLog}", eventLog.Message);
            // The original exception becomes the inner exception, so its details stay available to
            // the caller.
            throw new EventLogException("Could not add event log to PribeVo Pro", e);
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
                logger.LogError("Could not add event log because of invalid parameters\n\tEvent message: {eventLog}", eventLog.Message);
                throw new EventLogException("Could not add event log because of invalid parameters");
            case HttpStatusCode.InternalServerError:
                logger.LogError("Could not add event log because of errors in PribeVo. \n\tEvent message: {eventLog}", eventLog.Message);
                throw new EventLogException("Could not add event log because of errors in PribeVo Pro");
            default:
                // Any other failing status, such as NotFound, returns false without logging.
                return false;
        }
    }
}
