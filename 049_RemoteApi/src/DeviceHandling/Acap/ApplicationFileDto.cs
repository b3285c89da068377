using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Represent one acap application file.
    /// </summary>
    [DataContract]
    public class ApplicationFileDto : Dto
    {
        /// <summary>
        /// Licence files are matched to devices by their DeviceId, where -1 marks a file that is
        /// valid for every device; the list is kept as passed.
        /// </summary>
        public ApplicationFileDto(Guid applicationFileHandle, IList<LicenseKeyFileListItem> licenseKeyFileList)
        {
            ApplicationFileHandle = applicationFileHandle;
            LicenseKeyFileList = licenseKeyFileList;
        }

        /// <summary>
        /// Application file handle
        /// </summary>
        [DataMember]
        public Guid ApplicationFileHandle { get; private set; }

        /// <summary>
        /// List of licenses that this application has
        /// </summary>
        [DataMember]
        public IList<LicenseKeyFileListItem> LicenseKeyFileList { get; private set; }
    }
}
