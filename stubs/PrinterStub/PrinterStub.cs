// A stand-in for the printer, not a printer: on 127.0.0.1 only, it takes firmware uploads on TCP
// port 9100 and answers the revision request on port 80, so that the installer runs against it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PrinterStub
{
    public class PrinterStub
    {
        const int UploadPort = 9100;
        const string RevisionPath = "/DevMgmt/ProductConfigDyn.xml";
        readonly string revision;
        readonly TcpListener uploadListener = new TcpListener(IPAddress.Loopback, UploadPort);
        readonly HttpListener httpListener = new HttpListener();

        /// <summary>
        /// The bytes of the last upload; Uploaded is set each time one has been received whole.
        /// </summary>
        public byte[] LastUpload { get; private set; }
        public readonly AutoResetEvent Uploaded = new AutoResetEvent(false);

        public PrinterStub(string revision)
        {
            this.revision = revision;
            httpListener.Prefixes.Add("http://127.0.0.1:80/");
        }

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: PrinterStub <revision>");
                return 1;
            }
            new PrinterStub(args[0]).Start();
            Console.WriteLine($"Printer stand-in on 127.0.0.1 reports revision {args[0]}; stop it with Ctrl+C.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            uploadListener.Start();
            httpListener.Start();
            new Thread(AcceptUploads) { IsBackground = true }.Start();
            new Thread(AnswerRequests) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            uploadListener.Stop();
            httpListener.Close();
        }

        void AcceptUploads()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = uploadListener.AcceptTcpClient())
                    using (MemoryStream upload = new MemoryStream())
                    {
                        client.GetStream().CopyTo(upload);
                        LastUpload = upload.ToArray();
                    }
                    Console.WriteLine($"Received an upload of {LastUpload.Length} bytes");
                    Uploaded.Set();
                }
            }
            catch (Exception)
            {
                // Stop closed the listener.
            }
        }

        void AnswerRequests()
        {
            XNamespace ns = "urn:printer-stub";
            byte[] body = Encoding.UTF8.GetBytes(new XElement(ns + "ProductConfigDyn", new XElement(ns + "Revision", revision)).ToString());
            try
            {
                while (true)
                {
                    HttpListenerContext context = httpListener.GetContext();
                    if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == RevisionPath)
                    {
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // Stop closed the listener.
            }
        }
    }
}
