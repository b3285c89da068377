/*
 * Checks device credentials through a facade caller and applies the results to discovered-device
 * view models. The single-device methods wrap one facade call each. The batch method turns every
 * view model into a request, sends them all in one call, and handles each reply in a callback as
 * it arrives. Each view model's IsVerifyingCredentials flag is raised before the call and cleared
 * in a finally block, so it drops even if the call throws or is cancelled. Replies are matched
 * back to view models by DeviceIdentifier.
 */
using Client.Configuration.Cameras.SetupWizard.Private;
using CA.Core.Remoting;
using Client.Configuration.Devices.Certificate.Private;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	public class CredentialsVerifier : ICredentialsVerifier
	{
		public async Task<VerifiedDeviceDto> VerifyCredentialsAsync( ConnectionInfoDto connectionInfo, CancellationToken ct )
		{
            connectionInfo.RequiresNotNull();

			return await this.facadeCaller.VerifyCredentialsAsync( connectionInfo, ct );
		}

		public async Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync( ConnectionInfoDto connectionInfo, CancellationToken ct )
		{
			connectionInfo.RequiresNotNull();

			return await this.facadeCaller.VerifyCachedCredentialsAsync( connectionInfo, ct );
		}

		/// <summary>
		/// Returns the error status in every outcome, and stores the credentials on the view model
		/// only when the reply has no error.
		/// </summary>
		public async Task<ErrorStatusDto> VerifyAndUpdateCredentialsAsync( IDiscoveredDeviceViewModel deviceViewModel, string userName, string password, bool useDigest, CancellationToken ct )
		{
            deviceViewModel.RequiresNotNull();
            userName.RequiresNotNull();
			password.RequiresNotNull();

			deviceViewModel.IsVerifyingCredentials = true;

			try
			{
				ConnectionInfoDto connectionInfo = Converter.ToConnectionInfoDto( deviceViewModel.Device, userName, password, useDigest );
				VerifiedDeviceDto verifiedDevice = await this.facadeCaller.VerifyCredentialsAsync( connectionInfo, ct );

				var error = verifiedDevice.ErrorStatusDto;
				if( error.HasError )
				{
					// An invalid-credentials error is returned to the caller but not written to
					// the view model, so the device keeps its previous status. Any other error is
					// shown on the device.
					if( !error.HasInvalidCredentials )
					{
						deviceViewModel.UpdateErrorStatus( error );
					}
				}
				else
				{
					deviceViewModel.UpdateCredentials( verifiedDevice, userName, password, useDigest );
				}

				return error;
			}
			finally
			{
				deviceViewModel.IsVerifyingCredentials = false;
			}
		}

		public async Task UpdateCredentialsAsync( IEnumerable<IDiscoveredDeviceViewModel> devices, string userName, string password, bool useDigest, CancellationToken ct )
		{
			devices.RequiresNotNull();
			userName.RequiresNotNull();
			password.RequiresNotNull();
			ct.ThrowIfCancellationRequested();

			await Log.Context( async () =>
			{
				Log.Info( "Started" );

				// With digest enabled, devices flagged as having insecure communication are left
				// out. ToList fixes the filtered set, so the flag loop, the request list, the
				// callback lookups and the final count all see the same devices. Without digest,
				// the passed sequence is used as is.
				IEnumerable<IDiscoveredDeviceViewModel> devicesToUpdate = useDigest ? devices.Where( device => !device.HasInsecureCommunication ).ToList() : devices;

				// With nothing to verify, this returns before any flag is raised or any facade
				// call is made.
				if( !devicesToUpdate.Any() )
				{
					return;
				}
				foreach( var device in devicesToUpdate )
				{
					device.IsVerifyingCredentials = true;
					Log.Debug( "Trying credentials on {0}", device.MacAddress );
				}

				List<VerifyDeviceRequestDto> connectionInfos = devicesToUpdate.Select( viewModel => Converter.ToVerifyDeviceRequestDto( viewModel.Device, userName, password, useDigest ) ).ToList();

				int successfulCount = 0;

				// The callback runs once per device reply. Errored replies clear that device's
				// flag and show the error. Replies without an error or invalid credentials add to
				// the counter and store the credentials.
				var result = new RemotePartialResult<VerifiedDeviceDto>( verifiedDevice =>
				                                                         {
					                                                         if( verifiedDevice.ErrorStatusDto.HasError )
						                                                         {
							                                                         IDiscoveredDeviceViewModel matchingViewModel = FindMatchingDeviceViewModel( devicesToUpdate, verifiedDevice );
							                                                         matchingViewModel.IsVerifyingCredentials = false;

							                                                         matchingViewModel.UpdateErrorStatus( verifiedDevice.ErrorStatusDto );

							                                                         return;
						                                                         }

					                                                         // A reply reaching this point has no error, so this
					                                                         // check only filters replies that set
					                                                         // HasInvalidCredentials while HasError is false.
					                                                         // Such a reply is neither counted nor applied.
					                                                         if( !verifiedDevice.ErrorStatusDto.HasInvalidCredentials )
						                                                         {
							                                                         Log.Debug( "Verified credentials success on {0}", verifiedDevice.MacAddress );
							                                                         successfulCount++;

							                                                         IDiscoveredDeviceViewModel matchingViewModel = FindMatchingDeviceViewModel( devicesToUpdate, verifiedDevice );
							                                                         // A reply whose DeviceIdentifier matches none of the
							                                                         // sent devices is still counted as successful but is
							                                                         // only logged.
							                                                         if( matchingViewModel != null )
								                                                         {
									                                                         matchingViewModel.UpdateCredentials( verifiedDevice, userName, password, useDigest );
								                                                         }
							                                                         else
								                                                         {
									                                                         Log.Warn( "Could not find device matching {0}", verifiedDevice.MacAddress );
								                                                         }
						                                                         }
				                                                         } );

				try
				{
					await this.facadeCaller.VerifyCredentialsAsync( connectionInfos, result, ct );
				}
				finally
				{
					// Clears the flag on every device, including those already cleared by the
					// callback. This step also runs if the call throws or is cancelled.
					foreach( IDiscoveredDeviceViewModel device in devicesToUpdate )
					{
						device.IsVerifyingCredentials = false;
					}
				}
				// For example, three devices sent with two successful replies logs "Successful: 2,
				// Total: 3".
				Log.Info( "Finished. Successful: {0}, Total: {1}", successfulCount, devicesToUpdate.Count() );

			} );
		}

		private static IDiscoveredDeviceViewModel FindMatchingDeviceViewModel( IEnumerable<IDiscoveredDeviceViewModel> deviceViewModels, VerifiedDeviceDto verifiedDevice )
		{
			// Returns the first view model with the same DeviceIdentifier, or null if none
			// matches.
			return deviceViewModels.FirstOrDefault( viewModel => viewModel.Device.DeviceIdentifier == verifiedDevice.DeviceIdentifier );
		}

		public CredentialsVerifier( ICredentialsVerifierFacadeCaller facadeCaller )
		{
			this.facadeCaller = facadeCaller;
		}

		private readonly ICredentialsVerifierFacadeCaller facadeCaller;
	}
}
