/*
 * Contract for opening help for a UI sender and saving help viewer settings.
 */
namespace Client.Application.Help
{
    public interface ILegacyHelpService
    {
        void SaveSettings();
        void Show(object sender);
    }
}
