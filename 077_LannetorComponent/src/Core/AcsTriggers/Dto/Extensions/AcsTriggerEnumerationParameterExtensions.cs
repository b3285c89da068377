using System.Collections.Generic;
using System.Linq;

namespace Lannetor.Component.Core.AcsTriggers.Dto.Extensions
{
  /// <summary>
  /// Helpers to choose DefaultOptionId from an option list.
  /// </summary>
  public static class AcsTriggerEnumerationParameterExtensions
  {
    /// <summary>
    /// Returns the only option id if there is exactly one, otherwise null.
    /// If defining this in JSON: must define "defaultOptionId" if more than one option.
    /// </summary>
    public static string DefaultIdIfOnlyOne(this List<AcsTriggerParameterOptionDto> options) => options.Count == 1 ? options.First().OptionId : null;
    /// <summary>
    /// Returns first option id. 
    /// If defining this in JSON: must define "defaultOptionId" if more than one option and if the selection shouldn't default to first one.
    /// </summary>
    public static string DefaultIdFirstAlways(this List<AcsTriggerParameterOptionDto> options) => options.First().OptionId;
  }
}
