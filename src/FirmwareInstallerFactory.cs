/*
 * Maps a PrinterFamily value to the installer that performs the flash. Null gets the simulated
 * installer, which sleeps one millisecond per byte and only reports progress. Sirius gets the
 * network installer. None and every other value throw NotSupportedException with the localized
 * invalid-printer-type message.
 */
using System;
using DsjFwInstaller.Enums;
using DsjFwInstaller.Resources.Localization;

namespace DsjFwInstaller
{
    public static class FirmwareInstallerFactory
    {
        public static IFirmwareInstaller Get(PrinterFamily printerType)
        {
            switch (printerType)
            {
                case PrinterFamily.Null:
                    return new NullFirmwareInstaller();
                case PrinterFamily.Sirius:
                    return new SiriusFirmwareInstaller();
                case PrinterFamily.None:
                    throw new NotSupportedException(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsHasInvalidaPrinterType.ToString()].ToString());
                default:
                    throw new NotSupportedException(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsHasInvalidaPrinterType.ToString()].ToString());
            }
        }
    }
}
