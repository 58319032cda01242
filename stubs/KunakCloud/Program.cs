// Stand-in for the sensor platform's cloud REST API, for runs and tests on machines that can't
// reach it: an HTTP server on 127.0.0.1 that checks Basic authentication on every request and
// answers the device calls that Kunakcomm makes from a devices file, read afresh each time.
// Usage: KunakCloud PORT DEVICESFILE USER PASSWORD
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace KunakCloudStandIn
{
    static class Program
    {
        static readonly string[] Settings = { "tag", "unit", "x0", "x1", "x2", "max", "min", "persistence", "sampling_period", "start_time", "end_time" };

        static void Main(string[] args)
        {
            string devicesFile = Path.GetFullPath(args[1]);
            string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(args[2] + ":" + args[3]));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Cloud API stand-in on http://127.0.0.1:{0}/, devices from {1}", args[0], devicesFile);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                JsonNode answer = null;
                int code = 401;
                if (context.Request.Headers["Authorization"] == expected)
                {
                    answer = Answer(JsonNode.Parse(File.ReadAllText(devicesFile)).AsArray(), context.Request.Url.AbsolutePath);
                    code = answer == null ? 404 : 200;
                }
                byte[] body = answer == null ? new byte[0] : Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.StatusCode = code;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The answer to one GET path, or null for an unknown device, element or path.
        /// </summary>
        static JsonNode Answer(JsonArray devices, string path)
        {
            string[] parts = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (parts.Length < 5 || string.Join("/", parts.Take(4)) != "openAPIv0/v1/rest/devices")
                return null;
            if (parts.Length == 6 && parts[4] == "list" && parts[5] == "prirerel")
                return new JsonArray(devices.Select(d => (JsonNode)new JsonObject
                {
                    ["serial_number"] = d["serial_number"]?.DeepClone(),
                    ["tag"] = d["tag"]?.DeepClone(),
                    ["status"] = d["status"]?.DeepClone(),
                    ["last_connection_ts"] = d["last_connection_ts"]?.DeepClone(),
                    ["location"] = d["location"]?.DeepClone(),
                }).ToArray());
            JsonNode device = devices.FirstOrDefault(d => (string)d["serial_number"] == parts[4]);
            if (device == null) return null;
            JsonArray elements = device["elements"].AsArray();
            if (parts.Length == 6 && parts[5] == "elements")
                return new JsonArray(elements.Select(e => (JsonNode)JsonValue.Create((string)e["tag"])).ToArray());
            if (parts.Length == 6 && parts[5] == "elementsDetails")
                return new JsonArray(elements.Select(e => (JsonNode)Details(e)).ToArray());
            JsonNode element = parts.Length == 8 && parts[5] == "elements" && parts[7] == "info"
                ? elements.FirstOrDefault(e => (string)e["tag"] == parts[6]) : null;
            if (element == null) return null;
            JsonObject info = Details(element);
            info["serial_number"] = parts[4];
            info["last_read"] = new JsonObject { ["value"] = element["value"]?.DeepClone(), ["ts"] = element["ts"]?.DeepClone() };
            return info;
        }

        static JsonObject Details(JsonNode element)
        {
            var details = new JsonObject();
            foreach (string name in Settings)
                details[name] = element[name]?.DeepClone();
            return details;
        }
    }
}
