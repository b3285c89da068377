/*
 * Body for the front-end log endpoint: LogLevel is limited to 0–5 (Trace through Critical), so
 * None (6) falls outside the range, and the message is capped at 2000 characters.
 */
namespace Lannetor.Component.BFF.Logging.Models;

using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;

public class LogRequestModel
{
  [Range(minimum: 0, maximum: 5)]
  public required LogLevel LogLevel { get; set; }

  [MaxLength(2000)]
  public required string LogMessage { get; set; }
}
