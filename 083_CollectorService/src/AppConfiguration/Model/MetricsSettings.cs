/*
 * Binds the AllowedCategories configuration key to a list of permitted metric category names.
 */
using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;

public sealed record MetricsSettings
{
    private const string AllowedCategories = "AllowedCategories";

    [ConfigurationKeyName(AllowedCategories)]
    public List<string> AllowedMetricCategories { get; init; }
}
