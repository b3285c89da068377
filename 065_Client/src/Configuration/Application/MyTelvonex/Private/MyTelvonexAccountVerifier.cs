/*
 * Checks account credentials for a server and stores the resulting access, trying from the client
 * first. SignInClientAsync runs the whole client attempt under one 20-second timeout linked to the
 * caller's token. It first rejects a user name and password where only one is blank. It then stops
 * if remote access is enabled. With both fields blank it removes the stored token; otherwise it
 * signs in and stores the returned token and secret. Web exceptions and the timeout are turned
 * into result values. CheckTelvonexIdentityAsync asks the server to check the credentials only
 * when the client attempt ends in NoContact and a real server id is given.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Web;
using Telvonex.Web.DeviceSignalChannel;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.RemoteAccess;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class MyTelvonexAccountVerifier : IMyTelvonexAccountVerifier
    {
        /// <summary>
        /// One budget for the whole SignInClientAsync sequence, not for each call within it.
        /// </summary>
        private static readonly TimeSpan MaxOperationTimeout = TimeSpan.FromSeconds(20);

        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IDeviceSignInService deviceSignInService;
        
        public MyTelvonexAccountVerifier(
            IMyTelvonexFacade myTelvonexFacade,
            IRemoteAccessFacade remoteAccessFacade,
            IDeviceSignInService deviceSignInService)
        {
            this.myTelvonexFacade = myTelvonexFacade;
            this.remoteAccessFacade = remoteAccessFacade;
            this.deviceSignInService = deviceSignInService;
        }

        public async Task<MyTelvonexAccountResult> CheckTelvonexIdentityAsync(
            ServerId serverId, string userName, string password, CancellationToken ct)
        {
            MyTelvonexAccountResult result = await this.SignInClientAsync(serverId, userName, password, ct);
            
            // The fallback runs only on NoContact, which includes the 20-second timeout. An empty
            // server id is excluded because there is no server to ask.
            if (result == MyTelvonexAccountResult.NoContact && 
                serverId != ServerId.Empty)
            {
                // We can't login from the client for some reason, try logging in from the server
                Log.Debug("Could not sign in from the client, trying to sign in from the server");
                // The server's answer replaces the client result after conversion; every other
                // client result is returned unchanged.
                result = Converter.ToMyTelvonexAccountResult(await this.myTelvonexFacade.CheckMyTelvonexCredentialsAsync(serverId, userName, password, ct)); 
            }
            
            return result;
        }

        public async Task<MyTelvonexAccountResult> SignInClientAsync(
            ServerId serverId, string userName, string password, CancellationToken ct)
        {
            try
            {
                // Cancel this task when the timeout is reached or the calling task is canceled
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                // The timer starts before the blank check. Because the source is linked,
                // cancelling the caller's token also cancels linkedCt.
                cts.CancelAfter(MaxOperationTimeout);
                CancellationToken linkedCt = cts.Token;

                if (string.IsNullOrWhiteSpace(userName) != string.IsNullOrWhiteSpace(password))
                {
                    return MyTelvonexAccountResult.InvalidCredentials;
                }

                bool isRemoteAccessEnabled = await this.remoteAccessFacade
                                                       .IsRemoteAccessEnabledAsync(serverId, linkedCt);
                // With remote access enabled, the method returns before any token is removed or
                // any sign-in is attempted.
                if (isRemoteAccessEnabled)
                {
                    return MyTelvonexAccountResult.RemoteAccessEnabled;
                }

                // Both blank means the account is being cleared: the stored client token is
                // removed, and the facade's bool maps to Success or Failed.
                if (string.IsNullOrWhiteSpace(userName) && string.IsNullOrWhiteSpace(password))
                {
                    return await this.myTelvonexFacade.RemoveClientAccessTokenAsync(serverId, linkedCt) 
                        ? MyTelvonexAccountResult.Success 
                        : MyTelvonexAccountResult.Failed;
                }

                // Signs in from the client; the token and secret it returns are stored for this
                // server.
                var credentials = await this.deviceSignInService.SignInAcsClientAsync(userName, password, linkedCt);
                
                return await this.myTelvonexFacade.SetClientAccessTokenAsync(serverId, credentials.Token, credentials.Secret, linkedCt)
                    ? MyTelvonexAccountResult.Success
                    : MyTelvonexAccountResult.Failed;
            }
            catch (UnauthorizedException)
            {
                // Both unauthorized and invalid-credentials errors report InvalidCredentials, so
                // neither one triggers the server fallback.
                return MyTelvonexAccountResult.InvalidCredentials;
            }
            catch (InvalidCredentialsWebException)
            {
                return MyTelvonexAccountResult.InvalidCredentials;
            }
            catch (NoContactWebException)
            {
                // NoContact is the one result that makes CheckTelvonexIdentityAsync retry through
                // the server.
                return MyTelvonexAccountResult.NoContact;
            }
            catch (TelvonexWebException e)
            {
                // Any other web exception caught here is logged and reported as Failed, with no
                // fallback.
                Log.Error($"Failed to check MyTelvonex credentials: {e}");
                return MyTelvonexAccountResult.Failed;
            }
            catch (OperationCanceledException)
            {
                // Caller cancellation propagates. A cancel from the 20 s timer becomes NoContact,
                // which lets CheckTelvonexIdentityAsync try the server.
                if (ct.IsCancellationRequested)
                {    
                    throw;
                }
                
                Log.Warn("Timeout while checking MyTelvonex credentials");
                // Only the internal timer gets here, because a cancelled caller token has already
                // rethrown above.
                return MyTelvonexAccountResult.NoContact;
            }
        }
    }
}
