using System;
using System.Collections.Generic;
using System.Linq;

namespace CA.Core
{
    /// <summary>
    /// Command line options in the form name, name=value, --name[=value], -n or /name. SetOpts declares the
    /// names: "name" is a flag, "name=" needs an argument (given after '=' or as the next word), "name=?" may
    /// have one. Names compare without case. Parse throws CommandLineOptionException for an undeclared name, a
    /// missing argument or an argument given to a flag. A link (scheme://...) is no option and is passed over: the
    /// client reads its deep link from the command line itself.
    /// </summary>
    public class CommandLineOptions
    {
        private enum ArgumentKind
        {
            None,
            Required,
            Optional
        }

        private readonly string[] args;
        private readonly Dictionary<string, ArgumentKind> declared = new Dictionary<string, ArgumentKind>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> parsed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CommandLineOptions(string[] args)
        {
            this.args = args ?? new string[0];
        }

        public void SetOpts(params string[] opts)
        {
            foreach (var opt in opts)
            {
                if (opt.EndsWith("=?", StringComparison.Ordinal))
                    declared[opt.Substring(0, opt.Length - 2)] = ArgumentKind.Optional;
                else if (opt.EndsWith("=", StringComparison.Ordinal))
                    declared[opt.Substring(0, opt.Length - 1)] = ArgumentKind.Required;
                else
                    declared[opt] = ArgumentKind.None;
            }
        }

        public void Parse()
        {
            parsed.Clear();
            for (var i = 0; i < args.Length; i++)
            {
                var word = args[i].TrimStart('-', '/');
                var separator = word.IndexOf('=');
                var name = separator < 0 ? word : word.Substring(0, separator);
                var value = separator < 0 ? null : word.Substring(separator + 1);

                if (name.Contains("://"))
                    continue;

                if (!declared.TryGetValue(name, out var kind))
                    throw new CommandLineOptionException($"Unknown option '{args[i]}'");

                if (kind == ArgumentKind.None && value != null)
                    throw new CommandLineOptionException($"Option '{name}' takes no argument");

                if (kind == ArgumentKind.Required && value == null)
                {
                    if (i + 1 >= args.Length || IsOption(args[i + 1]))
                        throw new CommandLineOptionException($"Option '{name}' needs an argument");
                    value = args[++i];
                }

                parsed[name] = value;
            }
        }

        public bool IsDefined(string name)
        {
            return parsed.ContainsKey(name);
        }

        /// <summary>True when the option was given with an argument.</summary>
        public bool HasArgument(string name)
        {
            return parsed.TryGetValue(name, out var value) && value != null;
        }

        /// <summary>The option's argument; null when the option is absent or has none.</summary>
        public string GetOptionArg(string name)
        {
            return parsed.TryGetValue(name, out var value) ? value : null;
        }

        private bool IsOption(string word)
        {
            var name = word.TrimStart('-', '/').Split('=').First();
            return word.StartsWith("-", StringComparison.Ordinal) || declared.ContainsKey(name);
        }
    }
}
