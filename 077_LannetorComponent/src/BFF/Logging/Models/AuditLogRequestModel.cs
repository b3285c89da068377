/*
 * Request body carrying one audit log message of at most 2000 characters.
 */
namespace Lannetor.Component.BFF.Logging.Models;

using System.ComponentModel.DataAnnotations;

public class AuditLogRequestModel
{
  [MaxLength(2000)]
  public required string LogMessage { get; set; }
}
