/*
 * Wizard page where the user can choose an HTTP search over typed IP ranges and port ranges, with
 * both text fields checked by registered validators. Before moving on, the page multiplies the
 * number of addresses by the number of ports. It refuses to continue above a hard limit and asks
 * for confirmation above a soft limit. On leaving, it writes either the HttpRange method with its
 * parameters or the Default method into WizardState, and DeviceSearcherProvider reads that choice
 * later. Setting UseIpRangeSearch to false marks the page as skipped.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.Threading.Tasks;
	using System.Windows;

	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;
	using Telvonex.UI.Mvvm;

	using WindowsClientApi.DeviceHandling.DeviceDiscovery;

	using Client.Common.UI.ValidationRules;
	using Client.Common.UI.Wizard;
	using Client.Properties;

	using Telvonex.Net.Range;

	public class IPRangeControlViewModel : WizardPageViewModelBase<WizardState>, IIPRangeControlViewModel
	{
		private const string DefaultHttpPort = "80";

		/// <summary>
		/// These limits apply to addresses times ports. Above 65536, navigation is blocked with an
		/// OK box. From 257 up to 65536, the user decides with a Yes/No box.
		/// </summary>
		private const int MaxNumberOfEndpointsHardLimit = 65536;
		private const int MaxNumberOfEndpointsSoftLimit = 256;

		private readonly IViewService viewService;

		private bool useIpRangeSearch;

		public IPRangeControlViewModel(IViewService viewService)
		{
			this.viewService = viewService;

			RegisterValidators(() => this.SelectedIPRange, new IPRangeValidationRule());
			RegisterValidators(() => this.HttpPortRange, new PortRangeValidator());
		}

		public override string Title => Resources.IPRangeControlViewModel_Title;

		public bool UseIpRangeSearch
		{
			get
			{
				return useIpRangeSearch;
			}
			set
			{
				this.useIpRangeSearch = value;
				// IsSkipped always holds the inverse of this flag, so the page is marked skipped
				// whenever range search is off.
				IsSkipped = !this.useIpRangeSearch;
			}
		}

		// Example of a legal input:  10.12.12-18 10.12.18-20 127.0.0.0-255
		public string SelectedIPRange
		{
			get { return Property<string>(() => SelectedIPRange); }
			set { Property<string>(() => SelectedIPRange, value); }
		}

		/// <summary>
		/// Gets or sets the list of http ports used for HTTP range search.
		/// </summary>
		/// <remarks>
		/// Examples of valid inputs: 
		/// 21, 25, 22-25, 22, 23, 26-27, 29".
		/// </remarks>
		public string HttpPortRange
		{
			get { return Property<string>(() => HttpPortRange); } 
			set { Property<string>(() => HttpPortRange, value); }
		}

		public override bool CanNavigateToNext
		{
			// Only the IP range text is checked here; the port text is not.
			get { return !string.IsNullOrEmpty(this.SelectedIPRange); }
		}

		public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
		{
			// For example, a range that counts 256 addresses with ports 80 and 8080 gives 256 * 2
			// = 512. That is under the hard limit but over the soft one, so the Yes/No answer
			// decides. A total of 256 or less goes through without any prompt.
			long numberOfEndpoints = this.CalculateNumberOfEndpoints();

			if (numberOfEndpoints > MaxNumberOfEndpointsHardLimit)
			{
				string message = ResourcesExtension.FormatUI(Resources.IPRangeControl_MaxNumberOfEndpointsWarning, new object[] { numberOfEndpoints, MaxNumberOfEndpointsHardLimit });
				this.viewService.ShowMessageBox(this, message, Resources.IPRangeControl_ManyEndpointsWarning_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				return Task.FromResult(false);
			}

			if (numberOfEndpoints > MaxNumberOfEndpointsSoftLimit)
			{
				string message = ResourcesExtension.FormatUI(Resources.IPRangeControl_ManyEndpointsWarning, new object[] { numberOfEndpoints });
				MessageBoxResult result = this.viewService.ShowMessageBox(this, message, Resources.IPRangeControl_ManyEndpointsWarning_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
				return Task.FromResult(result == MessageBoxResult.Yes);
			}

			return Task.FromResult(true);
		}

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			HttpSearchParametersDto httpSearchParameters = wizardState.HttpSearchParameters;

			// When no earlier parameters exist, only the port field gets the default of 80, and
			// SelectedIPRange keeps whatever it already held.
			if (wizardState.HttpSearchParameters != null)
			{
				this.SelectedIPRange = httpSearchParameters.IPRanges;
				this.HttpPortRange = httpSearchParameters.HttpPortRanges.ToString(CultureInfo.CurrentCulture);
			}
			else
			{
				this.HttpPortRange = DefaultHttpPort;
			}

			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
		{
			if (this.UseIpRangeSearch)
			{
				Log.Info("Selected IP range: {0}", this.SelectedIPRange);
				wizardState.DiscoveryMethod = Wizard.DiscoveryMethod.HttpRange;
				wizardState.HttpSearchParameters = new HttpSearchParametersDto(this.SelectedIPRange, this.HttpPortRange);
				// New parameters mean a new search, so the search is marked as not yet performed.
				wizardState.IsSearchPerformed = false;
			}
			else
			{
				wizardState.DiscoveryMethod = Wizard.DiscoveryMethod.Default;
				wizardState.HttpSearchParameters = null;
			}
		}

		/// <summary>
		/// Calculate the number of endpoints based on the user's input in the search view.
		/// </summary>
		/// <returns>
		/// Number of endpoints to be searched for.
		/// </returns>
		private long CalculateNumberOfEndpoints()
		{
			// Both inputs are parsed again here only to count endpoints. A failed parse is
			// reported through Asserter.Fail.
			IReadOnlyList<IIPRange> ipRanges;
			if (!IPRanges.TryParse(this.SelectedIPRange, out ipRanges))
			{
				Asserter.Fail("Invalid format on selected ip range");
			}

			IReadOnlyList<PortRange> portRanges;
			if (!PortRange.TryParseMultiple(this.HttpPortRange, out portRanges))
			{
				Asserter.Fail("Invalid format on http port range");
			}

			var numberOfIPEndpoints = IPRanges.GetNumberOfAddresses(ipRanges);
			var numberOfPortEndpoints = PortRange.GetNumberOfPorts(portRanges);

			// Every port is counted once for every address, so the total is the product of the two
			// counts.
			return numberOfIPEndpoints * numberOfPortEndpoints;
		}
	}
}
