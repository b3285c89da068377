/*
 * Same shape as FolderParametersDto: a name, privilege strings and a list of layout items.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class RootFolderParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public List<LayoutItemDto> LayoutItems { get; set; }
    }
}
