/*
 * Parameters of a sequence view: a name, privilege strings and a list of layout items.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class SequenceParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public IList<LayoutItemDto> LayoutItems { get; set; }
    }
}
