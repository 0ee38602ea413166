namespace DsjFwInstaller.Enums
{
    /// <summary>
    /// Keys of the language dictionary's texts, read through nameof.
    /// </summary>
    public enum ResourceDictionaryKeys
    {
        LicenceAgrementTitle,
        LicenceAgrement,
        VersionVerificationMessage,
        MesssageAfterTimeOut
    }
}
