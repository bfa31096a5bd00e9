using System;
using Xunit;

namespace TestTool.Tests
{
    // The application's command-line text as CheckIM's tests read it: found, cleared, read.
    public class CommandLineTests
    {
        [Fact]
        public void ReadsWhatTheApplicationShowedSinceTheLastRead()
        {
            // One console is found for this application.
            IntPtr console = Assert.Single(CommandLine.getHandleConsole(IntPtr.Zero, 1));
            Assert.True(CommandLine.clearTextConsole(console));
            Console.WriteLine("CHECK_IM_TEST_SELECT:1");
            Assert.Contains("CHECK_IM_TEST_SELECT:1", CommandLine.readTextConsole());
            // Reading consumes the text: with nothing written since, the next text is empty.
            Assert.Equal("", CommandLine.getTextConsole());
        }

        [Fact]
        public void WithoutItsConsoleNothingIsRead()
        {
            Assert.Empty(CommandLine.getHandleConsole(IntPtr.Zero, 2));
            // Without a console found first, the read answers with this hint instead of text.
            Assert.Equal("use getHandleConsole", CommandLine.readTextConsole());
            Assert.False(CommandLine.clearTextConsole());
        }
    }
}
