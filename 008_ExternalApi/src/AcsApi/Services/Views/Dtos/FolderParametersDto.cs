/*
 * Parameters of a folder view: a name, privilege strings and the layout items it contains.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class FolderParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public List<LayoutItemDto> LayoutItems { get; set; }
    }
}
