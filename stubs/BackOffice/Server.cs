// Stand-in for the back office's synchronization web service, the server end of
// SyncLib.TerminalWebServices.TerminalSyncService: SOAP 1.1 over HTTP on 127.0.0.1, an
// HttpListener answering the seven web methods from the data files of its data folder
// (settings.xml with the cashiers and WIC authorities, messages.xml, items.xml, and per BIN
// <BIN>.apl.xml, <BIN>.ben.xml, <BIN>.hcl.xml), in pages as asked, and appending the
// transactions that terminals send to a text file. Every terminal is let in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using SyncLib.TerminalWebServices;

namespace BackOffice
{
    public class Server
    {
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener listener = new HttpListener();
        private readonly string data;
        private readonly string received;

        public Server(int port, string dataFolder, string receivedFile)
        {
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            data = dataFolder;
            received = receivedFile;
        }

        /// <summary>
        /// BackOffice.exe [port] [data folder] [received transactions file]; by default 8085, the
        /// data folder beside the program and received.txt beside the program.
        /// </summary>
        public static void Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            Server server = new Server(port, args.Length > 1 ? args[1] : Path.Combine(home, "data"),
                args.Length > 2 ? args[2] : Path.Combine(home, "received.txt"));
            server.Start();
            Console.WriteLine("Back office on http://127.0.0.1:{0}/ with the data of {1}; transactions go to {2}",
                port, Path.GetFullPath(server.data), Path.GetFullPath(server.received));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Answer(context);
            }
        }

        /// <summary>
        /// The SOAPAction names the method; the body's wrapper element holds its "request". The
        /// answer is the method's result in its wrapper, or a SOAP fault.
        /// </summary>
        private void Answer(HttpListenerContext context)
        {
            string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            string method = action.Substring(action.LastIndexOf('/') + 1);
            MemoryStream body = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
            writer.WriteStartElement("soap", "Envelope", Soap);
            writer.WriteStartElement("soap", "Body", Soap);
            try
            {
                MethodInfo web = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
                if (web == null)
                    throw new InvalidOperationException("No web method " + action);
                XmlDocument envelope = new XmlDocument();
                envelope.Load(context.Request.InputStream);
                XmlNode node = envelope.GetElementsByTagName("request", TerminalSyncService.Namespace)[0];
                object request = new XmlSerializer(web.GetParameters()[0].ParameterType,
                    new XmlRootAttribute("request") { Namespace = TerminalSyncService.Namespace }).Deserialize(new XmlNodeReader(node));
                object result = web.Invoke(this, new[] { request });
                writer.WriteStartElement(method + "Response", TerminalSyncService.Namespace);
                new XmlSerializer(web.ReturnType, new XmlRootAttribute(method + "Result") { Namespace = TerminalSyncService.Namespace })
                    .Serialize(writer, result);
                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine("{0}: {1}", method, cause);
                context.Response.StatusCode = 500;
                writer.WriteStartElement("soap", "Fault", Soap);
                writer.WriteElementString("faultcode", "soap:Server");
                writer.WriteElementString("faultstring", cause.Message);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body.ToArray(), 0, (int)body.Length);
            context.Response.Close();
        }

        private TerminalSettingsResponse GetTerminalSettings(BaseRequest request)
        {
            return Answered(Load<TerminalSettingsResponse>("settings.xml"));
        }

        private TerminalMessagesResponse GetTerminalMessages(BaseRequest request)
        {
            return Answered(Load<TerminalMessagesResponse>("messages.xml"));
        }

        private ItemsResponse GetItems(ItemsRequest request)
        {
            ItemData[] items = Load<ItemsResponse>("items.xml").Items;
            int size = request.ItemsData.PageSize, page = request.ItemsData.PageNumber;
            return Answered(new ItemsResponse
            {
                Items = items.Skip((page - 1) * size).Take(size).ToArray(),
                PageNumber = page, PageNumberSpecified = true,
                PageCount = Math.Max(1, (items.Length + size - 1) / size), PageCountSpecified = true
            });
        }

        private APLResponse GetAPL(APLRequest request)
        {
            return Answered(new APLResponse { APLFile = Page<APLFile>(request.APLData.BIN, "apl", request.APLData.MaxArraySize, request.APLData.PageNumber) });
        }

        private BENResponse GetBEN(BENRequest request)
        {
            return Answered(new BENResponse { BENFile = Page<BENFile>(request.BENData.BIN, "ben", request.BENData.MaxArraySize, request.BENData.PageNumber) });
        }

        private HCLResponse GetHCL(HCLRequest request)
        {
            return Answered(new HCLResponse { HCLFile = Page<HCLFile>(request.HCLData.BIN, "hcl", request.HCLData.MaxArraySize, request.HCLData.PageNumber) });
        }

        private BaseResponse SendTransactions(SendTransactionRequest request)
        {
            using (StreamWriter file = new StreamWriter(received, true))
            {
                file.WriteLine("{0:yyyy-MM-dd HH:mm:ss} site {1}, terminal {2}: {3} transaction(s)",
                    DateTime.Now, request.SiteId, request.TerminalData.SerialNumber, request.Transactions.Length);
                using (XmlWriter xml = XmlWriter.Create(file, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, CloseOutput = false }))
                    new XmlSerializer(typeof(TransactionData[]), new XmlRootAttribute("Transactions") { Namespace = "http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request" })
                        .Serialize(xml, request.Transactions);
                file.WriteLine();
            }
            return Answered(new BaseResponse());
        }

        /// <summary>
        /// Page n (from 1) of the BIN's list file, size bytes at most; a BIN without the file
        /// gets no pages.
        /// </summary>
        private T Page<T>(decimal bin, string list, int size, int page) where T : ListFile, new()
        {
            string name = string.Format("{0:000000}.{1}.xml", bin, list);
            if (!File.Exists(Path.Combine(data, name)))
                return new T();
            byte[] content = File.ReadAllBytes(Path.Combine(data, name));
            return new T
            {
                FileName = name,
                PageCount = Math.Max(1, (content.Length + size - 1) / size),
                Content = content.Skip((page - 1) * size).Take(size).ToArray()
            };
        }

        /// <summary>
        /// A data file holds a response, its elements in the responses' namespace.
        /// </summary>
        private T Load<T>(string name)
        {
            XmlRootAttribute root = new XmlRootAttribute(typeof(T).Name) { Namespace = "http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response" };
            using (Stream stream = File.OpenRead(Path.Combine(data, name)))
                return (T)new XmlSerializer(typeof(T), root).Deserialize(stream);
        }

        private static T Answered<T>(T response) where T : BaseResponse
        {
            response.AuthenticationResult = new AuthenticationResult { Authenticated = true };
            response.ServiceResult = new ServiceResult { Success = true };
            return response;
        }
    }
}
