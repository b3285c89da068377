using System;
using System.Linq;
using System.Threading.Tasks;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.ButtonHandling.Private;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Xunit;
using RuleConverter = Client.Configuration.Rules.RuleHandling.Data.DtoModelConverter;

namespace Client.Tests
{
    /// <summary>
    /// Rules configuration: the button bindings handed out by the cache, and stored rules loaded from the server and
    /// sent back. The cache asks the service locator for its dispatcher, so these share the collection that sets it.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class RulesConfigurationTests
    {
        private static readonly Guid Server = new Guid("dddddddd-0000-0000-0000-000000000038");

        [Fact]
        public void ButtonCache_CameraBindingsBeingRead_WhenABindingEventAddsOne_ReadOnUnharmed()
        {
            ServiceLocator.SetLocator(Fake<IServiceLocator>.Create((name, args) => Fake<IDispatcherService>.Create()));
            ButtonConfigurationCache cache;
            try
            {
                cache = new ButtonConfigurationCache(new ServerId(Server), null, null, null);
            }
            finally
            {
                ServiceLocator.SetLocator(null);
            }

            var buttons = new[] { Button(1), Button(2) };
            cache.AddButtonConfigurations(buttons, new[] { new ButtonCameraBinding(1, 5) }, new ButtonMapBinding[0]);

            var read = 0;
            foreach (var binding in cache.GetCameraBindings(5))
            {
                read++;
                cache.AddButtonAssociation(new ButtonCameraBinding(2, 5), BindingType.Camera);
            }

            Assert.Equal(1, read);
            Assert.Equal(2, cache.GetCameraBindings(5).Count());
        }

        [Fact]
        public async Task StoredTurnRulesOffAction_WithADelayOverAnHour_KeepsItsDelayOnLoadAndSave()
        {
            var stored = new RuleDto(Server, 3, 1) { Name = "Night" };
            stored.Triggers.Add(new AlwaysActiveTriggerDto(4, 1));
            stored.Actions.Add(new TurnRulesOnOrOffActionDto(5, 1) { Rules = new[] { 9 }, DelayLength = 3900, State = RuleState.Off });
            var answer = new[] { stored };

            var loaded = Assert.Single(await RuleConverter.ConvertToRuleModelListAndRefreshAsync(answer, answer));
            var sent = Assert.Single(RuleConverter.ConvertToRuleDtoList(new[] { loaded }));

            Assert.Equal(3900, Assert.IsType<TurnRulesOnOrOffActionModel>(Assert.Single(loaded.Actions)).DelayLength);
            Assert.Equal(3900, Assert.IsType<TurnRulesOnOrOffActionDto>(Assert.Single(sent.Actions)).DelayLength);
        }

        [Fact]
        public void StoredIOTrigger_WhosePortIsNotResolved_IsSentBackWithItsPort()
        {
            var stored = new RuleDto(Server, 3, 1) { Name = "Door" };
            stored.Triggers.Add(new IOTriggerDto(4, 1) { PortId = 12 });
            stored.Actions.Add(new TurnRulesOnOrOffActionDto(5, 1) { Rules = new[] { 9 } });

            var sent = Assert.Single(RuleConverter.ConvertToRuleDtoList(new[] { RuleConverter.ConvertToRuleModel(stored) }));

            Assert.Equal(12, Assert.IsType<IOTriggerDto>(Assert.Single(sent.Triggers)).PortId);
        }

        private static ButtonConfiguration Button(int id) =>
            new ButtonConfiguration(id, new ServerId(Server), 1, "Light " + id, null, false, null, ButtonState.Unknown);
    }
}
