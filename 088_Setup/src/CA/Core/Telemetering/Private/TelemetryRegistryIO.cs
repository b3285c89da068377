/*
 * Reads and writes telemetry settings in the registry: the user id and its generation, the trial
 * user id, two change counters, a numbered list of hardware hashes and the data-sharing opt-in
 * flag. Every getter and setter obtains a new accessor through CreateRegistryAccessor. Most
 * members act on the product type reported by productInformation. GetPersistentValues and
 * SetPersistentValues instead take the product type as an argument, so a caller can read all
 * values from one product's store and write them into another's.
 */
namespace CA.Core.Telemetering.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using CA.Core.ApplicationSettings;
    using CA.Core.RegistryAccess;
    using CA.Core.Telemetering;
    using static Telvonex.Core.Contracts.Asserter;

    internal sealed class TelemetryRegistryIO : ITelemetryRegistryIO
    {
        /// <summary>
        /// Supplies ServerBasePath and ClientBasePath; every accessor this class uses is created
        /// from one of those two paths.
        /// </summary>
        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IProductInformation productInformation;

        public TelemetryRegistryIO(IKnownRegistryPaths knownRegistryPaths, IRegistryAccessorFactory registryAccessorFactory, IProductInformation productInformation)
        {
            this.knownRegistryPaths = knownRegistryPaths;
            this.registryAccessorFactory = registryAccessorFactory;
            this.productInformation = productInformation;
        }

        /// <summary>
        /// Reads any named boolean from the current product's store, passing defaultValue through
        /// to the accessor's GetBoolean.
        /// </summary>
        public bool GetBooleanValue(string valueName, bool defaultValue = false)
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetBoolean(valueName, defaultValue);
        }

        public IDictionary<string, object> GetPersistentValues(TelvonexProductType productType)
        {
            IRegistryAccessor registryAccessor = this.CreateRegistryAccessor(productType);
            // The five scalar values are gathered in a dictionary and projected to (Key, Value)
            // tuples, which gives them the same shape as the hash sequence they are concatenated
            // with below.
            var otherValues = new Dictionary<string, object>
            {
                [RegistryValueName.UserId] = registryAccessor.GetString(RegistryValueName.UserId),
                [RegistryValueName.UserIdGeneration] = registryAccessor.GetInteger(RegistryValueName.UserIdGeneration),
                [RegistryValueName.TrialUserId] = registryAccessor.GetString(RegistryValueName.TrialUserId),
                [RegistryValueName.ChangeCountTrialUserId] = registryAccessor.GetInteger(RegistryValueName.ChangeCountTrialUserId),
                [RegistryValueName.ChangeCountHardwareHashes] = registryAccessor.GetInteger(RegistryValueName.ChangeCountHardwareHashes),
            }.Select(x => (x.Key, x.Value));

            // Missing values come back as null (a null string, or an empty int? that boxes to
            // null) and are dropped here, so the result holds only values that exist. For example,
            // a store with a UserId and two hashes yields three entries: Telemetry.UserId,
            // Telemetry.HardwareHash.0 and Telemetry.HardwareHash.1. Hash names carry a numeric
            // suffix, so ToDictionary sees no duplicate keys.
            return otherValues
                .Concat(GetHardwareHashes(registryAccessor).Select(y => (Key: y.valueName, Value: (object)y.value)))
                .Where(x => x.Value != null)
                .ToDictionary(x => x.Key, x => x.Value);
        }

        public string GetUserId()
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetString(RegistryValueName.UserId);
        }

        public int? GetUserIdGeneration()
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetInteger(RegistryValueName.UserIdGeneration);
        }

        public string GetTrialUserId()
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetString(RegistryValueName.TrialUserId);
        }

        public int? GetChangeCountTrialUserId()
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetInteger(RegistryValueName.ChangeCountTrialUserId);
        }

        public int? GetChangeCountHardwareHashes()
        {
            return this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).GetInteger(RegistryValueName.ChangeCountHardwareHashes);
        }

        /// <summary>
        /// Returns the hashes in index order and stops at the first missing index, following the
        /// same rule as the private reader.
        /// </summary>
        public string[] GetHardwareHashes()
        {
            return GetHardwareHashes(this.CreateRegistryAccessor(this.productInformation.TelvonexProductType))
                .Select(x => x.value)
                .ToArray();
        }

        /// <summary>
        /// Server reads its own flag and treats a missing value as enabled. Every other product
        /// type takes the client branch, so unlike CreateRegistryAccessor this method never throws
        /// for an unknown type. On the client branch the per-user value wins when present. The
        /// GetBoolean overload without a default returns a nullable bool, and when it is null the
        /// ?? falls back to the same value name under ClientBasePath via CreateLocal, defaulting to
        /// true. Both values missing therefore means enabled.
        /// </summary>
        public bool GetTelemetryEnabled()
        {
            if (this.productInformation.TelvonexProductType == TelvonexProductType.Server)
            {
                return this.CreateRegistryAccessor(TelvonexProductType.Server).GetBoolean(RegistryValueName.MayShareAnonymousData, true);
            }

            // Client.
            return this.CreateRegistryAccessor(TelvonexProductType.Client).GetBoolean(RegistryValueName.MayShareAnonymousData)
                ?? this.registryAccessorFactory.CreateLocal(this.knownRegistryPaths.ClientBasePath).GetBoolean(RegistryValueName.MayShareAnonymousData, true);
        }

        public void SetValue(string valueName, bool value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(valueName, value);
        }

        /// <summary>
        /// Writes every entry of values under its key, as given, to the store of productType. Hash
        /// entries read by GetPersistentValues keep their numbered names.
        /// </summary>
        public void SetPersistentValues(TelvonexProductType productType, IDictionary<string, object> values)
        {
            this.CreateRegistryAccessor(productType).Set(values);
        }

        public void SetUserId(string value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.UserId, value);
        }

        public void SetUserIdGeneration(int value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.UserIdGeneration, value);
        }

        public void SetTrialUserId(string value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.TrialUserId, value);
        }

        public void SetChangeCountTrialUserId(int value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.ChangeCountTrialUserId, value);
        }

        public void SetChangeCountHardwareHashes(int value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.ChangeCountHardwareHashes, value);
        }

        /// <summary>
        /// Old hashes are deleted first because readers stop only at the first missing index.
        /// Writing two hashes over three would otherwise leave Telemetry.HardwareHash.2 in place,
        /// and it would be read back as a third hash.
        /// </summary>
        public void SetHardwareHashes(IEnumerable<string> values)
        {
            IRegistryAccessor registryAccessor = this.CreateRegistryAccessor(this.productInformation.TelvonexProductType);

            DeleteAllHardwareHashes(registryAccessor);

            // Indexes restart at 0 and rise without gaps, which keeps the written sequence
            // readable by GetHardwareHashes.
            var index = 0;
            foreach (var value in values)
            {
                registryAccessor.Set(GetHardwareHashValueName(index++), value);
            }
        }

        public void SetTelemetryEnabled(bool value)
        {
            this.CreateRegistryAccessor(this.productInformation.TelvonexProductType).Set(RegistryValueName.MayShareAnonymousData, value);
        }

        /// <summary>
        /// Lazy iterator that probes Telemetry.HardwareHash.0, .1 and so on until a name returns
        /// null. A gap at index 1 hides every hash after it.
        /// </summary>
        private static IEnumerable<(string valueName, string value)> GetHardwareHashes(IRegistryAccessor registryAccessor)
        {
            for (var index = 0; ; ++index)
            {
                var valueName = GetHardwareHashValueName(index);
                var value = registryAccessor.GetString(valueName);
                if (value == null)
                {
                    break;
                }

                yield return (valueName, value);
            }
        }

        /// <summary>
        /// Uses the same stop-at-first-gap rule as the reader, so it removes exactly the hashes
        /// that GetHardwareHashes would return.
        /// </summary>
        private static void DeleteAllHardwareHashes(IRegistryAccessor registryAccessor)
        {
            for (var index = 0; ; ++index)
            {
                var valueName = GetHardwareHashValueName(index);
                if (registryAccessor.GetString(valueName) == null)
                {
                    break;
                }

                registryAccessor.DeleteValue(valueName);
            }
        }

        /// <summary>
        /// Builds the numbered value name; for example, index 2 gives Telemetry.HardwareHash.2.
        /// </summary>
        private static string GetHardwareHashValueName(int index)
        {
            return $"{RegistryValueName.HardwareHash}.{index}";
        }

        /// <summary>
        /// Server maps to ServerBasePath via CreateLocal and Client to ClientBasePath via
        /// CreateCurrentUser. Any other value throws the exception returned by FailException, out
        /// of whichever public member called this. No accessor is cached; each call creates a new
        /// one.
        /// </summary>
        private IRegistryAccessor CreateRegistryAccessor(TelvonexProductType productType)
        {
            switch (productType)
            {
                case TelvonexProductType.Server:
                    return this.registryAccessorFactory.CreateLocal(this.knownRegistryPaths.ServerBasePath);
                case TelvonexProductType.Client:
                    return this.registryAccessorFactory.CreateCurrentUser(this.knownRegistryPaths.ClientBasePath);
                default:
                    throw FailException("Unknown product type");
            }
        }

        /// <summary>
        /// Value names stored under the product's base path. HardwareHash is only a prefix and is
        /// never written without a numeric suffix.
        /// </summary>
        private static class RegistryValueName
        {
            public const string MayShareAnonymousData = "Telemetry.MayShareAnonymousData";

            public const string UserId = "Telemetry.UserId";

            public const string UserIdGeneration = "Telemetry.UserIdGeneration";

            public const string TrialUserId = "Telemetry.TrialUserId";

            public const string HardwareHash = "Telemetry.HardwareHash";

            public const string ChangeCountTrialUserId = "Telemetry.ChangeCountTrialUserId";

            public const string ChangeCountHardwareHashes = "Telemetry.ChangeCountHardwareHashes";
        }
    }
}
