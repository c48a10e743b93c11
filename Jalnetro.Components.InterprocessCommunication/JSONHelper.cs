/*
 * Thin wrappers over Newtonsoft's JsonConvert with default settings, used to turn IPCMessage
 * objects into one-line JSON and back.
 */
using Newtonsoft.Json;

namespace Jalnetro.Components.InterprocessCommunication
{
    internal static class JSONHelper
    {
        public static string SerializeObject<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
