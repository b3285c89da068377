/*
 * Declares one call that installs the highest supported motion detection version on a camera and
 * returns a bool.
 */
using WindowsClientApi.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    [ServiceContract]
    public interface IAcapVmdInstallationFacade
    {
        [OperationContract]
        Task<bool> InstallHighestSupportedVmdAsync(IdDto cameraIdDto);
    }
}
