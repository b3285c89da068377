/*
 * Exposes endpoints under api/[controller] for reading and recording the messages a user has
 * dismissed, gated by the BasePermission authorization attribute. Each action first validates its
 * route strings, returning 400 with a localized message on bad input, and only then calls the
 * dismissed-message service. Any exception is sent to telemetry, logged with the raw route values,
 * and turned into a 400 with a localized message rather than propagating.
 */
using System.Text.RegularExpressions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Core.DismissedMessages.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.DismissedMessages.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorization("BasePermission")]
    public partial class DismissedMessageController(
        IDismissedMessageService dismissedMessageService,
        ITelemetryService telemetryService,
        IStringLocalizer localizer,
        ILogger<DismissedMessageController> logger) : ControllerBase
    {
        private IDismissedMessageService _dismissedMessageService = dismissedMessageService;
        private ITelemetryService _telemetryService = telemetryService;
        private IStringLocalizer _localizer = localizer;
        private ILogger<DismissedMessageController> _logger = logger;

        [HttpGet("{userId}")]
        public async Task<IActionResult> GetAllDismissedMessagesByUserId([FromRoute] string userId, CancellationToken ct)
        {
            try
            {
                // A malformed id returns before the service is called, so the service only ever
                // receives a parsed Guid.
                if (!TryParseUserId(userId, out Guid parsedUserId))
                {
                    return BadRequest(new ErrorResponseModel { Message = _localizer["TheUserIdFormatIsIncorrect"] });
                }

                // Whatever the service returns is serialized as the 200 body.
                var result = await _dismissedMessageService.GetMessagesByUserId(parsedUserId, ct);
                return Ok(result);
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex, null);
                _logger.LogError(ex, "Error retrieving all dismissed messages by user ID {UserId}", userId);
                // Service failures map to 400, the same status as bad input, and differ only in
                // the localized message text.
                return BadRequest(new ErrorResponseModel { Message = _localizer["CouldNotRetrieveDismissedMessage"] });
            }
        }

        [HttpPost("{messageId}/{userId}")]
        public async Task<IActionResult> AddDismissedMessage([FromRoute] string messageId, [FromRoute] string userId, CancellationToken ct)
        {
            try
            {
                // The user id is checked first, so when both ids are malformed only the user id
                // error is reported.
                if (!TryParseUserId(userId, out Guid parsedUserId))
                {
                    return BadRequest(new ErrorResponseModel { Message = _localizer["TheUserIdFormatIsIncorrect"] });
                }
                if (!IsValidMessageId(messageId))
                    return BadRequest(new ErrorResponseModel { Message = _localizer["TheMessageIdFormatIsIncorrect"] });


                await _dismissedMessageService.AddDismissedMessageAsync(messageId, parsedUserId, ct);
                // This runs only after the store succeeds, adding a count of 1 to a daily
                // aggregation keyed by text such as "promo_12 dismissed.".
                _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.MessageDismiss, TelemetryAggregationInterval.Daily, [
                    new CountAggregation($"{messageId} dismissed.", 1),
                ]));
                return Ok();
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex, null);
                _logger.LogError(ex, "Error adding dismissed message {MessageId} for user {UserId}", messageId, userId);
                return BadRequest(new ErrorResponseModel { Message = _localizer["CouldNotStoreTheDismissedMessage"] });
            }
        }

        /// <summary>
        /// Requires the whole string to be letters, an underscore, then digits: "Banner_42"
        /// matches, while "banner-42" and "banner_" do not.
        /// </summary>
        [GeneratedRegex(@"^[a-zA-Z]+_\d+$", RegexOptions.IgnoreCase)] private static partial Regex MessageIdRegex();
        /// <summary>
        /// The empty check short-circuits so the regex never receives a null string.
        /// </summary>
        private static bool IsValidMessageId(string messageId) => !string.IsNullOrEmpty(messageId) && MessageIdRegex().IsMatch(messageId);

        /// <summary>
        /// Accepts any form Guid.TryParse accepts, such as with or without hyphens or braces.
        /// </summary>
        private static bool TryParseUserId(string userId, out Guid parsedUserId)
        {
            if (Guid.TryParse(userId, out parsedUserId))
            {
                return true;
            }

            // On failure the out value is set to Guid.Empty, and callers use it only when the
            // method returns true.
            parsedUserId = Guid.Empty;
            return false;
        }
    }
}
