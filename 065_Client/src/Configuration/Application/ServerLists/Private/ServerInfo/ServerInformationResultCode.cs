/*
 * Outcome codes for a server information query; the explicit values keep the numbers fixed if
 * members are reordered.
 */
namespace Client.Configuration.Application.ServerLists.Private.ServerInfo
{
    public enum ServerInformationResultCode
    {
        /// <summary>
        /// The default value of this enum is zero, so an unset value reads as Success.
        /// </summary>
        Success = 0,
        CredentialsMismatch = 1,
        NoServerResponse = 2,
        NoContact = 3,
        ProtocolVersionMismatch = 4,
        ResolveHostNameFailed = 5,
        CommunicationFailure = 6,
        ServerTooBusy = 7,
        ServerIdMismatch = 8,
        Canceled = 9,
        MyTelvonexCredentialsMismatch = 10,
        RemoteAccessNoContact = 11,
        CertificateFirstTrust = 12,
    }
}
