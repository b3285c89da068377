/*
 * Marker attribute with no members that may be applied several times to classes and interfaces.
 */
#region Import Directives
using System;
#endregion

namespace WindowsClientApi.Common
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class AcmAttribute : Attribute
    {}
}
