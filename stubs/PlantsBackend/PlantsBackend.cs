// Stand-in for the real plants backend, which can't be reached from here. It answers
// GET /api/powertrip/plants/{key} with {"dataSet": TEXT}, TEXT being plants/{key}.txt as it
// is, and 404 for a key with no such file.
namespace Elmerex.Stubs
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;

    class PlantsBackend
    {
        private const string Route = "/api/powertrip/plants/";

        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/";

            // The data files are copied beside the build, so they are found from any folder.
            string plantsFolder = Path.Combine(AppContext.BaseDirectory, "plants");

            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Plants backend stand-in listening on " + prefix);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();

                string path = context.Request.Url.AbsolutePath;
                string key = path.StartsWith(Route) ? path.Substring(Route.Length) : string.Empty;
                string file = Path.Combine(plantsFolder, key + ".txt");

                if (File.Exists(file))
                {
                    string body = JsonConvert.SerializeObject(new { dataSet = File.ReadAllText(file) });
                    byte[] bytes = Encoding.UTF8.GetBytes(body);

                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                context.Response.Close();
            }
        }
    }
}
