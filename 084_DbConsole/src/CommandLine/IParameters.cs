/*
 * Base of parameter sets; OptionsToString yields display lines, and RestoreParameters yields null
 * for unset options.
 */
using System.Collections.Generic;

namespace DbConsole.CommandLine
{
    internal interface IParameters
    {
        IEnumerable<string> OptionsToString();
    }
}
