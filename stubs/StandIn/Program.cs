// Stand-in for the suite's setup and for the vendor's web services, which are not here.
//   install <port> <dir>: writes the suite's registry as its setup does, every online address
//                         pointing at this stand-in, and copies data/ into <dir>.
//   serve <port> <dir>:   answers the online addresses on 127.0.0.1. The licence server (free
//                         registration, key restoring) always refuses; feedback and error reports
//                         are appended to <dir>/received.txt; updates and short numbers are read
//                         from <dir>/update.txt and <dir>/operators.txt.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using EnvironmentConfig;
using EnvironmentConfig.DataValue;
using Microsoft.Win32;
using TouchCommanderEnviromentConfig;

namespace StandIn
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: StandIn install|serve <port> <dir>");
                return 2;
            }
            string dir = Path.GetFullPath(args[2]);
            if (args[0] == "install")
                Install(args[1], dir);
            else
                Serve(args[1], dir);
            return 0;
        }

        static void Install(string port, string dir)
        {
            string suiteKey = TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey;
            ProductInfo suite = new ProductInfo("Touch Commander Suite", null, new Version(3, 0), new DateTime(2008, 2, 4));
            suite.InstallDir = dir;
            suite.WebLink = "www.product-site.example";
            suite.langInfo = new ProductLangInfo("english", Path.Combine(dir, "lang"));
            ProductInfo component = new ProductInfo("Touch Explorer", null, new Version(3, 0, 1), new DateTime(2008, 2, 4));

            ProductRegistryWriter writer = new ProductRegistryWriter();
            int last = suiteKey.LastIndexOf('\\');
            writer.WriteRegistryInfo(ProductRegistryInfoFactory.Create(), suite, suiteKey.Substring(0, last), suiteKey.Substring(last + 1));
            writer.WriteRegistryInfo(ProductRegistryInfoFactory.Create(), component, suiteKey, "TouchExplorer");
            using (RegistryKey online = Registry.CurrentUser.CreateSubKey(suiteKey + @"\" + TouchCommanderSuiteEnviroments.OnlineKey))
            {
                foreach (FieldInfo field in typeof(ProductOnlineInfo).GetFields())
                    online.SetValue(field.Name, "http://127.0.0.1:" + port + "/" + field.Name);
            }
            using (RegistryKey owner = Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner"))
                owner.SetValue("Name", "Test Owner");

            string data = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "..", "stubs", "StandIn", "data");
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, file.Substring(data.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        static void Serve(string port, string dir)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            while (true)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath.Trim('/');
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string reply = null;
                    switch (path)
                    {
                        case "OnlineRestoringKeyUrl":
                        case "FreeRegistrationUrl":
                            reply = "status=reject\nreason=wrong_id";
                            break;
                        case "FeedbackUrl":
                        case "ErrorNotifyUrl":
                            StringBuilder received = new StringBuilder(path + " " + DateTime.Now.ToString("s") + "\n");
                            foreach (string field in body.Split('&'))
                                received.Append("  " + Uri.UnescapeDataString(field.Replace('+', ' ')) + "\n");
                            File.AppendAllText(Path.Combine(dir, "received.txt"), received.ToString());
                            reply = "status=processed";
                            break;
                        case "UpdateUrl":
                            reply = File.ReadAllText(Path.Combine(dir, "update.txt"));
                            break;
                        case "OeratorRequest":
                            reply = File.ReadAllText(Path.Combine(dir, "operators.txt"));
                            break;
                    }
                    Console.WriteLine(path + (reply == null ? " 404" : " 200"));
                    if (reply == null)
                        context.Response.StatusCode = 404;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
