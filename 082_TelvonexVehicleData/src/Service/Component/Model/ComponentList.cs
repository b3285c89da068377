/*
 * The JSON property Plugins is read into Components when ComponentService deserializes the plugin
 * list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.Vehicle.Data.Service.Component.Model
{
    public class ComponentList
    {
        [JsonProperty("Plugins")]
        public IList<Component> Components { get; set; }
    }
}
