/*
 * Status view model whose description is caller-supplied text, set only by the constructor.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private.Status
{
    public class TextStatus : ViewModelBase, IStatusViewModel
    {
        public TextStatus(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
