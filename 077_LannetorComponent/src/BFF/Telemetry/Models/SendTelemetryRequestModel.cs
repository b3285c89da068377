/*
 * Request body for the telemetry event endpoint; the message is capped at 2000 characters.
 */
namespace Lannetor.Component.BFF.Telemetry.Models;

using System.ComponentModel.DataAnnotations;

public class SendTelemetryRequestModel
{
  [MaxLength(2000)]
  public required string Message { get; set; }
}
