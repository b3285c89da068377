/*
 * Represents one timeline filter entry: its type and display name are fixed at construction, while
 * its checked state stays changeable through the base class's Get and Set.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine
{
    public class TimelineFilterModel : ViewModelBase
    {
        public TimelineFilterModel(string filterType , string name , bool isChecked)
        {
            FilterType = filterType;
            Name = name;
            IsChecked = isChecked;
        }

        public string FilterType { get; }

        public string Name { get; }

        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
