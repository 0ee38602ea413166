using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DsjFwInstaller.Helpers;
using Xunit;

namespace DsjFwInstaller.Tests
{
    /* Data/Firmware.ful holds "Sirius test firmware 1.2.3\n" signed by Data/TestSigner.cer, made by:
       openssl req -x509 -newkey rsa:2048 -nodes -keyout signer.key -out signer.pem -days 10950 -subj "/CN=DsjFwInstaller Test Signer"
       openssl x509 -in signer.pem -outform DER -out TestSigner.cer
       printf 'Sirius test firmware 1.2.3\n' > firmware.bin
       openssl cms -sign -nodetach -binary -outform DER -in firmware.bin -signer signer.pem -inkey signer.key -out Firmware.ful */
    public class HPSignCheckUtilsTests
    {
        const string SignedFile = "Data/Firmware.ful";

        [Fact]
        public void OnlyTheUnchangedFileOfATrustedSignerIsValid()
        {
            byte[] data = File.ReadAllBytes(SignedFile);
            // ASCII decoding gives one char per byte, so the string index is the byte index. The
            // content is stored unencoded, and flipping its lowest bit changes the signed data.
            data[Encoding.ASCII.GetString(data).IndexOf("Sirius test firmware")] ^= 1;
            string changed = Path.GetTempFileName();
            string unsigned = Path.GetTempFileName();
            File.WriteAllBytes(changed, data);
            File.WriteAllText(unsigned, "Sirius test firmware 1.2.3\n");
            X509Certificate2 signer = new X509Certificate2("Data/TestSigner.cer");
            // Before the self-signed signer is added to the root store, its chain fails, so even
            // the intact file is false.
            Assert.False(HPSignCheckUtils.IsValidSignature(SignedFile, false));

            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(signer);
                try
                {
                    // Revocation is off because the self-signed test certificate gives no
                    // revocation information.
                    Assert.True(HPSignCheckUtils.IsValidSignature(SignedFile, false));
                    Assert.False(HPSignCheckUtils.IsValidSignature(changed, false));
                    // Plain text is not CMS, so Decode throws.
                    Assert.False(HPSignCheckUtils.IsValidSignature(unsigned, false));
                }
                finally
                {
                    // This runs in finally so that a failed assertion never leaves the test
                    // certificate trusted.
                    store.Remove(signer);
                    File.Delete(changed);
                    File.Delete(unsigned);
                }
            }
        }
    }
}
