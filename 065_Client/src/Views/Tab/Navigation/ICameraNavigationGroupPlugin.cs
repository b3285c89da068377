using System;
using Client.Common.Cameras.Data;

namespace Client.Views.Tab.Navigation;

/// <summary>
/// Filters the Camera group in the sense of maintainability and performance.
/// Sometimes different folders of cameras are needed.
/// </summary>
public interface ICameraNavigationGroupPlugin : INavigationGroupPlugin
{
    /// <summary>
    /// Only cameras for which this returns true are shown.
    /// </summary>
    Func<CameraModel, bool> CameraFilter { get; set; }
}
