/*
 * Carries one target's id, kind, display name, enabled flag, status, audio sources and child ids.
 * Data-annotation patterns constrain Id, Type and Status, and ToString renders every field on one
 * line.
 */
using Lannetor.Component.Core.Device.Dto;

using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Target.Dto;

public class TargetDto
{
	/// <summary>
	/// Ids are a zon, dev or sit prefix, an underscore and digits, for example dev_12.
	/// </summary>
	[Required]
	[RegularExpression("^(zon|dev|sit)_(\\d+)$")]
	public required string Id { get; set; }

	[Required]
	[RegularExpression("^(physicalZone|device|destination|site|outputStream)$")]
	public required string Type { get; set; }

	public string? NiceName { get; set; }

	public required bool Enabled { get; set; }

	/// <summary>
	/// The pattern has no end anchor, so any text may follow the listed words or "error: ".
	/// </summary>
	[RegularExpression("^(online|offline|playing|unmanaged|error: .*)")]
	public string? Status { get; set; }

	public List<AudioSource>? Sources { get; set; }

	public List<string> Children { get; set; } = [];

	public override string ToString()
	{
		return $"{Type} {NiceName} ({Id}), Status: {Status}, Enabled: {Enabled}, Audio source: {string.Join(", ", Sources ?? [])}, Children: {string.Join(", ", Children)}";
	}
}
