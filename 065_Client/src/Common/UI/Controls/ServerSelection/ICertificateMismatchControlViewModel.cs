/*
 * View-model contract for the certificate-mismatch prompt: GetResultAsync takes the host and
 * yields true to continue or false to abort.
 */
using Telvonex.UI.Mvvm;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Client.Common.UI.Controls.ServerSelection
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Used in XAML")]
    public interface ICertificateMismatchControlViewModel : IViewModelBase
    {
        Task<bool> GetResultAsync(string host);
    }
}
