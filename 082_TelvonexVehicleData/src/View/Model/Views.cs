/*
 * Wraps the view list, read from JSON property Views; null becomes empty.
 */
namespace Telvonex.Vehicle.Data.View.Model;

using Newtonsoft.Json;

public class Views
{
    public Views(IList<View> viewList)
    {
        this.ViewList = viewList ?? new List<View>();
    }

    [JsonProperty("Views")]
    public IList<View> ViewList { get; }
}
