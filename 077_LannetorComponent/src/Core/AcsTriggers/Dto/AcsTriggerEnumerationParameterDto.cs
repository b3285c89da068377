/*
 * Describes a trigger parameter whose value is picked from a fixed list of options, reporting
 * itself as the Enumeration type.
 */
using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Dto
{
  public class AcsTriggerEnumerationParameterDto : AcsTriggerParameterDto
  {
    public override TriggerParameterTypeV1 Type => TriggerParameterTypeV1.Enumeration;
    public required IReadOnlyList<AcsTriggerParameterOptionDto> Options { get; set; }
    public string DefaultOptionId { get; set; }
  }
}
