/*
 * Serves the feature flag map at GET api/FeatureFlags by wrapping the service's dictionary in a
 * response model. The endpoint does not return an error status: any exception is logged and sent
 * to telemetry, and the client receives an empty map instead.
 */
using Lannetor.Component.BFF.FeatureFlags.Models;
using Lannetor.Component.BFF.FeatureFlags.Services;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Mvc;

namespace Lannetor.Component.BFF.FeatureFlags.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorization("BasePermission")]
public class FeatureFlagsController : ControllerBase
{
    private readonly IFeatureFlagsService _featureFlagsService;
    private readonly ILogger<FeatureFlagsController> _logger;
    private readonly ITelemetryService _telemetryService;
    
    public FeatureFlagsController(IFeatureFlagsService featureFlagsService, ILogger<FeatureFlagsController> logger, ITelemetryService telemetryService)
    {
        _featureFlagsService = featureFlagsService;
        _logger = logger;
        _telemetryService = telemetryService;
    }
    
    [HttpGet]
    public IActionResult GetFeatureFlags()
    {
        try
        {
            var featureFlags = _featureFlagsService.GetFeatureFlags();
            
            var responseModel = new FeatureFlagsResponseModel()
            {
                FeatureFlags = featureFlags
            };
            
            return Ok(responseModel);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error when fetching feature flags.");
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            
            // With an empty dictionary the client sees no flags at all, instead of a failed
            // request.
            return Ok(new FeatureFlagsResponseModel()
            {
                FeatureFlags = new Dictionary<Lannetor.Component.Shared.FeatureFlag.FeatureFlags, bool>()
            });
        }
    }
}
