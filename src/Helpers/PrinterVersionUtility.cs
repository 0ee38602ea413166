using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace DsjFwInstaller.Helpers
{
    public static class PrinterVersionUtility
    {
        /// <summary>
        /// Kept short because the revision is polled on the UI thread.
        /// </summary>
        const int RequestTimeOut = 5000;

        /// <summary>
        /// Reads the Revision element of the printer's product configuration. Any failure, such as
        /// a printer that is still restarting after a flash, gives null.
        /// </summary>
        public static string ReadFwRevision(string printerIpAddress)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create($"http://{printerIpAddress}/DevMgmt/ProductConfigDyn.xml");
                request.Timeout = RequestTimeOut;
                request.ReadWriteTimeout = RequestTimeOut;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    XDocument document = XDocument.Load(stream);
                    return document.Descendants().FirstOrDefault(element => element.Name.LocalName == "Revision")?.Value;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
