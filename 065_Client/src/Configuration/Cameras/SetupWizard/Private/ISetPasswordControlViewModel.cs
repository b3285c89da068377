/*
 * Tracks whether the set-password step was skipped.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public interface ISetPasswordControlViewModel
    {
        bool IsSkipped { get; set; }
    }
}
