// Stand-in for the JsonFx library: JsonReader reads JSON text through System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        readonly string input;

        public JsonReader(string input) { this.input = input; }

        public T Deserialize<T>() { return JsonSerializer.Deserialize<T>(input); }
    }
}
