using System;
using System.Net.Sockets;
using System.Threading;
using DsjFwInstaller.Helpers;
using Xunit;

namespace DsjFwInstaller.Tests
{
    /// <summary>
    /// Against the printer stand-in on 127.0.0.1; 127.0.0.2 is a loopback address where no printer
    /// listens.
    /// </summary>
    public class PrinterTests : IClassFixture<PrinterTests.Printer>
    {
        public class Printer : IDisposable
        {
            public readonly PrinterStub.PrinterStub Stub = new PrinterStub.PrinterStub("1.2.3");

            public Printer()
            {
                Stub.Start();
            }

            public void Dispose()
            {
                Stub.Stop();
            }
        }

        readonly PrinterStub.PrinterStub printer;

        public PrinterTests(Printer fixture)
        {
            printer = fixture.Stub;
        }

        [Fact]
        public void FlashSendsTheFirmwareIntactAndReportsEachChunk()
        {
            byte[] firmware = new byte[1200000];
            // A fixed seed gives the same bytes on every run.
            new Random(1).NextBytes(firmware);
            ProgressLog progress = new ProgressLog();

            new SiriusFirmwareInstaller().Flash(firmware, "127.0.0.1", progress, CancellationToken.None);

            Assert.True(printer.Uploaded.WaitOne(10000));
            Assert.Equal(firmware, printer.LastUpload);
            Assert.Equal(new[] { 43, 87, 100 }, progress);
        }

        [Fact]
        public void FlashWithACancelledTokenSendsNothing()
        {
            ProgressLog progress = new ProgressLog();

            new SiriusFirmwareInstaller().Flash(new byte[1000], "127.0.0.1", progress, new CancellationToken(true));

            // An empty upload shows that the installer still connected and closed the socket, only
            // without sending any bytes.
            Assert.True(printer.Uploaded.WaitOne(10000));
            Assert.Empty(printer.LastUpload);
            Assert.Empty(progress);
        }

        [Fact]
        public void FlashWithNoPrinterThrowsSocketException()
        {
            Assert.Throws<SocketException>(() => new SiriusFirmwareInstaller().Flash(new byte[1000], "127.0.0.2", new ProgressLog(), CancellationToken.None));
        }

        [Fact]
        public void ReadFwRevisionGivesThePrintersRevisionAndNullWithNoPrinter()
        {
            Assert.Equal("1.2.3", PrinterVersionUtility.ReadFwRevision("127.0.0.1"));
            Assert.Null(PrinterVersionUtility.ReadFwRevision("127.0.0.2"));
        }
    }
}
