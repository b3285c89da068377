namespace CA.Core.SystemReport.Attributes
{
    using System;

    /// <summary>
    /// Marks a system report plug-in that copies the product's database files into the report.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseInformationAttribute : Attribute
    {
    }
}
