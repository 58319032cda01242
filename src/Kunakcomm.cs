/*
 * Calls the sensor platform's REST API and turns each JSON reply into the program's model types.
 * Every method creates a client for url_prefix and sends one GET under /openAPIv0/v1/rest/devices
 * with a Basic Authorization header built from user_id and password. It then runs the request
 * synchronously and passes the body to Newtonsoft.Json. The service first lists the devices, then
 * for each device its element names or element details, and finally reads each element one at a
 * time. Every overload except the device-only ReadInformation catches all exceptions and returns
 * null, so callers must check for null.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
namespace ZalleBex
{
    /// <summary>
    /// Static wrappers over the platform's REST API. Each call builds its own client against
    /// url_prefix, the platform's address.
    /// </summary>
    class Kunakcomm
    {
        /// <summary>
        /// Returns every device the account can see. Any exception raised while sending the request
        /// or parsing the reply becomes a null return, and the service treats that as "no answer
        /// this round".
        /// </summary>
        public static List<listalldevices> ListAllDevices(string url_prefix, string user_id, string password)
        {
            try
            {
                var options = new RestClientOptions(url_prefix)
                {
                    MaxTimeout = -1,
                };
                var client = new RestClient(options);
                var request = new RestRequest("/openAPIv0/v1/rest/devices/list/prirerel?filter=all", Method.Get);
                // The credentials are joined as user:password, ASCII-encoded and Base64-encoded.
                // For example, user "u" with password "p" gives "u:p", then "dTpw", so the header
                // is "Basic dTpw". Characters outside ASCII are encoded as '?' before Base64.
                string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user_id + ":" + password));
                request.AddHeader("Authorization", "Basic " + encoded);
                // The status code is not checked, so whatever body comes back goes to the JSON
                // parser. A body that is not a device array ends in the catch below.
                RestResponse response = client.Execute(request);
                List<listalldevices> data = JsonConvert.DeserializeObject<List<listalldevices>>(response.Content);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Device-level info read that writes the raw body, then every public property of the
        /// parsed readinformationSD, to the console. It has no try block, so request, parse or
        /// null-reference exceptions go to the caller.
        /// </summary>
        public static void ReadInformation( string url_prefix, string device_id, string user_id, string password)
        {
            var options = new RestClientOptions(url_prefix)
            {
                MaxTimeout = -1,
            };
            var client = new RestClient(options);
            var request = new RestRequest("/openAPIv0/v1/rest/devices/"+device_id+"/info", Method.Get);
            string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user_id + ":" + password));
            request.AddHeader("Authorization", "Basic " + encoded);
            RestResponse response = client.Execute(request);
            Console.WriteLine(response.Content);
            readinformationSD data = JsonConvert.DeserializeObject<readinformationSD>(response.Content);
            Type objType = data.GetType();
            Console.WriteLine("Type is: {0}", objType.Name);
            PropertyInfo[] props = objType.GetProperties();
            Console.WriteLine("Properties (N = {0}):",
                              props.Length);
            // GetValue without index arguments only works for non-indexed properties, so indexers
            // are printed as <Indexed> instead of being read.
            foreach (var prop in props)
                if (prop.GetIndexParameters().Length == 0)
                    Console.WriteLine("   {0} ({1}): {2}", prop.Name,
                                      prop.PropertyType.Name,
                                      prop.GetValue(data));
                else
                    Console.WriteLine("   {0} ({1}): <Indexed>", prop.Name,
                                      prop.PropertyType.Name);

            foreach (Cartridge a in data.cartridges)
            {
                string im = a.ToString();
                string t = a.ToString();
            }
            foreach (PropertyInfo propInfo in data.cartridges.GetType().GetProperties())
            {
                Type type = propInfo.PropertyType;
                string name = propInfo.Name;
            }
        }

        /// <summary>
        /// Returns the device's element names as plain strings. The service joins them with commas
        /// and later uses each name both as a request path segment and as a column name.
        /// </summary>
        public static List<string> ListAllElements(string url_prefix, string device_id, string user_id, string password)
        {
            try
            {
                var options = new RestClientOptions(url_prefix)
                {
                    MaxTimeout = -1,
                };
                var client = new RestClient(options);
                // device_id is inserted into the path as given, with no escaping.
                var request = new RestRequest("/openAPIv0/v1/rest/devices/" + device_id + "/elements", Method.Get);
                string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user_id + ":" + password));
                request.AddHeader("Authorization", "Basic " + encoded);
                RestResponse response = client.Execute(request);
                List<string> data = JsonConvert.DeserializeObject<List<string>>(response.Content);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns one metadata record per element of the device, such as tag, unit, limits and
        /// sampling period. elementsdetails stores these records.
        /// </summary>
        public static List<listAllElementsDetails> ListAllElementsDetails(string url_prefix, string device_id, string user_id, string password)
        {
            try
            {
                var options = new RestClientOptions(url_prefix)
                {
                    MaxTimeout = -1,
                };
                var client = new RestClient(options);
                var request = new RestRequest("/openAPIv0/v1/rest/devices/" + device_id + "/elementsDetails", Method.Get);
                string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user_id + ":" + password));
                request.AddHeader("Authorization", "Basic " + encoded);
                RestResponse response = client.Execute(request);
                List<listAllElementsDetails> data = JsonConvert.DeserializeObject<List<listAllElementsDetails>>(response.Content);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads one element's current information. Refresh uses only last_read.value from the
        /// result and skips the element when the result is null.
        /// </summary>
        public static readinformation ReadInformation( string url_prefix, string device_id, string element_id, string user_id, string password)
        {
            try
            {
                var options = new RestClientOptions(url_prefix)
                {
                    MaxTimeout = -1,
                };
                var client = new RestClient(options);
                // element_id is placed in the path as given. Names that contain spaces or dots,
                // which Refresh later rewrites for column names, are sent here unchanged.
                var request = new RestRequest("/openAPIv0/v1/rest/devices/" + device_id + "/elements/" + element_id + "/info", Method.Get);
                string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user_id + ":" + password));
                request.AddHeader("Authorization", "Basic " + encoded);

                RestResponse response = client.Execute(request);
                readinformation data = JsonConvert.DeserializeObject<readinformation>(response.Content);

                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


    }
}
