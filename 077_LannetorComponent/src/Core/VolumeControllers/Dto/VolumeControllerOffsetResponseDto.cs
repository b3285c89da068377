namespace Lannetor.Component.Core.VolumeControllers.Dto;

/// <summary>
/// Offset response DTO for VC configure offset
/// </summary>
public class VolumeControllerOffsetResponseDto
{
    public bool Success { get; set; }
    /// <summary>
    /// Min and max are strings and may be null; presumably set when the offset is rejected.
    /// </summary>
    public string? MinValue { get; set; }
    public string? MaxValue { get; set; }
}
