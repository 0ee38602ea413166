/*
 * Checks FirmwareBundle's parsing of flag and value pairs into its properties and its reading of
 * the named file. The properties are static, so each test sets every value it asserts on through
 * its own parse.
 */
using System.IO;
using Xunit;

namespace DsjFwInstaller.Tests
{
    public class FirmwareBundleTests
    {
        [Fact]
        public void ExtractCommandLineArgsTakesTheFourValuesSkipsUnknownAndIgnoresATrailingFlag()
        {
            // If --unknown took the next token, --file would be lost. The trailing --ip has no
            // value, so the address must stay 127.0.0.1.
            FirmwareBundle.ExtractCommandLineArgs(new[] { "--ip", "127.0.0.1", "--unknown", "--file", "fw.ful", "--version", "1.2.3", "--type", "Sirius", "--ip" });

            Assert.Equal("127.0.0.1", FirmwareBundle.PrinterIpAddress);
            Assert.Equal("fw.ful", FirmwareBundle.FileName);
            Assert.Equal("1.2.3", FirmwareBundle.FirmwareRevision);
            Assert.Equal("Sirius", FirmwareBundle.PrinterType);
        }

        [Fact]
        public void GetDataGivesTheFileBytesAndNullForAMissingFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            try
            {
                FirmwareBundle.ExtractCommandLineArgs(new[] { "--file", path });
                Assert.Equal(new byte[] { 1, 2, 3 }, FirmwareBundle.GetData());

                // A second parse replaces FileName, which points GetData at a path that does not
                // exist.
                FirmwareBundle.ExtractCommandLineArgs(new[] { "--file", path + ".missing" });
                Assert.Null(FirmwareBundle.GetData());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
