/*
 * Exposes the single call that installs the application's Help command handling.
 */
namespace Admin.Help
{
    public interface IAdminHelpService
    {
        void RegisterHelpCommandHandler();
    }
}
