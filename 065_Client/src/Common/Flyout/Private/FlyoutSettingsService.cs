/*
 * Reads and writes per-workspace pinned flyout ids and per-flyout widths in the general user
 * settings dictionaries. When no entry exists, it returns FlyoutId.Unknown or a width of 350.
 * Setters add or overwrite by key, so repeated calls keep only the last value.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.Settings;
using Client.Application.Workspace;

namespace Client.Common.Flyout.Private
{
	[SingleInstance]
	internal class FlyoutSettingsService : IFlyoutSettingsService
	{
		/// <summary>
		/// Width returned for any flyout id with no entry in FlyoutWidths.
		/// </summary>
		private const double DefaultFlyoutWidth = 350;

		private readonly IGeneralUserSettings generalUserSettings;

		public FlyoutSettingsService(IGeneralUserSettings generalUserSettings)
		{
			this.generalUserSettings = generalUserSettings;
		}

		public FlyoutId GetPinnedFlyoutId(WorkspaceIdentifier workspace)
		{
			if (this.generalUserSettings.PinnedFlyouts.ContainsKey(workspace))
			{
				return this.generalUserSettings.PinnedFlyouts[workspace];
			}

			return FlyoutId.Unknown;
		}

		public void SetPinnedFlyout(WorkspaceIdentifier workspace, FlyoutId flyoutId)
		{
			this.generalUserSettings.PinnedFlyouts[workspace] = flyoutId;
		}

		public double GetFlyoutWidth(FlyoutId flyoutId)
		{
			if (this.generalUserSettings.FlyoutWidths.ContainsKey(flyoutId))
			{
				return this.generalUserSettings.FlyoutWidths[flyoutId];
			}

			return DefaultFlyoutWidth;
		}

		public void SetFlyoutWidth(FlyoutId flyoutId, double width)
		{
			this.generalUserSettings.FlyoutWidths[flyoutId] = width;
		}
	}
}
