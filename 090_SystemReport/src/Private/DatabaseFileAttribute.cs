/*
 * Marker attribute for classes; the server filter includes it only when includeDb is true.
 */
namespace SystemReport.Private {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseFileAttribute : Attribute {
    }
}
