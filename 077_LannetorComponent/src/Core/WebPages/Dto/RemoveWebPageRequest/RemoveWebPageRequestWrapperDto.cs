/*
 * Wraps the remove data under a RemoveWebPageRequest property without JSON name attributes.
 */
namespace Lannetor.Component.Core.WebPages.Dto.RemoveWebPageRequest;
public class RemoveWebPageRequestWrapperDto
{
    public required RemoveWebPageRequestDataDto RemoveWebPageRequest { get; set; }
}
