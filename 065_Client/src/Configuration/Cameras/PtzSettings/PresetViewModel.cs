/*
 * Wraps one PTZ preset for display in a list, along with the shared go-to command and the preset's
 * position in the view. DisplayName inserts the position number and the name into one of two
 * resource formats, using the home format for the home preset, after converting the name with
 * Format.EncodeFromUnicodeToUtf8.
 */
using System.Globalization;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CA.Core.Text;
using Client.Properties;
using PtzPresetDto = WindowsClientApi.Video.Ptz.PtzPresetDto;

namespace Client.Configuration.Cameras.PtzSettings
{
    public class PresetViewModel : ViewModelBase
    {
        private readonly int positionInView;

        public PresetViewModel(PtzPresetDto preset, int viewPosition, ICommand gotoCommand)
        {
            Preset = preset;
            GotoCommand = gotoCommand;
            positionInView = viewPosition;
        }

        public PtzPresetDto Preset { get; }

        public ICommand GotoCommand { get; }

        public string DisplayName
        {
            get
            {
                if (!Preset.IsHome)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.Ptz_Format, positionInView, Format.EncodeFromUnicodeToUtf8(Preset.Name));
                }

                return string.Format(CultureInfo.CurrentCulture, Resources.Ptz_HomeFormat, positionInView, Format.EncodeFromUnicodeToUtf8(Preset.Name));
            }
        }
    }
}
