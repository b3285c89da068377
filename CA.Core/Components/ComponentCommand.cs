namespace CA.Core.Components
{
    /// <summary>A program to run, with its arguments, in the component's folder.</summary>
    public class ComponentCommand
    {
        public ComponentCommand(string fileName, string arguments, string workingDirectory)
        {
            FileName = fileName;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string FileName { get; }

        public string Arguments { get; }

        public string WorkingDirectory { get; }
    }
}
