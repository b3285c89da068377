/*
 * Parameters of a label view: its text and privilege strings.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class LabelParametersDto
    {
        public string Text { get; set; }
        public List<string> Privileges { get; set; }
    }
}
