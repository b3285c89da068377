namespace CA.Core.SystemReport.Attributes
{
    using System;

    /// <summary>
    /// Marks a system report plug-in that dumps the database cluster (PostgreSQL) into the report.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseClusterInformationAttribute : Attribute
    {
    }
}
