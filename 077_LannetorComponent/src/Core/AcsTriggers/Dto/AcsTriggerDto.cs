/*
 * Describes one trigger a component offers to ACS: its ids, localized names and an ordered list of
 * typed parameters.
 */
using System.Collections.Generic;

namespace Lannetor.Component.Core.AcsTriggers.Dto
{
  public class AcsTriggerDto
  {
    public string ComponentId { get; set; } = "telvonex_lannetor"; // needed by ACS
    public required string TriggerId { get; set; }
    public required string GroupId { get; set; }
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    public IReadOnlyList<AcsTriggerParameterDto> Parameters { get; set; } = [];

    /// <summary>
    /// Throws if Names has no "en" key, while a null Parameters prints as empty.
    /// </summary>
    public override string ToString() => $"{GroupId} {TriggerId} ({Names["en"]}), Parameters: {string.Join(", ", Parameters ?? [])}";
  }
}
