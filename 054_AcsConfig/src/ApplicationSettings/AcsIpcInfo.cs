/*
 * Supplies two fixed names in the Windows Global\ namespace, one for client shutdown and one for
 * service-control shutdown.
 */
namespace AcsConfig.ApplicationSettings
{
    public static class AcsIpcInfo
    {
        public static string GlobalClientShutdownEventName => @"Global\d1dfc473-0243-40b5-be79-fdf652b3c9e1";
        public static string GlobalServiceControlShutdownEventName => @"Global\74CEE5A4-8BAB-486b-8F32-02B0B52FC787";
    }
}
