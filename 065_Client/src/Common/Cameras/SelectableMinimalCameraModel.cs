/*
 * Pairs a MinimalCameraViewModel with a checked flag for selectable lists.
 */
namespace Client.Common.Cameras
{
    public class SelectableMinimalCameraModel: Data.SelectableModel<Data.MinimalCameraViewModel>
    {
        public SelectableMinimalCameraModel()
        {
        }
    }
}
