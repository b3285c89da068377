/*
 * Picks the icon template key for an overall task result or for a single child result, and fails
 * through Asserter.FailException on a value without a case. Only success has a green icon;
 * cancellation and failure use red templates.
 */
using Client.Themes.Svg;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    internal class ImageConverter
    {
        #region INTERNAL STATIC METHODS

        internal static string GetMainResultImage(TaskMainResult mainResult)
        {
            switch (mainResult)
            {
                case TaskMainResult.AllSuccessful:
                    return ConstantIconKeys.GreenSuccessIconTemplate;
                
                case TaskMainResult.Canceled:
                    return ConstantIconKeys.RedTaskCanceledIconTemplate;

                case TaskMainResult.AllFailed:
                    return ConstantIconKeys.RedFailureIconTemplate;
                
                // A partly failed task shows the same failure icon as one that failed completely;
                // only the description can tell them apart.
                case TaskMainResult.SomeSuccessful:
                    return ConstantIconKeys.RedFailureIconTemplate;

                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException("Unexpected main result: " + mainResult);
            }
        }

        /// <summary>
        /// The three child result values map one to one onto the success, canceled and failure
        /// templates.
        /// </summary>
        internal static string GetJobResultImage(SimpleChildJobResult jobResult)
        {
            switch (jobResult)
            {
                case SimpleChildJobResult.Success:
                    return ConstantIconKeys.GreenSuccessIconTemplate;
                
                case SimpleChildJobResult.Canceled:
                    return ConstantIconKeys.RedTaskCanceledIconTemplate;

                case SimpleChildJobResult.Error:
                    return ConstantIconKeys.RedFailureIconTemplate;
                
                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException("Unexpected job result: " + jobResult);
            }
        }
        #endregion
    }
}
