/*
 * Wraps a web page's string identifier. With returns a copy, and ToString prints an identifier of
 * abc as "Id: abc".
 */
using System.Runtime.CompilerServices;
using Telvonex.Core;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class WebPageIdDto
    {
        public WebPageIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public WebPageIdDto With(
            With<string> id = default)
        {
            return new(id.Or(Id));
        }

        public override string ToString()
        {
            return I($"{nameof(Id)}: {Id}");
        }
    }
}
