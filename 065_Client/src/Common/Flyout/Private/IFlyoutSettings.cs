/*
 * Persists which flyouts are pinned and how wide flyouts are, as two settable dictionaries.
 */
namespace Client.Common.Flyout.Private
{
    using Configuration.Application.Settings;
    using Client.Configuration.Application.Settings;

    public interface IFlyoutSettings
    {
        FlyoutSettingsDictionary PinnedFlyouts { get; set; }

        FlyoutWidthSettingsDictionary FlyoutWidths { get; set; }
    }
}
