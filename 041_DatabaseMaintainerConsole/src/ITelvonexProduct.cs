/*
 * Describes the paths, service name and maintenance caller each product supplies, plus its product
 * types.
 */
using DatabaseMaintenance;

namespace DatabaseMaintainerConsole;

internal interface ITelvonexProduct
{
    string DatabaseMaintainerDirectory { get; }

    string TelvonexService { get; }

    string DataDirectory { get; }

    string ServerDataDirectory { get; }

    MaintenanceCaller MaintenanceCaller { get; }
}

internal enum ProductType
{
    Acs
}
