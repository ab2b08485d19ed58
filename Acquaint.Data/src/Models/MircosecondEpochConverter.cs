// Json.NET converter for DateTime as microseconds since 1970-01-01 UTC, the Hive backend's date form.
// Reading also takes ISO date text; values come back as local time.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Acquaint.Models.Converters
{
    /// <summary>
    /// Json.NET uses this converter only for properties that name it in a JsonConverter attribute,
    /// such as Note.createdAt and JobNetworkGroup.createdAt.
    /// </summary>
    public class MircosecondEpochConverter : JsonConverter
    {
        /// <summary>
        /// Kind is Utc, so subtracting a ToUniversalTime result gives a true offset, and AddTicks
        /// results stay Utc until ToLocalTime converts them.
        /// </summary>
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null DateTime? is written as JSON null.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var date = (DateTime)value;
            // MinValue is written as 0, and ReadJson turns an integer 0 back into MinValue, so an
            // unset date survives a round trip.
            if (date == DateTime.MinValue)
            {
                writer.WriteValue(0L);
                return;
            }
            // A tick is 100 ns, so dividing by 10 gives microseconds; for example,
            // 1970-01-01T00:00:01Z is 10,000,000 ticks and is written as 1,000,000.
            writer.WriteValue((date.ToUniversalTime() - Epoch).Ticks / 10);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    // A JSON null becomes null only for DateTime?; a plain DateTime gets MinValue.
                    return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
                case JsonToken.Integer:
                case JsonToken.Float:
                    var micros = Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
                    return micros == 0 ? DateTime.MinValue : Epoch.AddTicks(micros * 10).ToLocalTime();
                // By default Json.NET's reader already turns ISO-looking strings into Date tokens,
                // so ISO text usually arrives here rather than at the String case.
                case JsonToken.Date:
                    return reader.Value is DateTimeOffset dto ? dto.LocalDateTime : ((DateTime)reader.Value).ToLocalTime();
                case JsonToken.String:
                    var text = (string)reader.Value;
                    if (string.IsNullOrWhiteSpace(text))
                        return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
                    // Digits-only text is read as microseconds, just like an integer token.
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var m))
                        return Epoch.AddTicks(m * 10).ToLocalTime();
                    // Text with no zone is taken as UTC before it is converted to local time.
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
                default:
                    throw new JsonSerializationException("Unexpected token " + reader.TokenType + " for a date.");
            }
        }
    }
}
