using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.ArrangeButtons.Private
{
    /// <summary>
    /// A button as the arrange dialog shows it: its id and labels.
    /// </summary>
    public class MinimalButtonViewModel : ViewModelBase
    {
        public MinimalButtonViewModel(int? id, string label, string untoggleLabel)
        {
            Id = id;
            Label = label;
            UntoggleLabel = untoggleLabel;
        }

        public int? Id { get; }

        public string Label { get; }

        public string UntoggleLabel { get; }
    }
}
