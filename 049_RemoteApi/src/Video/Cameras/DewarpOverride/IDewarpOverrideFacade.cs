using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras.DewarpOverride
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IDewarpOverrideFacade
    {
        /// <remarks>For internal use only.</remarks>
        Task EnableDewarpOverrideAsync(DewarpOverrideDto dewarpOverride);

        /// <remarks>For internal use only.</remarks>
        Task DisableDewarpOverrideAsync(IdDto cameraId);
    
        /// <remarks>For internal use only.</remarks>
        Task<bool> IsDewarpOverriddenAsync(IdDto cameraId);
    }
}
