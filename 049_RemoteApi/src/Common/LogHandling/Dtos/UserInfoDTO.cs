/*
 * Plain holder of four user and machine strings, with no DataContract or DataMember attributes,
 * unlike the surrounding DTOs.
 */
#region


#endregion

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    public class UserInfoDto
    {
        public string UserName { get; set; }

        public string Sid { get; set; }

        public string MachineName { get; set; }

        public string MachineWindowsUser { get; set; }
    }
}
