/*
 * Exposes HTTP endpoints to list, add and remove the calling user's shortcuts. Each action first
 * checks the SHORTCUTS feature flag and answers 404 when it is off, before reading the request. It
 * then derives a user id from the User-Token header through GetUserId and hands it, with any
 * request data, to the shortcut service. The service's list or boolean result becomes an HTTP
 * response. Failures are caught in two tiers, BffException and everything else; both are sent to
 * telemetry and logged, and both return 500 with a localized message that differs only in the
 * support sentence appended.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Lannetor.Component.BFF.Aam.Shortcut.Exceptions;
using Lannetor.Component.BFF.Aam.Shortcut.Models;
using Lannetor.Component.BFF.Shared.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Shared;
using Lannetor.Component.Shared.FeatureFlag;
using Lannetor.Component.BFF.Aam.Shortcut.Services;
using Lannetor.Component.Telemetry;

namespace Lannetor.Component.BFF.Aam.Shortcut.Controllers;

using FeatureFlags = Lannetor.Component.Shared.FeatureFlag.FeatureFlags;

/// <summary>
/// The [controller] token resolves to the class name without its Controller suffix, so the actions
/// live under api/aam/shortcuts.
/// </summary>
[ApiController]
[Route("api/aam/[controller]")]
[Authorization("BasePermission")]
public class ShortcutsController : ControllerBase
{
	#region Class Variables
	/// <summary>
	/// Dependencies arrive through constructor injection and are assigned once; the actions only
	/// read them.
	/// </summary>
	private IBffShortcutService bffShortcutService;
	private ITelemetryService telemetryService;
	private IFeatureFlagManager featureFlagManager;
	private IStringLocalizer localizer;

	//Logger
	private readonly ILogger<ShortcutsController> logger;
	#endregion

	#region Constructors
	public ShortcutsController(IBffShortcutService bffShortcutService, ITelemetryService telemetryService, IFeatureFlagManager featureFlagManager, IStringLocalizer localizer, ILogger<ShortcutsController> logger)
	{
		this.bffShortcutService = bffShortcutService;
		this.telemetryService = telemetryService;
		this.featureFlagManager = featureFlagManager;
		this.localizer = localizer;
		this.logger = logger;
	}
	#endregion
	
	[HttpGet]
	public IActionResult GetShortcuts()
	{
		try
		{
			// The flag check sits inside the try, so an exception from the flag manager also ends
			// in the generic 500 branch.
			if(!featureFlagManager.IsFeatureEnabled(FeatureFlags.SHORTCUTS)) return NotFound();
			// A missing header outside dev makes GetUserId throw, so the client receives a 500
			// from a catch below rather than an authentication status.
			var userId = GetUserId(Request);
			var shortcuts = bffShortcutService.GetShortcuts(userId);
			var result = new GetShortcutsResponseModel() { Shortcuts = shortcuts };
			return Ok(result);
		}
		catch(BffException e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Failed to fetch shortcuts.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotRetrieveShortcuts"]} {localizer["ContactTelvonexSupportIfProblemPersists"]}" });
		}
		catch(Exception e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Unexpected error when fetching shortcuts.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotRetrieveShortcuts"]} {localizer["ContactTelvonexSupport"]}" });
		}
	}

	[HttpPost]
	public IActionResult AddShortcut([FromBody] AddShortcutModel shortcut)
	{
		try
		{
			if(!featureFlagManager.IsFeatureEnabled(FeatureFlags.SHORTCUTS)) return NotFound();
			logger.LogInformation("Adding {ShortcutType} shortcut {ShortCutName}", shortcut.Type, shortcut.NiceName);
			
			var userId = GetUserId(Request);
			var success = bffShortcutService.AddShortcut(shortcut, userId);
			// Created() with no arguments yields 201 with no Location header and no body.
			if (success) return Created();
			
			// A false result means the service declined the add without throwing, which is
			// reported to the client as 400.
			logger.LogWarning("Failed to add shortcut, most likely because it already exists");
			return StatusCode(400, new ErrorResponseModel() { Message = $"{localizer["CouldNotAddShortcut"]}" });
		}
		catch (BffException e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Failed to add shortcut.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotAddShortcut"]} {localizer["ContactTelvonexSupportIfProblemPersists"]}" });
		}
		catch (Exception e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Unexpected error when adding shortcut.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotAddShortcut"]} {localizer["ContactTelvonexSupport"]}" });
		}
	}

	[HttpDelete("{shortcutId}")]
	public IActionResult RemoveShortcut([FromRoute] string shortcutId)
	{
		try
		{
			if(!featureFlagManager.IsFeatureEnabled(FeatureFlags.SHORTCUTS)) return NotFound();
			logger.LogInformation("Removing shortcut with Id {ShortcutId}.", shortcutId);
			
			var userId = GetUserId(Request);
			var success = bffShortcutService.RemoveShortcut(shortcutId, userId);
			// 204 is returned only when the service reports that the removal succeeded.
			if (success) return NoContent();

			// A false result is a handled refusal, mapped to 400 rather than 500.
			logger.LogWarning("Failed to remove shortcut {ShortcutId}", shortcutId);
			return StatusCode(400, new ErrorResponseModel() { Message = $"{localizer["CouldNotRemoveShortcut"]} {localizer["ContactTelvonexSupportIfProblemPersists"]}" });


		}
		catch (BffException e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Failed to remove shortcut.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotRemoveShortcut"]} {localizer["ContactTelvonexSupportIfProblemPersists"]}" });
		}
		catch (Exception e)
		{
			telemetryService.SendException(TelemetryCategory.InternalAPI, e);
			logger.LogError(e, "Unexpected error when removing shortcut.");
			return StatusCode(500, new ErrorResponseModel() { Message = $"{localizer["CouldNotRemoveShortcut"]} {localizer["ContactTelvonexSupport"]}" });
		}
	}
	
	/// <summary>
	/// Only the first User-Token value is used. It is hashed with SHA-256, and the 32 hash bytes
	/// are rendered as 64 uppercase hex characters. As a result, the service receives a stable id
	/// per token instead of the token itself. In dev builds a missing header falls back to the
	/// fixed id DevUser, so all such requests share one set of shortcuts.
	/// </summary>
	private static String GetUserId(HttpRequest request)
	{
		var userToken = request.Headers["User-Token"].FirstOrDefault();
		if(userToken is null && ComponentConfiguration.IsDev) return "DevUser";
		else if (userToken is null) throw new ShortcutBffException("Missing user token from request");
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(userToken)));
	}
}
