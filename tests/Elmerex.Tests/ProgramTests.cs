/*
 * Runs the program's entry point end to end against a one-shot HTTP server on loopback and checks
 * what it writes to its working folder. RunMain picks a free port and serves a single canned
 * response there. It sets PLANTS_URL to that port, switches the current directory to a new
 * temporary folder, and invokes the non-public static Main through reflection. The tests then
 * inspect that folder.
 */
namespace Elmerex.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void MainWritesEveryPlantWithItsReadings()
        {
            // In the expected output, "plant_7" becomes Id "7". The text before the first tag is
            // split into Ip and Address. Each <d:time:kWh:value> tag goes to Delivereds and each
            // <r:...> tag to Recieveds, in order, with Time and Value kept as strings.
            string folder = RunMain(200, "{\"dataSet\": \"Plants export plant_7 10.1.2.3 Harbour Road 4<d:2019-05-01T10.00:kWh:12.5><r:2019-05-01T10.00:kWh:11.0><d:2019-05-01T11.00:kWh:13.25><r:2019-05-01T11.00:kWh:12.0>plant_12 10.1.2.9 Mill<d:2019-05-01T10.00:kWh:7.5><r:2019-05-01T10.00:kWh:6.75>\"}");

            Assert.Equal(
                "{\"plants\":["
                + "{\"Id\":\"7\",\"Ip\":\"10.1.2.3\",\"Address\":\"Harbour Road 4\","
                + "\"Delivereds\":[{\"Time\":\"2019-05-01T10.00\",\"Value\":\"12.5\"},{\"Time\":\"2019-05-01T11.00\",\"Value\":\"13.25\"}],"
                + "\"Recieveds\":[{\"Time\":\"2019-05-01T10.00\",\"Value\":\"11.0\"},{\"Time\":\"2019-05-01T11.00\",\"Value\":\"12.0\"}]},"
                + "{\"Id\":\"12\",\"Ip\":\"10.1.2.9\",\"Address\":\"Mill\","
                + "\"Delivereds\":[{\"Time\":\"2019-05-01T10.00\",\"Value\":\"7.5\"}],"
                + "\"Recieveds\":[{\"Time\":\"2019-05-01T10.00\",\"Value\":\"6.75\"}]}]}",
                File.ReadAllText(Path.Combine(folder, "heneywelljson.txt")));
        }

        [Fact]
        public void MainWritesNothingWhenTheServiceFails()
        {
            // With a 404 and an empty body, Main must leave the temporary folder empty.
            string folder = RunMain(404, string.Empty);

            Assert.Empty(Directory.GetFiles(folder));
        }

        // Serves one answer on a free loopback port, points the program at it and runs Main in a
        // fresh working folder, which is returned.
        private static string RunMain(int status, string body)
        {
            // Binding to port 0 lets the OS choose a free port. The probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Only one request is answered, so Main gets a reply to its first call only.
            Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });

            string folder = Directory.CreateTempSubdirectory().FullName;
            string before = Environment.CurrentDirectory;
            Environment.SetEnvironmentVariable("PLANTS_URL", "http://127.0.0.1:" + port + "/api/powertrip/plants/test");
            // Main writes into the current directory, so its output lands in the returned folder.
            Environment.CurrentDirectory = folder;
            try
            {
                // Main is looked up as NonPublic and Static and is called with an empty argument
                // array.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // The previous directory is restored even if Main throws, so later tests are not
                // affected.
                Environment.CurrentDirectory = before;
                listener.Stop();
            }

            return folder;
        }
    }
}
