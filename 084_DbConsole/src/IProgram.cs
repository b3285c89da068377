/*
 * Runs the program asynchronously on the raw command line arguments.
 */
using System.Threading.Tasks;

namespace DbConsole
{
    internal interface IProgram
    {
        Task RunAsync(string[] args);
    }
}
