/*
 * WCF contract exposing Telvonex settings as properties whose accessors are the operations. The
 * identity can be read and written remotely, while the user and the HasTelvonexIdentity flag are
 * get-only.
 */
using System.ServiceModel;

namespace WindowsClientApi.Common.SystemSettings
{
    [Acm]
    [ServiceContract]
    public interface ISystemSettingsFacade
    {
        TelvonexIdentityDto TelvonexIdentity
        {
            [OperationContract] get;
            [OperationContract] set;
        }

        /// <summary>
        /// TelvonexUser is read-only remotely; only a getter is exposed.
        /// </summary>
        TelvonexUserDto TelvonexUser
        {
            [OperationContract] get;
        }

        bool HasTelvonexIdentity
        {
            [OperationContract] get;
        }
    }
}
