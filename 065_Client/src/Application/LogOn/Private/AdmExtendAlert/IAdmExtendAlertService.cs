/*
 * Decides whether the AdmExtend alert shows and creates its info key.
 */
namespace Client.Application.LogOn.Private.AdmExtendAlert
{
    public interface IAdmExtendAlertService
    {
        bool ShouldDisplayAdmExtendAlert();

        void CreateAdmExtendInfoKey();
    }
}
