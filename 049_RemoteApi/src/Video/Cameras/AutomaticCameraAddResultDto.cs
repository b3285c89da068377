/*
 * Holds the overall outcome of an automatic camera import together with the result for each
 * camera.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    [DataContract]
    public class AutomaticCameraAddResultDto : Dto
    {
        public AutomaticCameraImportResultDto AutomaticImportResult
        {
            get { return automaticImportResult; }
            set { automaticImportResult = value; }
        }
        public IList<CameraResultDto> CameraAddResult
        {
            get { return camerasAddResult; }
            set { camerasAddResult = value; }
        }

        /// <summary>
        /// The serialized members are these private fields, so the wire names are camerasAddResult
        /// and automaticImportResult rather than the property names.
        /// </summary>
        [DataMember]
        IList<CameraResultDto> camerasAddResult;

        [DataMember]
        AutomaticCameraImportResultDto automaticImportResult;
    }
}
