namespace CA.Core.SystemReport.Attributes
{
    using System;

    /// <summary>
    /// Marks a system report plug-in whose output belongs in the client part of the report.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ClientInformationAttribute : Attribute
    {
    }
}
