/*
 * Sets the kernel's process-wide exception mode and fatal error through their wrappers, then
 * checks that reads return them and that Recover clears the error.
 */
using BelneNor;
using Xunit;

namespace BelneNor.Tests
{
    // The kernel's process-wide settings, set and read back through the wrappers.
    public class KernelSettingsTests
    {
        [Fact]
        public void ExceptionModeAndFatalErrorRoundTrip()
        {
            // Both values are written, so the test does not pass on a default that never changed.
            ExceptionMode.Enable = true;
            Assert.True(ExceptionMode.Enable);
            ExceptionMode.Enable = false;
            Assert.False(ExceptionMode.Enable);

            // Any result other than rt_Success counts as an error, so rt_Empty turns HasError on.
            FatalErrorHandler.Error = MbResultType.rt_Empty;
            Assert.Equal(MbResultType.rt_Empty, FatalErrorHandler.Error);
            Assert.True(FatalErrorHandler.HasError);
            FatalErrorHandler.Recover();
            Assert.False(FatalErrorHandler.HasError);
            Assert.Equal(MbResultType.rt_Success, FatalErrorHandler.Error);
        }
    }
}
