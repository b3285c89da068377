/*
 * One selectable choice of an enumeration parameter, with a localized name and a sort order.
 */
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsTriggers.Dto
{
  public class AcsTriggerParameterOptionDto
  {
    public required string OptionId { get; set; }
    public required LanguageContainer NiceName { get; set; }
    public int Order { get; set; }
  }
}
