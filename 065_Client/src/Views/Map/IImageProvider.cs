/*
 * Gets a map image for a MapViewFrame asynchronously, returned as a string.
 */
using System.Threading.Tasks;

namespace Client.Views.Map;

public interface IImageProvider
{
    Task<string> GetMapAsync(Data.MapViewFrame map);
}
