using Newtonsoft.Json;

namespace Jalrebex.Selmenex
{
    /// <summary>
    /// JSON text of an object and back, with StartUp's settings (date-like strings stay strings).
    /// </summary>
    public static class JsonExtensions
    {
        public static T DeserializeString<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, StartUp.JsonSerializerSettings);
        }

        public static string SerializeString<T>(this T value)
        {
            return JsonConvert.SerializeObject(value, StartUp.JsonSerializerSettings);
        }
    }
}
