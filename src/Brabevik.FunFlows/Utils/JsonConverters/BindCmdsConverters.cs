/*
 * Newtonsoft.Json converters that read and write the binding command maps as JSON objects of
 * string pairs. A JSON null maps to null, and existingValue is ignored, so each read fills a new
 * map.
 */
using Brabevik.FunFlows.Flows.Machine;

using Newtonsoft.Json;

namespace Brabevik.FunFlows.Utils.JsonConverters;

public class BindCmdsConverter<T> : JsonConverter<T> where T : Dictionary<string, string>, new()
{
    public override T? ReadJson(JsonReader reader, Type objectType, T? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        var cmds = new T();
        serializer.Populate(reader, cmds);
        return cmds;
    }

    public override void WriteJson(JsonWriter writer, T? value, JsonSerializer serializer)
    {
        // Copied into a plain Dictionary so the serializer finds no converter for it and writes it
        // directly, instead of calling this converter again.
        serializer.Serialize(writer, value == null ? null : new Dictionary<string, string>(value));
    }
}

public class BindInputCmdsConverter : BindCmdsConverter<BindInputCmds>
{
}

public class BindOutputCmdsConverter : BindCmdsConverter<BindOutputCmds>
{
}
