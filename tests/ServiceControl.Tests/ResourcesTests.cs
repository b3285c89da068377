using ServiceControl.Properties;
using ServiceControl.UI.ValidationRules;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The service control's strings read through its Resources class, plain and formatted by their callers.
    /// </summary>
    public class ResourcesTests
    {
        [Fact]
        public void Strings_are_embedded_and_formats_take_their_callers_arguments()
        {
            Assert.False(string.IsNullOrEmpty(Resources.Certificate_Import_Title));
            Assert.False(string.IsNullOrEmpty(Resources.ACS_Notification_Error_Title));

            var portMessage = new PortValidation(8000, 1024).ErrorMessage;
            Assert.Contains("1024", portMessage);
            Assert.Contains("8000", portMessage);
        }
    }
}
