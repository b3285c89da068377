/*
 * Error body sent to clients; NotifyUser stays true unless a caller sets it to false.
 */
namespace Lannetor.Component.BFF.Shared.Models;

public class ErrorResponseModel
{
  public required string Message { get; set; }

  public bool NotifyUser { get; set; } = true;
}
