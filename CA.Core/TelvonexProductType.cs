namespace CA.Core
{
    /// <summary>Which program of a product runs; decides data, log and install folders and which toggles apply.</summary>
    public enum TelvonexProductType
    {
        None,
        Client,
        // the client under the name its argument parser uses (the client's toggles); declared after Client, so a
        // Client value still reads "Client" (folder names)
        SOM = Client,
        Server,
        Service,
        Installer,
        ReqWinRt,
        ServiceControl,
        ServiceControlConsole,
        Setup,
        ACS,
        Acm,
        ACAS,
        AcmAdminConsole,
        CameraStation,
        Release,
        B2B,
        AccessControl,
        Unknown
    }
}
