/*
 * Implements IFirmwareInstaller with a Flash that does nothing: it opens no connection, sends no
 * data, reports no progress and ignores cancellation.
 */
using System;
using System.Threading;

namespace DsjFwInstaller
{
    internal class AtlasFirmwareInstaller : IFirmwareInstaller
    {
        public void Flash(byte[] fwData, string printerIpAddress, IProgress<int> progress, CancellationToken ct)
        {

        }
    }
}
