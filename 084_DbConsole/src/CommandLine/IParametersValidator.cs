/*
 * Checks a parsed Parameters object; ParametersValidator throws CommandLineException at the first
 * broken rule.
 */
namespace DbConsole.CommandLine
{
    internal interface IParametersValidator
    {
        void Validate(Parameters parameters);
    }
}
