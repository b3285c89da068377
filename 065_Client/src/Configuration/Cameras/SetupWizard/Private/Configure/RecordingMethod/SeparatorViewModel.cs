/*
 * Holds only a grid Row and Column, with change notification through ViewModelBase, for a
 * separator item.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.RecordingMethod
{
    internal class SeparatorViewModel : ViewModelBase
    {
        public int Column
        {
            get => Get<int>();
            set => Set(value);
        }

        public int Row
        {
            get => Get<int>();
            set => Set(value);
        }
    }
}
