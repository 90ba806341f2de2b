// Replacement for the CompactJson library (no registry serves it): only the members the
// library's callers use, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace CompactJson
{
    public static class Converter
    {
        /// <summary>
        /// Public fields and properties as JSON. A backslash inside a string is written as it is,
        /// not escaped: Settings.Printers stores this text and swaps each backslash before parsing
        /// it back, so "\\srv\p" must come back as it went in.
        /// </summary>
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value).Replace("\\\\", "\\");
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
