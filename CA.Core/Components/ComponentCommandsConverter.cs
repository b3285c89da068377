using System.IO;
using CA.Core.Components.Metadata.Model;

namespace CA.Core.Components
{
    public static class ComponentCommandsConverter
    {
        /// <summary>
        /// The command lines of the metadata as programs in the component folder: the first word (or the quoted
        /// text at the start) is the program, relative to the folder, the rest its arguments.
        /// </summary>
        public static ComponentCommands ToComponentCommands(ComponentMetadataCommands commands, string componentFolderPath)
        {
            return new ComponentCommands { Uninstall = ToCommand(commands?.Uninstall, componentFolderPath) };
        }

        private static ComponentCommand ToCommand(string commandLine, string componentFolderPath)
        {
            if (string.IsNullOrWhiteSpace(commandLine))
                return null;

            commandLine = commandLine.Trim();
            int end;
            string program;
            if (commandLine[0] == '"')
            {
                end = commandLine.IndexOf('"', 1);
                end = end < 0 ? commandLine.Length : end;
                program = commandLine.Substring(1, end - 1);
                end++;
            }
            else
            {
                end = commandLine.IndexOf(' ');
                end = end < 0 ? commandLine.Length : end;
                program = commandLine.Substring(0, end);
            }

            var arguments = end < commandLine.Length ? commandLine.Substring(end).Trim() : string.Empty;
            return new ComponentCommand(Path.Combine(componentFolderPath, program), arguments, componentFolderPath);
        }
    }
}
