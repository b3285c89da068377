namespace Telvonex.SystemReport
{
    using System;

    /// <summary>
    /// Marks the plug-ins every report pass runs: facts about the computer itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GeneralComputerInformation : Attribute
    {
    }
}
