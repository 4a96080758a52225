/*
 * Writes FunDescriptorRef as its bare Name string and reads one back from a string token.
 */
using Brabevik.FunFlows.Flows.Evaluators;

using Newtonsoft.Json;

namespace Brabevik.FunFlows.Utils.JsonConverters;

public class FunDescriptorRefConverter : JsonConverter<FunDescriptorRef>
{
    public override FunDescriptorRef? ReadJson(JsonReader reader, Type objectType, FunDescriptorRef? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A token whose value is not a string, such as null or a number, gives null.
        return reader.Value is string name ? new FunDescriptorRef { Name = name } : null;
    }

    public override void WriteJson(JsonWriter writer, FunDescriptorRef? value, JsonSerializer serializer)
    {
        // A null reference is written as JSON null.
        writer.WriteValue(value?.Name);
    }
}
