/*
 * Wraps System.Console to write text, ask for a single-key choice, read masked input and report
 * the window width. Both read methods read keys without echoing them, and a finally block always
 * ends the prompt line, including when they return early or throw. Width is read once, when the
 * instance is created. If the console has no window, it falls back to int.MaxValue.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace DbConsole.Console;

[SingleInstance]
internal class Console : IConsole
{
    public void Write(string value)
    {
        System.Console.Write(value);
    }

    public void WriteLine()
    {
        System.Console.WriteLine();
    }

    public void WriteLine(string value)
    {
        System.Console.WriteLine(value);
    }

    /// <summary>
    /// The default option, if given, must be one of the options. With options {'y','n'} and default
    /// 'n', the prompt shows "(y/N)". Enter selects the default only when one is given. Keys not in
    /// the list are ignored, and this check is case-sensitive. The result is always lower case.
    /// </summary>
    public char ReadOption(string prompt, char[] options, char? defaultOption = null)
    {
        if (defaultOption.HasValue && !options.Contains(defaultOption.Value))
        {
            throw new ArgumentException("Default option not specified among options");
        }

        var optionsPrint = options.Select(option => option == defaultOption ? char.ToUpperInvariant(option) : char.ToLowerInvariant(option));

        try
        {
            Write(Txt.I($"{prompt} ({string.Join('/', optionsPrint)}) "));

            while (true)
            {
                var input = System.Console.ReadKey(true);

                if (defaultOption.HasValue && input.Key == ConsoleKey.Enter)
                {
                    return char.ToLowerInvariant(defaultOption.Value);
                }

                if (!options.Contains(input.KeyChar))
                {
                    continue;
                }

                return char.ToLowerInvariant(input.KeyChar);
            }
        }
        finally
        {
            WriteLine();
        }
    }

    /// <summary>
    /// Returns the typed text when Enter is pressed and null when Escape is pressed. Every other
    /// key adds its character and echoes '*'.
    /// </summary>
    public string ReadMasked(string prompt = null)
    {
        try
        {
            if (prompt != null)
            {
                Write(prompt);
            }

            var value = string.Empty;

            while (true)
            {
                var input = System.Console.ReadKey(true);

                switch (input.Key)
                {
                    case ConsoleKey.Backspace:
                        if (value.Length > 0)
                        {
                            value = value[..^1];
                            // Moves back, overwrites the last asterisk with a space and moves back
                            // again, so the cursor is left where the removed character was.
                            Write("\b \b");
                        }

                        break;
                    case ConsoleKey.Enter:
                        return value;
                    case ConsoleKey.Escape:
                        return null;
                    default:
                        value += input.KeyChar;
                        Write("*");
                        break;
                }
            }
        }
        finally
        {
            WriteLine();
        }
    }

    private static int GetWindowWidth()
    {
        try
        {
            return System.Console.WindowWidth;
        }
        catch (IOException)
        {
            // Running as service
            return int.MaxValue;
        }
    }

    /// <summary>
    /// Read once per instance, so resizing the window later has no effect.
    /// </summary>
    public int Width { get; } = GetWindowWidth();
}
