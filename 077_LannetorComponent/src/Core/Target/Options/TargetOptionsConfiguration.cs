/*
 * Flags choosing which kinds of targets to include, all true unless set otherwise, plus shared
 * preset instances for common filters.
 */
namespace Lannetor.Component.Core.Target.Options;

public class TargetOptionsConfiguration
{
	public bool IncludeZones { get; set; } = true;
	public bool IncludeDevices { get; set; } = true;
	public bool IncludeDestinations { get; set; } = true;
	public bool IncludeSite { get; set; } = true;
	public bool IncludeRootZone { get; set; } = true;

	// Common filter configurations
	public static readonly TargetOptionsConfiguration Default = new();
	/// <summary>
	/// The presets are shared static instances with public setters, so changing one changes it for
	/// every caller.
	/// </summary>
	public static readonly TargetOptionsConfiguration IgnoreRootZone = new() { IncludeRootZone = false };
	public static readonly TargetOptionsConfiguration IgnoreDestinations = new() { IncludeSite = false, IncludeDestinations = false };
	/// <summary>
	/// Leaves IncludeDevices as the only flag that is true.
	/// </summary>
	public static readonly TargetOptionsConfiguration OnlyDevices = new() { IncludeSite = false, IncludeZones = false, IncludeDestinations = false, IncludeRootZone = false };
}
