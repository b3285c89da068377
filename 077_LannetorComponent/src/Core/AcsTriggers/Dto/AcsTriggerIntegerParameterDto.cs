/*
 * Describes an integer trigger parameter; the optional bounds and default stay null when not set.
 */
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Dto
{
  public class AcsTriggerIntegerParameterDto : AcsTriggerParameterDto
  {
    public override TriggerParameterTypeV1 Type => TriggerParameterTypeV1.Integer;
    public int? Min { get; set; }
    public int? Max { get; set; }
    public int? DefaultValue { get; set; }
  }
}
