namespace Client.Management.DeviceConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Telvonex.Core.Logging;

    using WindowsClientApi.DeviceHandling.Acap;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;

    /// <summary>
    /// Reads the window (profile) names out of ACAP VMD configurations: VMD2 keeps them in XML named objects, VMD4 in the
    /// "profiles" of its JSON configuration.
    /// </summary>
    internal static class AcapVmdConfigConverter
    {
        private const string Vmd4Profiles = "profiles";

        private const string Vmd4ProfileName = "name";

        public static IReadOnlyList<string> GetAcapVmdNames(IEnumerable<AcapVmdDto> configurations)
        {
            return configurations.SelectMany(GetAcapVmdNames).ToList();
        }

        public static IReadOnlyList<string> GetAcapVmdNames(AcapVmdDto configuration)
        {
            return configuration.VmdVersion == SupportedAcapDto.Vmd4
                ? FindVmd4Names(configuration.Configuration).ToList()
                : Vmd2ConfigConverter.GetWindowNames(new Vmd2Dto(configuration.Configuration)).ToList();
        }

        public static IEnumerable<string> FindVmd4Names(string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
            {
                return new List<string>();
            }

            try
            {
                return JObject.Parse(configuration)[Vmd4Profiles]?.Select(profile => (string)profile[Vmd4ProfileName]).Where(name => name != null).ToList()
                    ?? new List<string>();
            }
            catch (JsonException exception)
            {
                // Malformed JSON is logged and treated as having no profiles, as for VMD2.
                Log.Warn(exception);

                return new List<string>();
            }
        }
    }
}
