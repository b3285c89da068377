/*
 * Creates a named system mutex, asking initial ownership for the calling thread, and keeps it in a
 * settable static property.
 */
namespace Client.Application.Multiversion
{
    using System.Threading;

    public static class AcsClientProcess
    {
        private const string ProcessMutexGuid = "16EC887A-CB3E-4973-8B4E-2F3CCD7F9BD6" + "_ACS_CLIENT";

        public static Mutex Mutex { get; set; } = CreateMutex();

        public static Mutex CreateMutex()
        {
            return new Mutex(true, AcsClientProcess.ProcessMutexGuid);
        }
    }
}
