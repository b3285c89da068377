/*
 * Checks motion search parameters and answers with a single pass or fail.
 */
namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public interface ISearchParameterValidator
    {
        bool Validate(MotionSearchParameters searchParameters);
    }
}
