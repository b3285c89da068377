using System;
using System.Collections.Generic;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.PtzSettings;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Adding a PTZ preset through the dialog view model that both PTZ pages build with their Func. (The overlay save
    /// and the image health Apply can't run here: their view models call WPF's CommandManager, which Mono lacks.)
    /// </summary>
    public class ConfigurationDialogsTests
    {
        private static readonly Guid Server = new Guid("eeeeeeee-0000-0000-0000-000000000057");

        [Fact]
        public void AddPtzPreset_BuiltByThePtzPagesFunc_AsksTheirNameRuleAndClosesWithANewName()
        {
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<AddPtzPresetDialogViewModel>();
            var provider = builder.Build().Resolve<Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel>>();
            var asked = new List<string>();
            var camera = new CameraModel(3, 1, new ServerId(Server)) { PtzPresetMaxLength = 31 };

            var dialog = (AddPtzPresetDialogViewModel)provider(null, camera, name =>
            {
                asked.Add(name);
                return name == "Home";
            });
            bool? result = null;
            dialog.DialogResultCommand = new RelayCommand(value => result = (bool)value);
            dialog.PresetName = "Gate";
            dialog.OkCommand.Execute(null);

            Assert.Equal(31, dialog.PresetNameMaxLength);
            Assert.Equal(new[] { "Gate" }, asked);
            Assert.True(result);
            Assert.False(dialog.PresetExists);
        }
    }
}
