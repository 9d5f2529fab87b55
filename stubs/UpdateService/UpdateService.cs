// Stand-in for the update web service that the update-service client (Updater) asks. It answers
// from an update list file, one product a line: <ProductLineId> <UpdateScopeId> <LatestVersion>
// <InstallerUrl>. A request with productLineId and updateScopeId gets
// <Update ProductLineId UpdateScopeId Version Url/> for the matching line, or <Update/>; any other
// request gets the file of that name from the list's folder (the installer packages).
// Start: UpdateService.exe <prefix, e.g. http://localhost:8777/> <update list file>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace UpdateService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string listPath = Path.GetFullPath(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string productLineId = context.Request.QueryString["productLineId"];
                string updateScopeId = context.Request.QueryString["updateScopeId"];
                byte[] body = new byte[0];
                if (productLineId != null && updateScopeId != null)
                {
                    var answer = new XElement("Update");
                    string[] entry = File.ReadAllLines(listPath)
                        .Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                        .FirstOrDefault(f => f.Length == 4 && new Guid(f[0]) == new Guid(productLineId) && new Guid(f[1]) == new Guid(updateScopeId));
                    if (entry != null)
                    {
                        answer.Add(new XAttribute("ProductLineId", entry[0]), new XAttribute("UpdateScopeId", entry[1]),
                                   new XAttribute("Version", entry[2]), new XAttribute("Url", entry[3]));
                    }
                    body = Encoding.UTF8.GetBytes(answer.ToString());
                }
                else
                {
                    string file = Path.Combine(Path.GetDirectoryName(listPath), Path.GetFileName(context.Request.Url.AbsolutePath));
                    if (File.Exists(file))
                        body = File.ReadAllBytes(file);
                    else
                        context.Response.StatusCode = 404;
                }
                Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Response.StatusCode);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
