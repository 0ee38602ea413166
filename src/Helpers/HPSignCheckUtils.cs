using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace DsjFwInstaller.Helpers
{
    /// <summary>
    /// Checks a firmware file that is a CMS (PKCS#7) SignedData holding the firmware as its
    /// attached content.
    /// </summary>
    public static class HPSignCheckUtils
    {
        /// <summary>
        /// True only when the signature over the content is valid and the signer's certificate
        /// chains to a trusted root; any failure, an unsigned file included, gives false.
        /// </summary>
        public static bool IsValidSignature(string filePath, bool checkRevocation)
        {
            try
            {
                SignedCms signedCms = new SignedCms();
                signedCms.Decode(File.ReadAllBytes(filePath));
                signedCms.CheckSignature(true);

                foreach (SignerInfo signer in signedCms.SignerInfos)
                {
                    using (X509Chain chain = new X509Chain())
                    {
                        chain.ChainPolicy.RevocationMode = checkRevocation ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
                        if (!chain.Build(signer.Certificate))
                            return false;
                    }
                }
                return signedCms.SignerInfos.Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
