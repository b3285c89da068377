/*
 * Pairs a device id with an HTTPS port; the constructor sets both, and both stay publicly writable
 * afterwards.
 */
namespace Client.Configuration.Cameras.CameraConfiguration
{
    public class PreviousWorkingHttpsConfiguration
    {
        public PreviousWorkingHttpsConfiguration(int deviceId, int httpsPort)
        {
            this.DeviceId = deviceId;
            this.HttpsPort = httpsPort;
        }
        public int DeviceId { get; set; }
        public int HttpsPort { get; set; }
    }
}
