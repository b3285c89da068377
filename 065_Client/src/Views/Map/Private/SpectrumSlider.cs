using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Map.Private
{
    /// <summary>
    /// The hue slider of the color picker (PART_SpectrumSlider): a slider over the hue, 0 to 360, whose look (the
    /// color spectrum) comes from its theme style.
    /// </summary>
    public class SpectrumSlider : Slider
    {
        static SpectrumSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpectrumSlider), new FrameworkPropertyMetadata(typeof(SpectrumSlider)));
        }
    }
}
