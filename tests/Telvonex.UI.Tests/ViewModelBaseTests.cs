using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Xunit;

namespace Telvonex.UI.Tests
{
    public class ViewModelBaseTests
    {
        private sealed class PortRule : IValidationRule
        {
            public string ErrorMessage => "Port must be 1..65535";

            public bool Validate(object value) => int.TryParse(value as string, out var port) && port >= 1 && port <= 65535;
        }

        private sealed class SettingsViewModel : ViewModelBase
        {
            public SettingsViewModel()
            {
                this.RegisterValidators(() => this.Port, new PortRule());
            }

            public string Port
            {
                get => this.Get<string>();
                set => this.Set(value);
            }

            public string Name
            {
                get => this.Property(() => this.Name);
                set => this.Property(() => this.Name, value);
            }

            public bool Saved { get; private set; }

            protected override bool OnValidate() => base.OnValidate() && this.Name != null;
        }

        [Fact]
        public void Set_RaisesPropertyChangedOnlyWhenTheValueChanges()
        {
            var viewModel = new SettingsViewModel();
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            viewModel.Name = "Server";
            viewModel.Name = "Server";
            viewModel.Name = "Other";
            viewModel.Name = null;

            Assert.Equal(new[] { "Name", "Name", "Name" }, changed);
            Assert.Null(viewModel.Name);
        }

        [Fact]
        public void RegisteredRule_FailingValue_IsTheErrorUntilCorrected()
        {
            var viewModel = new SettingsViewModel { Name = "Server" };

            viewModel.Port = "70000";
            IDataErrorInfo errorInfo = viewModel;

            Assert.Equal("Port must be 1..65535", errorInfo["Port"]);
            Assert.False(viewModel.Validate());

            viewModel.Port = "8080";

            Assert.Null(errorInfo["Port"]);
            Assert.True(viewModel.Validate());
        }

        [Fact]
        public void Validate_ChecksRulesOfPropertiesNeverSet_AndTheOverride()
        {
            var viewModel = new SettingsViewModel();
            var raised = new List<string>();
            viewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            Assert.False(viewModel.Validate());
            Assert.Contains("Port", raised);

            viewModel.Port = "80";
            Assert.False(viewModel.Validate());

            viewModel.Name = "Server";
            Assert.True(viewModel.Validate());
        }
    }
}
