namespace System.Windows.Input
{
    // The requery members of WPF's CommandManager that the client's commands and wizard call (see PresentationCore.csproj).
    public sealed class CommandManager
    {
        private CommandManager()
        {
        }

        public static event EventHandler RequerySuggested
        {
            add { }
            remove { }
        }

        public static void InvalidateRequerySuggested()
        {
        }
    }
}
