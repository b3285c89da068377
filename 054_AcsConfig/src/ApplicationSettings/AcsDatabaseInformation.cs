/*
 * Supplies a fixed database service name through the IDatabaseInformation contract.
 */
using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    public class AcsDatabaseInformation : IDatabaseInformation
    {
        public string DatabaseServiceName => "PribeVo Pro Database Service";
    }
}
