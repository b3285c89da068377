/*
 * Returns the identifier of a newly created paging session.
 */
namespace Lannetor.Component.BFF.Aam.Paging.Models;

public class CreatePagingSessionResponseModel
{
    public required string SessionId { get; set; }
}
