/*
 * Takes the application's raw arguments and exposes them as parsed command line options.
 */
using System.Collections.Generic;
using CA.Core;

namespace Client.Application.ApplicationArgument;

public interface IApplicationArgumentsService
{
    CommandLineOptions CommandLineOptions { get; }
    void RegisterArguments(IEnumerable<string> applicationArguments);
}
