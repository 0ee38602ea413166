using System;
using System.Threading;

namespace DsjFwInstaller
{
    /// <summary>
    /// Sends nothing over the network; sleeps about 1 ms per byte and reports progress as if each
    /// byte were written.
    /// </summary>
    public class NullFirmwareInstaller : IFirmwareInstaller
    {
        public void Flash(byte[] fwData, string printerIpAddress, IProgress<int> progress, CancellationToken ct)
        {
            int lenFwMsg = fwData.Length;
            for (int i = 0; i < fwData.Length; ++i)
            {
                if (ct.IsCancellationRequested)
                    return;

                long numBytesWritten = i + 1;
                Thread.Sleep(1);

                // Integer percent, e.g. byte 3 of 200 gives 300 / 200 = 1; long arithmetic keeps
                // the product from overflowing for large files.
                int percentComplete = Convert.ToInt32((numBytesWritten * 100) / lenFwMsg);

                progress.Report(percentComplete);
            }
        }
    }
}
