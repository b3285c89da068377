/*
 * Uses only the inherited before and after SiteDto lists.
 */
using Lannetor.Component.Core.Site.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Sites;

public class SiteUpdatedMessage : DtoTypeChangeMessage<SiteDto>
{
}
