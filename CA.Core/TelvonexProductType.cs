namespace CA.Core
{
    /// <summary>Which program of a product runs; decides data, log and install folders and which toggles apply.</summary>
    public enum TelvonexProductType
    {
        None,
        Client,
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
        SOM,
        B2B,
        AccessControl,
        Unknown
    }
}
