// Stands in for the JSON library org.vxwo.csharp.json: the one-call text-to-object helper.
namespace org.vxwo.csharp.json
{
    public static class JsonTool
    {
        /// <summary>
        /// JSON text to a new object of type T, as JsonWriter.Write&lt;T&gt; fills it.
        /// </summary>
        public static T Deserialize<T>(string text)
        {
            return JsonWriter.Write<T>(JsonReader.Read(text));
        }
    }
}
