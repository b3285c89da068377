using System.Diagnostics.CodeAnalysis;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// Types list of lisense plates located on the device
/// </summary>
[SuppressMessage("Microsoft.Performance", "CA1069:Enums values should be unique")]
public enum LicensePlateListType
{
    /// <summary>
    /// type of list relating to license plates to "Allow" in the acap context: src/ACAP_4.0.0/Vehicle-Analytics/Backend/Source/Include/lpr.h
    /// </summary>
    Allow,

    /// <summary>
    /// type of list relating to license plates to "Block" in the acap context: sr/ACAP_4.0.0/Vehicle-Analytics/Backend/Source/Include/lpr.h
    /// </summary>
    Block,

    /// <summary>
    /// type of list relating to license plates to "Custom" in the acap context: sr/ACAP_4.0.0/Vehicle-Analytics/Backend/Source/Include/lpr.h
    /// </summary>
    Custom
}
