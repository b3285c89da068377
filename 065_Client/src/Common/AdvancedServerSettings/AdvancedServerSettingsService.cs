/*
 * Fetches the advanced server settings that the facade reports as modified for one server and
 * converts each DTO into an AdvancedServerSetting. Cancellation and non-fatal failures are logged
 * and reported as a null result rather than thrown. Callers therefore have to tell a null result
 * apart from an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.AdvancedServerSettings.Data;
using WindowsClientApi.Common.ServerManagement;
using IAdvancedServerSettingsFacade = WindowsClientApi.Common.AdvancedConfiguration.IAdvancedServerSettingsFacade;

namespace Client.Common.AdvancedServerSettings {

	public class AdvancedServerSettingsService : IAdvancedServerSettingsService {
		private readonly IAdvancedServerSettingsFacade advancedServerSettingsFacade;

		public AdvancedServerSettingsService(IAdvancedServerSettingsFacade advancedServerSettingsFacade) {
			this.advancedServerSettingsFacade = advancedServerSettingsFacade;
		}

		/// <summary>
		/// Get modified advanced server settings for server
		/// </summary>
		/// <param name="serverId">Server Id</param>
		/// <param name="ct">Cancellation Token</param>
		/// <returns>Returns the modified settings, Returns null if cancelled or the settings could not be fetched</returns>
		public async Task<List<AdvancedServerSetting>> GetAllModifiedAdvancedServerSettingsAsync(ServerIdDto serverId, CancellationToken ct) {
			// This check is outside the try, so a null server id is not turned into a null result.
			Parameter.RequiresNotNull(serverId, nameof(serverId));
			try {
				// A token that is already cancelled ends here and, through the catch below,
				// returns null without calling the facade.
				ct.ThrowIfCancellationRequested();
				var advancedServerSettings = await advancedServerSettingsFacade.GetModifiedAdvancedServerSettingsAsync(serverId, ct);
				return advancedServerSettings.Select(advancedServerSetting => advancedServerSetting.ToAdvancedServerSetting()).ToList();
			} catch (OperationCanceledException) {
				Log.Info("GetAllModifiedAdvancedServerSettingsAsync cancelled.");
				return null;
			} catch (Exception ex) when (ex.IsNotFatal()) {
				Log.Info("Unable to fetch modified advanced server settings");
				return null;
			}
		}
	}
}
