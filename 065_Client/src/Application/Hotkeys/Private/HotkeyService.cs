/*
 * Starts and stops the hotkey subsystem around server availability. Start subscribes to
 * ServerAdded; the first server added initialises the hotkey function service, then the keyboard,
 * keypad, joystick and jog-shuttle handlers, and then unsubscribes. Stop stops all four handlers
 * and removes the subscription. With the NewClientStructure development feature on, both Start and
 * Stop return at once.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace Client.Application.Hotkeys.Private
{
    [SingleInstance]
    public class HotkeyService : IHotkeyService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IHotkeyKeyboardHandler keyboardHandler;
        private readonly IHotkeyKeypadHandler keypadHandler;
        private readonly IHotkeyJoystickHandler joystickHandler;
        private readonly IHotkeyJogShuttleHandler jogShuttleHandler;
        private readonly IHotkeyFunctionsService hotkeyFunctionService;

        public HotkeyService(IServerInformationService serverInformationService, IHotkeyKeyboardHandler keyboardHandler,
            IHotkeyKeypadHandler keypadHandler, IHotkeyJoystickHandler joystickHandler, IHotkeyJogShuttleHandler jogShuttleHandler,
            IHotkeyFunctionsService hotkeyFunctionService)
        {
            this.serverInformationService = serverInformationService;
            this.keyboardHandler = keyboardHandler;
            this.keypadHandler = keypadHandler;
            this.joystickHandler = joystickHandler;
            this.jogShuttleHandler = jogShuttleHandler;
            this.hotkeyFunctionService = hotkeyFunctionService;
        }

        public void Start()
        {
            if (DevelopmentFeatures.NewClientStructure)
            {
                return;
            }

            serverInformationService.ServerAdded += OnServerAdded;
        }

        public void Stop()
        {
            if (DevelopmentFeatures.NewClientStructure)
            {
                return;
            }

            // These Stop calls run even if OnServerAdded never fired and the handlers were never
            // initialised.
            keyboardHandler.Stop();
            keypadHandler.Stop();
            joystickHandler.Stop();
            jogShuttleHandler.Stop();
            serverInformationService.ServerAdded -= OnServerAdded;
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            // The function service is initialised before any of the four handlers.
            hotkeyFunctionService.Init();
            keyboardHandler.Init();
            keypadHandler.Init();
            joystickHandler.Init();
            jogShuttleHandler.Init();

            // Unsubscribing here makes initialisation happen once; servers added later do not run
            // Init again.
            serverInformationService.ServerAdded -= OnServerAdded;
        }
    }
}
