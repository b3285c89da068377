using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;
using Microsoft.Win32;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;
using Xunit;

namespace CA.Core.Tests
{
    public class RegistryUpgradeTests
    {
        internal static readonly List<string> Ran = new List<string>();

        private sealed class MemoryRegistry : IRegistryAccessor, IRegistryAccessorFactory
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

            public IRegistryAccessor Create(RegistryHive hive, RegistryView registryView, string basePath) => this;
            public IRegistryAccessor CreateLocal64(string path) => this;
            public IRegistryAccessor CreateLocal32(string path) => this;
            public IRegistryAccessor CreateLocal(string path) => this;
            public IRegistryAccessor CreateCurrentUser64(string path) => this;
            public IRegistryAccessor CreateCurrentUser32(string path) => this;
            public IRegistryAccessor CreateCurrentUser(string path) => this;
            public string GetString(string valueAddress) => Values.TryGetValue(valueAddress, out var v) ? (string)v : null;
            public string GetString(string valueAddress, string defaultValue) => GetString(valueAddress) ?? defaultValue;
            public int? GetInteger(string valueAddress) => Values.TryGetValue(valueAddress, out var v) ? (int?)v : null;
            public int GetInteger(string valueAddress, int defaultValue) => GetInteger(valueAddress) ?? defaultValue;
            public bool? GetBoolean(string valueAddress) => Values.TryGetValue(valueAddress, out var v) ? (bool?)v : null;
            public bool GetBoolean(string valueAddress, bool defaultValue) => GetBoolean(valueAddress) ?? defaultValue;
            public void Set(string valueAddress, string value) => Values[valueAddress] = value;
            public void SetProtected(string valueAddress, string value) => Values[valueAddress] = value;
            public void Set(string valueAddress, int value) => Values[valueAddress] = value;
            public void Set(string valueAddress, bool value) => Values[valueAddress] = value;
            public IDictionary<string, object> GetAllSubValues() => Values;
            public void Set(IDictionary<string, object> values) => throw new NotSupportedException();
            public bool SubKeyExists(string subKeyPath) => false;
            public void RenameSubKey(string subKeyName, string newSubKeyName) => throw new NotSupportedException();
            public void DeleteRootKey() => Values.Clear();
            public void DeleteValue(string valueAddress) => Values.Remove(valueAddress);
            public bool IsEmpty() => Values.Count == 0;
        }

        private sealed class Paths : IKnownRegistryPaths
        {
            public string ServerBasePath => @"Software\Telvonex\Server";
            public string ClientBasePath => @"Software\Telvonex\Client";
        }

        private sealed class Versions : IRegistryVersionNumbers
        {
            public int ServerVersion => 4;
            public int ClientCurrentUserVersion => 1;
            public int ClientLocalMachineVersion => 3;
        }

        private static IRegistryUpgradeService Build(MemoryRegistry registry)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("CA.Core", "CA.Core.Tests");
            builder.RegisterAsSingleInstance<IRegistryAccessorFactory>(registry);
            builder.RegisterAsSingleInstance<IKnownRegistryPaths>(new Paths());
            builder.RegisterAsSingleInstance<IRegistryVersionNumbers>(new Versions());
            return builder.Build().Resolve<IRegistryUpgradeService>();
        }

        [Fact]
        public void Server_settings_go_through_each_script_from_the_stored_version_to_the_target()
        {
            var registry = new MemoryRegistry();
            registry.Values["RegistryVersion"] = 2;
            Ran.Clear();

            Build(registry).UpgradeServer();

            Assert.Equal(new[] { "2->3", "3->4" }, Ran);
            Assert.Equal(4, registry.GetInteger("RegistryVersion"));

            Build(registry).UpgradeServer();
            Assert.Equal(2, Ran.Count);
        }

        [Fact]
        public void A_missing_step_stops_the_upgrade_where_it_is()
        {
            var registry = new MemoryRegistry();
            Ran.Clear();

            Assert.Throws<ContractException>(() => Build(registry).UpgradeClientLocalMachine());

            Assert.Equal(new[] { "local 1->2" }, Ran);
            Assert.Equal(2, registry.GetInteger("RegistryVersion"));
        }
    }

    public class ServerScript2To3 : IServerRegistryUpgradeScript
    {
        public int FromVersion => 2;
        public int ToVersion => 3;
        public void Upgrade() => RegistryUpgradeTests.Ran.Add("2->3");
    }

    public class ServerScript3To4 : IServerRegistryUpgradeScript
    {
        public int FromVersion => 3;
        public int ToVersion => 4;
        public void Upgrade() => RegistryUpgradeTests.Ran.Add("3->4");
    }

    public class LocalMachineScript1To2 : IClientLocalMachineRegistryUpgradeScript
    {
        public int FromVersion => 1;
        public int ToVersion => 2;
        public void Upgrade() => RegistryUpgradeTests.Ran.Add("local 1->2");
    }
}
