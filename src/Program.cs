/*
 * Downloads plant data, parses its dataSet text into plants and writes them as JSON to a file in
 * the current directory. Main waits for the download, stops if it failed, then deserializes,
 * parses and serializes in that order.
 */
namespace Elmerex
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    class Program
    {
        private static void Main(string[] args)
        {
            // Blocking on Result keeps Main synchronous; a non-success status yields null, so
            // nothing is parsed or written and an earlier output file stays as it was.
            string responseText = CallZalraZo().Result;

            if (responseText == null)
            {
                Console.WriteLine("The plants service answered with a failure; nothing was written.");
                return;
            }

            // The response must be a JSON object whose dataSet field holds the plants text parsed
            // below.
            dynamic result = JsonConvert.DeserializeObject(responseText);

            var plantObj = new Plant();

            var plants = plantObj.Parse((string)result.dataSet);

            // ToList makes the lazy parse run here, before serialization.
            var plantsList = plants.ToList();

            string output = JsonConvert.SerializeObject(new Response { plants = plantsList });

            File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "heneywelljson.txt"), output);
        }

        private static async Task<string> CallZalraZo()
        {
            using (var client = new HttpClient())
            {
                // PLANTS_URL overrides the built-in default, and the empty relative URI below
                // requests this base address itself.
                client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("PLANTS_URL") ?? "http://plants-backend.example/api/powertrip/plants/YOUR_PLANT_KEY");

                HttpResponseMessage response = await client.GetAsync("");

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }
                else
                {
                    return null;
                }

            }
        }

        public class DataObject
        {
            public string Name { get; set; }
        }
    }
}
