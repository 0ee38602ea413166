namespace DsjFwInstaller.Enums
{
    /// <summary>
    /// Each name is also the key of its message in the language dictionary.
    /// </summary>
    public enum ErrorCode
    {
        UnknowError,
        CommandLineArgsEmpty,
        CommandLineArgsMissingIPAddress,
        CommandLineArgsMissingFileName,
        CommandLineArgsMissingFirmwareRevision,
        CommandLineArgsMissingPrinterType,
        CommandLineArgsHasInvalidaPrinterType,
        CommandLineArgsMissingFileInPath,
        FulSignatureDoesNotMatch,
        ErrorSocketConnection
    }
}
