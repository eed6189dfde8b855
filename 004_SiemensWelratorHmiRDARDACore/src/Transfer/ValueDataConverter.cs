/*
 * Lets System.Text.Json read a ValueData sent as JSON null or as an empty string as null;
 * otherwise it reads and writes ValueData with the same options.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Transfer
{
    public class ValueDataConverter : JsonConverter<ValueData>
    {
        public override ValueData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Only exactly "" maps to null; a string such as " " goes on to normal
            // deserialization.
            if (reader.TokenType == JsonTokenType.Null || reader.TokenType == JsonTokenType.String && reader.GetString() == "")
            {
                return null;
            }
            // 否则，反序列化为ValueData  
            return JsonSerializer.Deserialize<ValueData>(ref reader, options);
        }
        public override void Write(Utf8JsonWriter writer, ValueData value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                JsonSerializer.Serialize(writer, value, options);
            }
        }
    }
}
