/*
 * Immutable holder of camera login credentials and the security mode that goes with them. When the
 * caller omits the mode, it falls back to HttpDigest.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class AuthenticationInfoDto
    {
        public AuthenticationInfoDto(string username, string password, SecurityModeDto securityMode = SecurityModeDto.HttpDigest)
        {
            Username = username;
            Password = password;
            SecurityMode = securityMode;
        }

        public string Username { get; }
        public string Password { get; }
        public SecurityModeDto SecurityMode { get; }
    }
}
