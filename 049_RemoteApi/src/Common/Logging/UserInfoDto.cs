/*
 * Plain holder of user and machine identity strings; unlike its neighbours, it has no data
 * contract attributes.
 */
namespace WindowsClientApi.Common.Logging
{
    public class UserInfoDto
    {
        public string UserName { get; set; }
        public string Sid { get; set; }
        public string MachineName { get; set; }
        public string MachineWindowsUser{ get; set; }
    }
}
