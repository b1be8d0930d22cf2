using BRADEZA.SolviMex.Core.Devices;
using Xunit;

namespace XTool.Tests.Devices
{
    public class CloudHelperTests
    {
        /// <summary>
        /// The server configuration (the hidden default.dat) is absent: every job ends there without throwing.
        /// </summary>
        [Fact]
        public void WithoutTheServerConfigurationNothingIsCreated()
        {
            Assert.Null(CloudHelper.CvFtpAddress);
            Assert.False(CloudHelper.CreateFtp("M12345"));
            Assert.False(CloudHelper.CreateFtpCredentials("M12345", "geheim"));
            Assert.False(CloudHelper.ReloadConfig());
        }
    }
}
