/*
 * Parameters of a split view: a name, privileges, optional column and row counts, and the layout
 * items it holds.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class SplitParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public int? ColumnCount { get; set; }
        public int? RowCount { get; set; }
        public IList<LayoutItemDto> LayoutItems { get; set; }
    }
}
