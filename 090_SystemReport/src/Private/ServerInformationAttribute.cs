namespace SystemReport.Private {
    using System;

    /// <summary>
    /// Marks a plugin class whose output belongs in the server part of the report.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServerInformationAttribute : Attribute {
    }
}
