/*
 * Turns maintenance progress steps and maintenance results into text from Resources through two
 * EnumTranslators. Each translator is created once with its own prefix, and progress messages also
 * pass formatting parameters through.
 */
using Admin.Properties;
using DatabaseMaintenance;

namespace Admin.Database
{
    public static class MessageConverter
    {
        private static readonly EnumTranslator<Resources, MaintenanceProgressStep> ProgressTranslator =
            new EnumTranslator<Resources, MaintenanceProgressStep>(nameof(MaintenanceProgressStep) + "_");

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
