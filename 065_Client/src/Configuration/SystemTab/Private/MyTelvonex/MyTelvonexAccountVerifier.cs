/*
 * Checks account credentials for a server and reports the outcome as a result value instead of
 * throwing for expected failures. SignInClientAsync does the work from the client. It rejects
 * half-filled credentials and refuses while remote access is on for one product type. When both
 * fields are blank it removes the stored client token; otherwise it signs in through the device
 * sign-in service and stores the returned token and secret for the server.
 * CheckTelvonexIdentityAsync calls it first and asks the server to check the credentials itself
 * only when the client got no contact and a server id is given.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Web;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.OAuth;
using Telvonex.Core.Contracts;
using CA.Core.ApplicationSettings;
using TelvonexProduct = CA.Core.TelvonexProduct;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.RemoteAccess;

namespace Client.Configuration.SystemTab.Private.MyTelvonex
{
    public class MyTelvonexAccountVerifier : IMyTelvonexAccountVerifier
    {
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IDeviceSignInService deviceSignInService;
        private readonly IProductInformation productInformation;

        public MyTelvonexAccountVerifier(
            IMyTelvonexFacade myTelvonexFacade, 
            IRemoteAccessFacade remoteAccessFacade, 
            IDeviceSignInService deviceSignInService,
            IProductInformation productInformation)
        {
            this.myTelvonexFacade = myTelvonexFacade;
            this.remoteAccessFacade = remoteAccessFacade;
            this.productInformation = productInformation;
            this.deviceSignInService = deviceSignInService;
        }

        public async Task<MyTelvonexAccountResult> CheckTelvonexIdentityAsync(
            Telvonex.ClientCommunication.Servers.ServerId serverId, string userName, string password, CancellationToken ct)
        {
            var result = await SignInClientAsync(serverId, userName, password, ct);
            // Example: client sign-in times out after 20 seconds and gives NoContact. With a
            // non-empty server id, the server-side check's result replaces it; with
            // ServerId.Empty, NoContact is returned.
            if (result == MyTelvonexAccountResult.NoContact && serverId != Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                Log.Debug(@"Could not sign in from the client, trying to sign in from the server");
                result = (await myTelvonexFacade.CheckMyTelvonexCredentialsAsync(serverId, userName, password, ct)).ToMyTelvonexAccountResult();
            }
            return result;
        }

        public async Task<MyTelvonexAccountResult> SignInClientAsync(
            Telvonex.ClientCommunication.Servers.ServerId serverId, string userName, string password, CancellationToken ct)
        {
            try
            {
                // The linked source cancels when either the caller's token or the 20-second
                // timeout fires; the OperationCanceledException handler below tells the two apart.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(new[] { ct }))
                {
                    cts.CancelAfter(MaxOperationTimeout);
                    var linkedCt = cts.Token;

                    // True when exactly one of the two is blank, for example a user name with no
                    // password.
                    if (string.IsNullOrWhiteSpace(userName) != string.IsNullOrWhiteSpace(password))
                    {
                        return MyTelvonexAccountResult.InvalidCredentials;
                    }
                    
                    if (productInformation.TelvonexProduct == TelvonexProduct.Asura &&
                        await remoteAccessFacade.IsRemoteAccessEnabledAsync(serverId, linkedCt))
                    {
                        return MyTelvonexAccountResult.RemoteAccessEnabled;
                    }

                    // Both fields blank means clearing the account. A false answer from the facade
                    // is reported as RemoteAccessEnabled, the same as in the sign-in branch below.
                    if (string.IsNullOrWhiteSpace(userName) && string.IsNullOrWhiteSpace(password))
                    {
                        return await myTelvonexFacade.RemoveClientAccessTokenAsync(serverId, linkedCt)
                            ? MyTelvonexAccountResult.Ok
                            : MyTelvonexAccountResult.RemoteAccessEnabled;
                    }

                    var credentials = await deviceSignInService.SignInAcsClientAsync(userName, password, linkedCt);

                    return await myTelvonexFacade.SetClientAccessTokenAsync(serverId,
                        credentials.Token, credentials.Secret, linkedCt)
                        ? MyTelvonexAccountResult.Ok
                        : MyTelvonexAccountResult.RemoteAccessEnabled;
                }
            }
            catch (UnauthorizedException)
            {
                return MyTelvonexAccountResult.InvalidCredentials;
            }
            catch (InvalidCredentialsWebException)
            {
                return MyTelvonexAccountResult.InvalidCredentials;
            }
            catch (NoContactWebException)
            {
                return MyTelvonexAccountResult.NoContact;
            }
            catch (TelvonexWebException e)
            {
                Log.Error($@"Failed to check MyTelvonex credentials: {e}");
                return MyTelvonexAccountResult.Failed;
            }
            catch (OperationCanceledException)
            {
                // Cancellation that the caller did not request is taken to be the timeout and is
                // reported as no contact.
                if (ct.IsCancellationRequested)
                {
                    // Cancelation was requested from outside, so propagate it
                    throw;
                }
                
                Log.Warn("Timeout while checking MyTelvonex credentials");
                return MyTelvonexAccountResult.NoContact;
            }
        }

        /// <summary>
        /// Caps the whole client-side attempt, including the remote-access check, the sign-in and
        /// the token update.
        /// </summary>
        private static readonly TimeSpan MaxOperationTimeout = TimeSpan.FromSeconds(20);
    }
}
