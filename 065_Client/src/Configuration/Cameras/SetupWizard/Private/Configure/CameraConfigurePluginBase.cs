namespace Client.Configuration.Cameras.SetupWizard.Private.Configure
{
	using System.Windows.Media;
	using Telvonex.UI.Mvvm;

	/// <summary>
	/// Common implementation for configuration plugins
	/// </summary>
	internal abstract class CameraConfigurePluginBase : ViewModelBase, IConfigureCamerasPlugin
	{
		/// <summary>
		/// Gets a value indicate whether attention is needed by the user to configure some cameras
		/// </summary>
		public virtual bool NeedsAttention
		{
			// The value is kept in the view model property store, so setting it raises change
			// notification for bindings.
			get { return this.Get<bool>(nameof(this.NeedsAttention)); }
			set { this.Set(value, nameof(this.NeedsAttention)); }
		}

		/// <summary>
		/// Gets an image source containing a visual of the plugin. This visual will be displayed next to the title
		/// </summary>
		public abstract ImageSource TitleImageSource { get; }

		/// <summary>
		/// Gets the title of the plugin
		/// </summary>
		public abstract string Title { get; }

		/// <summary>
		/// Gets a value indicate the order within the group
		/// </summary>
		public abstract CameraConfigurePluginOrder Order { get; }

		/// <summary>
		/// This is a call back which is run when the wizard navigates to the plugin
		/// </summary>
		/// <param name="state">The SetupWizardState</param>
		public virtual void NavigatedTo(SetupWizardState state)
		{
		}

		/// <summary>
		/// This is a call back which is run when the wizard navigates to away from the plugin
		/// </summary>
		/// <param name="state">The SetupWizardState</param>
		public virtual void NavigatedFrom(SetupWizardState state)
		{
		}

		/// <inheritdoc />
		public virtual void InitiateCamera(IConfigureDiscoveredCamera camera)
		{
		}

		/// <inheritdoc />
		public virtual void Initiate(SetupWizardState state)
		{
		}

		/// <inheritdoc />
		public virtual void Uninitiate(SetupWizardState state)
		{
		}
	}
}
