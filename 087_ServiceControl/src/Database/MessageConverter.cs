/*
 * Converts maintenance progress steps and results into display text using string resources. Each
 * enum type gets its own translator built once with its own key prefix. Only progress messages
 * accept formatting parameters.
 */
namespace ServiceControl.Database
{
    using DatabaseMaintenance;
    using ServiceControl.Properties;

    public static class MessageConverter
    {
        /// <summary>
        /// Static readonly, so both translators are built once per application domain and shared by
        /// all calls.
        /// </summary>
        private static readonly EnumTranslator<Resources, MaintenanceProgressStep> ProgressTranslator =
            new EnumTranslator<Resources, MaintenanceProgressStep>("MaintenanceProgressStep_");

        private static readonly EnumTranslator<Resources, MaintenanceResult> ResultTranslator =
            new EnumTranslator<Resources, MaintenanceResult>("DatabaseMaintainer_");

        public static string DatabaseMaintenanceStatusToMessage(MaintenanceProgressStep status, params object[] parameters)
        {
            return ProgressTranslator.Translate(status, parameters);
        }

        public static string MaintenanceResultToMessage(MaintenanceResult result)
        {
            return ResultTranslator.Translate(result);
        }
    }
}
