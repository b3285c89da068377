using Telvonex.UI.Mvvm;

namespace Client.Configuration.ClientPage.Private.Acs.MotionSettings
{
    /// <summary>
    /// View model of the dialog that shows a camera's motion settings web page.
    /// </summary>
    internal interface IMotionSettingsWebViewModel : IDialogViewModelBase
    {
    }
}
