/*
 * Flashes firmware bytes to a printer IP, with progress reports and a cancellation token.
 */
using System;
using System.Threading;

namespace DsjFwInstaller
{
    public interface IFirmwareInstaller
    {
        void Flash(byte[] fwData, string printerIpAddress, IProgress<int> progress, CancellationToken ct);
    }
}
