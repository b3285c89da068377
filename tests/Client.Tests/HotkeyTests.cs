using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.Hotkeys.Private;
using Client.Application.Workspace;
using Client.Properties;
using Client.Views.Settings;
using Telvonex.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The ACS client's hot keys in each start: 022's ApplicationService starts KeyboardService (the hot-key plugins) in
    /// both, Application/Hotkeys' HotkeyService (the Hot keys dialog's functions) in the workspace start only. The tests
    /// switch the tab start on as Program.Main does (--NewClientStructure), so they run in the start services' collection.
    /// </summary>
    [Collection(StartServicesCollection.Name)]
    public class HotkeyTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object previousResources;

        public HotkeyTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
            DevelopmentFeaturesConfiguration.Apply(new[] { "NewClientStructure=false" }, TelvonexProductType.Client);
        }

        [Fact]
        public void F11_IsBoundByOneFullScreenServiceInEachStart()
        {
            // the full-screen services of Client.dll that load here, registered as the container's scan registers them
            // (MainWindowFullScreenService, the tab start's, can't load under Mono: it takes a Func<Window, ...>)
            Type[] types;
            try
            {
                types = typeof(IHotkeyPlugin).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            var fullScreenServices = types.Where(t => t.Name.EndsWith("FullScreenService") && IsPlugin(t)).ToArray();

            Assert.Equal(new[] { typeof(Client.LiveView.FullScreen.Private.FullScreenService) }, Bound(HotkeyName.FullScreenToggle, Plugins(false, fullScreenServices)));
            Assert.Empty(Bound(HotkeyName.FullScreenToggle, Plugins(true, fullScreenServices)));
        }

        [Fact]
        public void CtrlIAndTheJoystickMouseButtons_ActOnceInEachStart()
        {
            var settings = new[] { typeof(Client.LiveView.Settings.RenderingClientSettings), typeof(RenderingClientSettings), typeof(Client.Application.Hotkey.Mouse.Private.MouseHotkeyService) };

            // workspace start: HotkeyKeyboardHandler runs the Hot keys dialog's Ctrl+I at once, KeyboardService's timer
            // then runs each plugin that binds the name (Ctrl+I also begins Ctrl+I,D)
            var plugins = Plugins(false, settings);
            var liveView = plugins.OfType<Client.LiveView.Settings.RenderingClientSettings>().Single();
            var dialogs = Functions(liveView);
            // (the function its default Ctrl+I names; GetDefaultHotkeys can't run under Mono: its HotkeyDO's null parameter)
            dialogs.GetHotkeyFunctions().Single(f => f.FunctionName == "Hotkey_Action_ToggleInformationOverlay").Function(null);
            Press(HotkeyName.InformationOverlayToggle, plugins);

            Assert.True(liveView.ShowRenderInformationOverlay);
            // the joystick's mouse buttons are HotkeyJoystickHandler's (the dialog's MouseLeftButtonClick, ...) there
            Assert.Empty(Bound(HotkeyName.LeftMouseButtonPressed, plugins).Concat(Bound(HotkeyName.RightMouseButtonPressed, plugins)));

            // tab start: KeyboardService only
            plugins = Plugins(true, settings);
            Press(HotkeyName.InformationOverlayToggle, plugins);

            Assert.Equal(RenderInformationOverlayVisibility.Visible, plugins.OfType<RenderingClientSettings>().Single().RenderInformationOverlayVisibility);
            Assert.False(plugins.OfType<Client.LiveView.Settings.RenderingClientSettings>().Single().ShowRenderInformationOverlay);
            Assert.Single(Bound(HotkeyName.LeftMouseButtonPressed, plugins));
            Assert.Single(Bound(HotkeyName.RightMouseButtonPressed, plugins));
        }

        /// <summary>
        /// The plugins the container hands KeyboardService (and the joystick, jog and keypad services) in a start, its
        /// switch applied as Program.Main applies --NewClientStructure.
        /// </summary>
        private static List<IHotkeyPlugin> Plugins(bool tabStart, params Type[] types)
        {
            DevelopmentFeaturesConfiguration.Apply(new[] { "NewClientStructure=" + tabStart }, TelvonexProductType.Client);
            var builder = new ContainerBuilder();
            foreach (var type in types)
            {
                typeof(ContainerBuilder).GetMethod(nameof(ContainerBuilder.Register)).MakeGenericMethod(type).Invoke(builder, null);
            }

            builder.RegisterProvider(() => Fake<IDispatcherService>.Create());
            builder.RegisterProvider(() => Fake<IProductInformation>.Create());
            builder.RegisterProvider(() => Fake<ISelectedWorkspaceService>.Create());
            return builder.Build().Resolve<IEnumerable<IHotkeyPlugin>>().ToList();
        }

        private static bool IsPlugin(Type type)
        {
            try
            {
                return typeof(IHotkeyPlugin).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private static IEnumerable<Type> Bound(HotkeyName name, IEnumerable<IHotkeyPlugin> plugins) =>
            plugins.Where(p => p.Hotkeys.ContainsKey(name)).Select(p => p.GetType());

        /// <summary>As KeyboardService.Trigger runs a pressed hot key: each plugin that has it.</summary>
        private static void Press(HotkeyName name, IEnumerable<IHotkeyPlugin> plugins)
        {
            foreach (var plugin in plugins.Where(p => p.Hotkeys.ContainsKey(name)))
            {
                plugin.Hotkeys[name](0);
            }
        }

        /// <summary>
        /// The Hot keys dialog's application functions over the live view's rendering settings; listing them uses no other
        /// service (several of them can't be faked under Mono: WPF key events).
        /// </summary>
        private static ApplicationHotkeysFunctions Functions(Client.LiveView.Settings.IRenderingClientSettings renderingClientSettings)
        {
            var constructor = typeof(ApplicationHotkeysFunctions).GetConstructors().Single();
            return (ApplicationHotkeysFunctions)constructor.Invoke(constructor.GetParameters()
                .Select(p => p.ParameterType.IsInstanceOfType(renderingClientSettings) ? renderingClientSettings : null)
                .ToArray());
        }
    }
}
