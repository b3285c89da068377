/*
 * Parameters of a web page view: a name, privilege strings and a URL.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class WebPageParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public string Url { get; set; }
    }
}
