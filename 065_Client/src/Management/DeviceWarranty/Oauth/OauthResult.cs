/*
 * Lists five OAuth outcomes, valued 0 to 4 in declaration order.
 */
namespace Client.Management.DeviceWarranty.Oauth
{
    public enum OauthResult
    {
        Success,

        AccessFailure,

        OtherFailure,

        Canceled,
        Ok,
    }
}
