/*
 * Backs a map button that, when clicked outside edit mode, sends a button state to the button
 * configuration service. It exposes the configuration's label, tooltip and visibility, plus a
 * canvas position built from PosX and PosY. Subclasses change what is shown and sent by overriding
 * Label and State.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Views.Map.Buttons
{
    public class ButtonMapItemViewModel : ViewModelBase
    {
        private readonly IButtonConfigurationService configurationService;

        public ButtonMapItemViewModel(ButtonConfiguration configuration, IButtonConfigurationService configurationService)
        {
            this.configurationService = configurationService;
            Configuration = configuration;
            Command = new RelayCommandAsync(ToggleButtonAsync);
        }

        public ICommand Command { get; }

        public string ToolTip => Configuration.ToolTip;

        public virtual string Label => Configuration.Label;

        /// <summary>
        /// The plain button always requests Toggled. ToggleButtonMapItemViewModel overrides this to
        /// follow its checked state.
        /// </summary>
        public virtual ButtonState State => ButtonState.Toggled;

        public Visibility Visibility =>
            Configuration.ButtonState == ButtonState.Disabled
                ? Visibility.Collapsed
                : Visibility.Visible;

        public ButtonConfiguration Configuration
        {
            get => Get<ButtonConfiguration>();
            set
            {
                Set(value);
                // Label, ToolTip and Visibility are all computed from Configuration, so replacing
                // it must refresh every binding.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsEditMode { get; set; }


        public double PosX
        {
            get => Get<double>();
            set
            {
                Set(value);
                // CanvasPosition has no backing value of its own, so each coordinate change has to
                // raise its change notice.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(CanvasPosition)));
            }
        }

        public double PosY
        {
            get => Get<double>();
            set
            {
                Set(value);
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(CanvasPosition)));
            }
        }

        public Point CanvasPosition => new Point(PosX, PosY);

        /// <summary>
        /// Returns a completed task in edit mode or when the Id is missing, so the command ends
        /// without contacting the service. Otherwise the returned task is the service call itself,
        /// using the State in effect at the moment of the click.
        /// </summary>
        private Task ToggleButtonAsync()
        {
            if (IsEditMode)
            {
                return Task.CompletedTask;
            }

            var id = Configuration?.Id;
            if (id == null)
            {
                Log.Warn($"Unable to execute action button on map due to configuration id is null");
                return Task.CompletedTask;
            }

            Log.Info("ControlEvent - Clicked on button {0}", Configuration);

            return configurationService.SetStateAsync(Configuration.Id.Value, State, Configuration.ServerId);
        }
    }
}
