/*
 * Validation outcome: a validity flag and a message that defaults to empty.
 */
namespace Lannetor.Component.BFF.Shared.Models;

public class ValidateResponseModel
{
  public bool IsValid { get; set; }
  public string Message { get; set; } = string.Empty;
}
