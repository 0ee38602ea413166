/*
 * Streams firmware bytes to a printer over a raw TCP connection on port 9100 in chunks of 0x80000
 * bytes (512 KiB). Cancellation is checked before each chunk, and the cumulative percent is
 * reported after each write.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace DsjFwInstaller
{
    internal class SiriusFirmwareInstaller : IFirmwareInstaller
    {
        const int Port = 9100;
        private NetworkStream stream;
        const int bufferSize = 0x80000;
        public void Flash(byte[] fwData, string printerIpAddress, IProgress<int> progress, CancellationToken ct)
        {
            using (TcpClient client = new TcpClient(printerIpAddress, Port))
            {
                client.SendBufferSize = 0;
                // Disables Nagle's algorithm, so writes are sent without waiting to be coalesced
                // with later data.
                client.NoDelay = true;
                using (stream = client.GetStream())
                {
                    long lenFwMsg = fwData.Length;

                    // Rounds up to whole chunks; for example, 1,200,000 bytes gives 2 full chunks
                    // plus a remainder, so 3. Empty data gives 0 chunks, so nothing is sent and no
                    // division by zero occurs.
                    int chunks = (fwData.Length / bufferSize);
                    if (fwData.Length % bufferSize != 0)
                        chunks = chunks + 1;

                    long numBytesWritten = 0;

                    for (int i = 0; i < chunks; i++)
                    {
                        int bytesToWrite = bufferSize;
                        // Cancelling returns without throwing; chunks already written stay sent,
                        // and the using blocks close the connection.
                        if (ct.IsCancellationRequested)
                            return;
                        if (i == chunks - 1)
                        {
                            // The last chunk takes the remainder, e.g. 1,200,000 - 2 * 524,288 =
                            // 151,424 bytes.
                            bytesToWrite = fwData.Length - (i * bufferSize);
                        }
                        stream.Write(fwData, i * bufferSize, bytesToWrite);
                        numBytesWritten += bytesToWrite;

                        // Long arithmetic avoids overflow. For 1,200,000 bytes, the reports are
                        // 43, 87 and then 100.
                        int percentComplete = Convert.ToInt32((numBytesWritten * 100) / lenFwMsg);

                        progress.Report(percentComplete);
                    }
                }
            }
        }
    }
}
