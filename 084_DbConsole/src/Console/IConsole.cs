/*
 * Console operations for output, option prompts and masked input, plus a usage printer that can
 * also report an exception.
 */
using DbConsole.CommandLine;
using System;

namespace DbConsole.Console
{
    internal interface IConsole
    {
        int Width { get; }

        void Write(string value);
        void WriteLine();
        void WriteLine(string value);
        char ReadOption(string prompt, char[] options, char? defaultOption = default);
        string ReadMasked(string prompt = null);
    }

    internal interface IUsage
    {
        void Print(Parameters parameters, Exception exception = null);
    }
}
