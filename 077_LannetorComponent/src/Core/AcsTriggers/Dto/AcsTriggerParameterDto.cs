/*
 * Base for trigger parameters: each subclass fixes Type to its kind, while the id, localized name
 * and sort order are shared.
 */
using Lannetor.Component.Core.Shared;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Dto
{
  public abstract class AcsTriggerParameterDto
  {
    public abstract TriggerParameterTypeV1 Type { get; }
    public required string ParameterId { get; set; }
    public required LanguageContainer NiceName { get; set; }
    public int Order { get; set; }
  }
}
