/*
 * Pins down NullFirmwareInstaller's progress: 200 reports for a 200-byte image, the last being
 * 100, and none when the token starts out cancelled.
 */
using System.Linq;
using System.Threading;
using Xunit;

namespace DsjFwInstaller.Tests
{
    public class NullFirmwareInstallerTests
    {
        [Fact]
        public void FlashReportsHundredAtTheEnd()
        {
            ProgressLog progress = new ProgressLog();

            // ProgressLog adds each report on the calling thread, so the log is complete as soon
            // as Flash returns.
            new NullFirmwareInstaller().Flash(new byte[200], "127.0.0.1", progress, CancellationToken.None);

            Assert.Equal(200, progress.Count);
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public void FlashWithACancelledTokenReportsNothing()
        {
            ProgressLog progress = new ProgressLog();

            new NullFirmwareInstaller().Flash(new byte[200], "127.0.0.1", progress, new CancellationToken(true));

            Assert.Empty(progress);
        }
    }
}
