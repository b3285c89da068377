/*
 * Supplies the device-management flyout list, which holds a single item for the device tags
 * control. The first call builds that item through the injected factory from the tag title,
 * tooltip and tags view model. Later calls return the cached array.
 */
using Client.Common.Flyout;
using Client.Management.DeviceManagement.List.Tags;
using Client.Properties;

namespace Client.Management.DeviceManagement.Private;

public class CameraManagementFlyoutProvider : ICameraManagementFlyoutProvider
{
    private readonly ITagsControlViewModel tagsControlViewModel;
    private readonly Func<FlyoutItemViewModelParameters, IFlyoutItemViewModel> flyoutProvider;

    private IEnumerable<IFlyoutItemViewModel> flyouts;

    public CameraManagementFlyoutProvider(
        ITagsControlViewModel tagsControlViewModel,
        Func<FlyoutItemViewModelParameters, IFlyoutItemViewModel> flyoutProvider)
    {
        this.tagsControlViewModel = tagsControlViewModel;
        this.flyoutProvider = flyoutProvider;
    }

    public IEnumerable<IFlyoutItemViewModel> Provide()
    {
        // Cached after the first call, so the factory runs at most once per provider instance.
        if (flyouts != null)
        {
            return flyouts;
        }
        var parameters = new FlyoutItemViewModelParameters(Resources.DeviceTagsFlyout_Title, 
            Resources.CameraManagementFlyoutProvider_Tooltip_Tag_tooltip, "Device tags", tagsControlViewModel);
        flyouts = new[]
        {
            flyoutProvider(parameters)
        };
        return flyouts;
    }
}
