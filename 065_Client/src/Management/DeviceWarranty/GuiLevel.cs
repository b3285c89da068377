/*
 * Lists four GUI levels; their integer values follow declaration order from zero.
 */
namespace Client.Management.DeviceWarranty
{
    public enum GuiLevel
    {
        NoGui,

        PopupRequestIfEnabled,

        ForceLoginIfNeeded,
        NoGuiNoForce,
    }
}
