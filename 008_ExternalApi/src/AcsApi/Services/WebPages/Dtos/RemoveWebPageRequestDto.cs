/*
 * Names the web page to remove. With builds a copy with a new identifier, and ToString nests the
 * identifier's own text, so an id of abc prints as "WebPageId: Id: abc".
 */
using System.Runtime.CompilerServices;
using Telvonex.Core;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class RemoveWebPageRequestDto
    {
        public RemoveWebPageRequestDto(WebPageIdDto webPageId)
        {
            WebPageId = webPageId;
        }

        public WebPageIdDto WebPageId { get; }

        public RemoveWebPageRequestDto With(
            With<WebPageIdDto> webPageId = default)
        {
            return new(webPageId.Or(WebPageId));
        }

        public override string ToString()
        {
            return I($"{nameof(WebPageId)}: {WebPageId}");
        }
    }
}
