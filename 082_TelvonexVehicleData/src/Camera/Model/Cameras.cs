using Newtonsoft.Json;
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.Camera.Model;

/// <summary>
/// Output model for list of telvonex cameras from ACS
/// </summary>
public class Cameras(IImmutableList<Model.Camera> cameraList)
{
    /// <summary>
    /// List of telvonex cameras
    /// </summary>
    [JsonProperty("cameras")]
    public IImmutableList<Model.Camera> CameraList { get; } = cameraList;
}
