/*
 * Holds the display names of the six ACS actions the component supports as a shared static list.
 */
namespace Lannetor.Component.Core.AcsActions;

public static class SupportedActions
{
#pragma warning disable CA1861
    public static readonly List<string> SupportedAcsActions =
    [
        "Play Audio File",
        "Stop Audio File",
        "Enable or disable target",
        "Set volume",
        "Mute volume",
        "Offset volume"
    ];
#pragma warning restore CA1861
}
