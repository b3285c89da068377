/*
 * Loads the siren-and-light profile names for one device id through the facade, and logs both
 * cancellation and failure.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.SirenAndLight;

namespace Client.Configuration.Rules.RuleHandling.Private
{
	public class SirenAndLightService : ISirenAndLightService
	{
		private readonly ISirenAndLightFacade sirenAndLightFacade;

		public SirenAndLightService(ISirenAndLightFacade sirenAndLightFacade)
		{
			this.sirenAndLightFacade = sirenAndLightFacade;
		}

		public async Task<IReadOnlyList<string>> GetProfilesAsync(IdDto idDto, CancellationToken ct)
		{
			// Starts as an empty list so that a canceled call still returns a non-null, empty
			// result.
			IReadOnlyList<string> profileNames = new List<string>();

			try
			{
				profileNames = await sirenAndLightFacade.GetProfilesAsync(idDto, ct);
			}
			catch (OperationCanceledException)
			{
				// Cancellation is swallowed here; the caller receives the empty list, not an
				// exception.
				Log.Debug("Operation was canceled.");
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Failed to get siren and light profile names on {idDto.Id}.", e);
				throw;
			}

			return profileNames;
		}
	}
}
