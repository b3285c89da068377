/*
 * Marker attribute for classes; SystemReportService puts its type in the client filter.
 */
namespace SystemReport.Private {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ClientInformationAttribute : Attribute {
    }
}
