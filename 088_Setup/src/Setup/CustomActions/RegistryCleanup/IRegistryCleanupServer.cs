using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.RegistryCleanup
{
    internal interface IRegistryCleanupServer
    {
        ActionResult Cleanup();
    }
}
