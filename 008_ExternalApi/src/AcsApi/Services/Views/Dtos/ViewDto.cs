/*
 * Describes one view by id and a ViewType string, next to eleven optional parameter objects, one
 * per kind; nothing in this class ties ViewType to which object is set. Through LayoutItems and
 * ViewToBeAdded, views can nest inside other views to any depth.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class ViewDto
    {
        public string ViewId { get; set; }
        public string ViewType { get; set; }
        public VideoSourceParametersDto VideoSourceParameters { get; set; }
        public DeviceParametersDto DeviceParameters { get; set; }
        public FolderParametersDto FolderParameters { get; set; }
        public RootFolderParametersDto RootFolderParameters { get; set; }
        public LabelParametersDto LabelParameters { get; set; }
        public WebPageParametersDto WebPageParameters { get; set; }
        public ProxyWebPageParametersDto ProxyWebPageParameters { get; set; }
        public MapParametersDto MapParameters { get; set; }
        public SplitParametersDto SplitParameters { get; set; }
        public SequenceParametersDto SequenceParameters { get; set; }
        public HotspotParametersDto HotspotParameters { get; set; }
    }
}
