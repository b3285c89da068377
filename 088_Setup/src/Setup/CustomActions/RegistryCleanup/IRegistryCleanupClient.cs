using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.RegistryCleanup
{
    internal interface IRegistryCleanupClient
    {
        ActionResult Cleanup();
    }
}
