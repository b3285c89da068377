/*
 * Carries whether a launched process finished successfully; the value is set only at construction.
 */
namespace Admin.Process
{
    public class ProcessResult
    {
        public ProcessResult(bool isSuccessful)
        {
            this.IsSuccessful = isSuccessful;
        }

        public bool IsSuccessful { get; private set; }
    }
}
