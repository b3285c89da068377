/*
 * Paging-session creation input: an optional duplex device and a list of targets that validation
 * rejects when empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.BFF.Aam.Paging.Models;

public class CreatePagingSessionRequestModel
{
    public string? DuplexDevice { get; set; }
    
    [MinLength(1, ErrorMessage = "Can not create session without targets.")]
    public required List<string> Targets { get; set; }
}
